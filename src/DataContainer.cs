/*
 * Holds the game's data of type T, read by Load from the shipped JSON file Resources/<T's name>.json
 * (Root.json for Data.Root). Each Load builds the data anew, so the saved records are read again.
 */
using Newtonsoft.Json;
using UnityEngine;

public class DataContainer<T> where T : class
{
	public static T Data { get; private set; }

	public static void Load()
	{
		Data = JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>(typeof(T).Name).text);
	}
}
