/*
 * The host example: does the part of the play scene that Unity would do and no more. It creates the
 * object that carries PlaySceneHandler, runs the frames, and turns typed commands into taps, swipes
 * and the back key. Nothing draws: "look" reads what the screen would show off the objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	const float Frame = 1f / 30f;

	public static int Main()
	{
		new GameObject("PlaySceneHandler").AddComponent<PlaySceneHandler>();
		EngineLoop.Step(Frame);
		string line;
		while(!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || words[0].StartsWith("#"))	continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Run(words);
			}
			catch(Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}

	static void Run(string[] words)
	{
		string arg = words.Length > 1 ? words[1] : null;
		switch(words[0])
		{
		case "tap":		Tap(arg, words.Length > 2 ? words[2] : null); break;
		case "level":	Entries<LevelWidget>()[int.Parse(arg) - 1].SendMessage("OnClick"); break;
		case "pack":
			foreach(PackageBundleWidget w in Entries<PackageBundleWidget>())	w.SendMessage("OnClickPack", int.Parse(arg) - 1);
			break;
		case "swipe":	Swipe(arg.ToUpper()); break;
		case "back":	Input.PressKey(KeyCode.Escape); break;
		case "wait":	EngineLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return;
		case "look":	Look(); return;
		default:		Console.WriteLine("commands: tap METHOD [ITEM|INDEX], level N, pack N, swipe LETTERS, back, wait SECONDS, look"); return;
		}
		EngineLoop.Step(Frame);
	}

	/// <summary>
	/// Calls a button method of the top popup, or of the overlay when the popup has none of that
	/// name; a method that takes the tapped item gets the item named ITEM, a toggle group gets INDEX.
	/// </summary>
	internal static void Tap(string method, string item)
	{
		GameObject target = Scene.CurrentPopup();
		MethodInfo info = Find(target, method);
		if(info == null)
		{
			target = Overlay();
			info = Find(target, method);
		}
		if(info == null)	throw new ArgumentException("no button " + method);
		object param = null;
		Type type = info.GetParameters().Length > 0 ? info.GetParameters()[0].ParameterType : null;
		if(type == typeof(tk2dUIItem))
		{
			string name = item ?? method;
			Transform child = target.transform.Find(name);
			param = child != null ? child.GetComponent<tk2dUIItem>() : new GameObject(name) { transform = { parent = target.transform } }.AddComponent<tk2dUIItem>();
		}
		else if(type == typeof(tk2dUIToggleButtonGroup))
		{
			tk2dUIToggleButtonGroup group = target.GetComponentInChildren<tk2dUIToggleButtonGroup>();
			group.SelectedIndex = int.Parse(item);
			param = group;
		}
		target.SendMessage(method, param);
	}

	static MethodInfo Find(GameObject target, string method)
	{
		foreach(MonoBehaviour mb in target.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if(mb.gameObject != target)	continue;
			MethodInfo info = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(info != null)	return info;
		}
		return null;
	}

	/// <summary>
	/// Presses the first plate, enters the others in order and releases, a frame apart, the
	/// pointer following the plates as a finger would.
	/// </summary>
	internal static void Swipe(string letters)
	{
		List<LetterPlate> plates = Entries<LetterPlate>();
		List<LetterPlate> path = new List<LetterPlate>();
		foreach(char c in letters)
		{
			LetterPlate plate = plates.FirstOrDefault(p => !path.Contains(p) && p.Word.ToUpper() == c.ToString());
			if(plate == null)	throw new ArgumentException("no plate " + c);
			path.Add(plate);
		}
		for(int i = 0; i < path.Count; i++)
		{
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(path[i].transform.position));
			path[i].SendMessage(i == 0 ? "OnMouseDown" : "OnMouseEnter");
			EngineLoop.Step(Frame);
		}
		path[0].SendMessage("OnMouseUp");
	}

	/// <summary>
	/// Active components of a list, top to bottom, left to right.
	/// </summary>
	static List<T> Entries<T>() where T : Component
	{
		return EngineLoop.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null)
			.OrderByDescending(c => Math.Round(c.transform.position.y, 2)).ThenBy(c => c.transform.position.x).ToList();
	}

	static void Look()
	{
		List<string> open = EngineLoop.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<IPopupWnd>() != null).Select(o => o.name).ToList();
		GameObject top = Scene.CurrentPopup();
		Console.WriteLine("popups: " + string.Join(", ", open) + " (top: " + (top != null ? top.name : "none") + ")");
		if(top != null)	Show(top);
		Show(Overlay(), true);
		List<LetterPlate> plates = Entries<LetterPlate>();
		if(plates.Count > 0)	Console.WriteLine("  letters: " + string.Join(" ", plates.Select(p => p.Word)));
		foreach(AnswerBoard board in Entries<AnswerBoard>())
		{
			Console.WriteLine("  board:");
			foreach(var row in board.AnswerWordList.GroupBy(w => Math.Round(w.MyTransform.localPosition.y, 2)).OrderByDescending(g => g.Key))
			{
				Console.WriteLine("    " + string.Concat(row.OrderBy(w => w.MyTransform.localPosition.x).Select(Cell)));
			}
		}
		foreach(string entry in EngineLoop.TakeLog())	Console.WriteLine("  log: " + entry);
	}

	/// <summary>
	/// A found letter in capitals, a hinted one in small letters, an unsolved cell as '_', no cell as ' '.
	/// </summary>
	static string Cell(AnswerWord w)
	{
		if(string.IsNullOrEmpty(w.Word))	return " ";
		if(w.IsShow)	return w.Word.ToUpper();
		return w.IsShowHint ? w.Word.ToLower() : "_";
	}

	/// <summary>
	/// The texts and sprite names of the active objects under a popup; the overlay's own objects
	/// only, since the popups hang under it.
	/// </summary>
	static void Show(GameObject root, bool overlayOnly = false)
	{
		foreach(Renderer r in root.GetComponentsInChildren<Renderer>())
		{
			if(overlayOnly && Under<IPopupWnd>(r.transform, root.transform))	continue;
			if(Under<AnswerBoard>(r.transform, root.transform))	continue;
			string shown = r is TMPro.TextMeshPro t ? (string.IsNullOrEmpty(t.text) || t.color.a < 0.01f ? null : "text " + t.name + ": " + t.text.Replace("\n", " "))
				: r is tk2dBaseSprite s && !string.IsNullOrEmpty(s.spriteName) && s.color.a >= 0.01f ? "sprite " + s.name + ": " + s.spriteName : null;
			if(shown != null)	Console.WriteLine("  " + shown);
		}
	}

	internal static GameObject Overlay()
	{
		return EngineLoop.AllObjects.First(o => o.GetComponent<PlayOverlayHandler>() != null);
	}

	/// <summary>
	/// True when an object between t and root (root left out) carries a T.
	/// </summary>
	static bool Under<T>(Transform t, Transform root) where T : class
	{
		for(; t != null && t != root; t = t.parent)
		{
			if(t.GetComponent<T>() != null)	return true;
		}
		return false;
	}
}
