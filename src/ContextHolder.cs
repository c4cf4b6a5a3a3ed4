/*
 * A data object with the player's progress in record. The record is kept as JSON in PlayerPrefs
 * under the object's own key, given by LoadContext, and written back by SaveContext.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ContextHolder<TRecord> where TRecord : new()
{
	public TRecord record;
	private string contextKey;

	/// <summary>
	/// Reads the record saved under key, or starts a new one when none was saved.
	/// </summary>
	public void LoadContext(string key)
	{
		contextKey = key;
		string saved = PlayerPrefs.GetString(key, string.Empty);
		record = string.IsNullOrEmpty(saved) ? new TRecord() : JsonConvert.DeserializeObject<TRecord>(saved);
	}

	public void SaveContext()
	{
		PlayerPrefs.SetString(contextKey, JsonConvert.SerializeObject(record));
		PlayerPrefs.Save();
	}
}
