/*
 * Hands out pooled objects by prefab name. There are no prefab assets: each name the scripts ask
 * for is built here with its component (any other name gives a bare object). Abandoned objects are
 * kept, inactive, and handed out again before a new one is made.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BMPool
{
	private static readonly Dictionary<GameObject, string> prefabOf = new Dictionary<GameObject, string>();
	private static readonly Dictionary<string, Stack<GameObject>> abandoned = new Dictionary<string, Stack<GameObject>>();

	/// <summary>
	/// Returns an active object named prefabName under parent; a reused one gets BMRecycler.Reset.
	/// </summary>
	public static GameObject GetItem(string prefabName, Transform parent)
	{
		Stack<GameObject> stack;
		if(abandoned.TryGetValue(prefabName, out stack) && stack.Count > 0)
		{
			GameObject item = stack.Pop();
			item.name = prefabName;
			item.transform.SetParent(parent);
			item.SetActive(true);
			BMRecycler recycler = item.GetComponent<BMRecycler>();
			if(recycler != null)
			{
				recycler.Reset();
			}
			return item;
		}

		GameObject obj = new GameObject(prefabName);
		obj.transform.SetParent(parent);
		switch(prefabName)
		{
		case "LetterPlate": obj.AddComponent<LetterPlate>(); break;
		case "AnswerBoard": obj.AddComponent<AnswerBoard>(); break;
		case "AnswerWord": obj.AddComponent<AnswerWord>(); break;
		case "InputWord": obj.AddComponent<InputWord>(); break;
		case "Level": obj.AddComponent<LevelWidget>(); break;
		case "PackageBundle": obj.AddComponent<PackageBundleWidget>(); break;
		case "CollectionBox": obj.AddComponent<CollectionBoxWidget>(); break;
		case "ExtraWord": obj.AddComponent<ExtraWordWidget>(); break;
		case "coin": obj.AddComponent<tk2dSprite>().spriteName = "coin"; break;
		case "TutorialLine": obj.AddComponent<tk2dSprite>().spriteName = "tutorial_line"; break;
		}
		prefabOf[obj] = prefabName;
		return obj;
	}

	/// <summary>
	/// Releases the object and takes it back inactive.
	/// </summary>
	public static void Abandon(GameObject item)
	{
		string prefabName;
		if(!prefabOf.TryGetValue(item, out prefabName))
		{
			return;
		}

		BMRecycler recycler = item.GetComponent<BMRecycler>();
		if(recycler != null)
		{
			recycler.Release();
		}
		item.SetActive(false);

		if(!abandoned.ContainsKey(prefabName))
		{
			abandoned[prefabName] = new Stack<GameObject>();
		}
		abandoned[prefabName].Push(item);
	}

	/// <summary>
	/// Forgets every pooled object; a new scene starts with empty pools.
	/// </summary>
	public static void Clear()
	{
		prefabOf.Clear();
		abandoned.Clear();
	}
}
