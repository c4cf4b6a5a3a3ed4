/*
 * The popup manager on the scene's "Scene" object. Every screen is a popup: a child object named
 * like its handler less "Handler". Open popups form a stack; the top one gets the back key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene : MonoBehaviour
{
	private class OpenPopup
	{
		public GameObject popup;
		public Action<object> onClose;
	}

	[SerializeField] private Camera popupCamera;

	private static Scene instance;
	private static readonly List<OpenPopup> popupStack = new List<OpenPopup>();
	private static string lockName;

	public static Camera PopupCamera { get; private set; }
	public static bool IsLocked { get { return lockName != null; } }

	private void Awake()
	{
		instance = this;
		PopupCamera = popupCamera;
		popupStack.Clear();
		lockName = null;
	}

	private void Update()
	{
		// The back key goes to the top popup as "OnEscape", unless input is locked.
		if(!IsLocked && popupStack.Count > 0 && Input.GetKeyDown(KeyCode.Escape))
		{
			CurrentPopup().SendMessage("OnEscape");
		}
	}

	/// <summary>
	/// Activates the popup, puts it on top and enters it with param; onClose gets the data of its
	/// ClosePopup.
	/// </summary>
	public static void ShowPopup(string name, object param = null, Action<object> onClose = null)
	{
		GameObject popup = instance.transform.Find(name).gameObject;
		popupStack.Add(new OpenPopup { popup = popup, onClose = onClose });
		popup.SetActive(true);
		popup.GetComponent<IPopupWnd>().OnEnterPopup(param);
	}

	/// <summary>
	/// Leaves and hides the popup, takes it off the stack and hands data to its onClose; a popup
	/// that is not open is left alone.
	/// </summary>
	public static void ClosePopup(string name, object data = null)
	{
		int index = popupStack.FindLastIndex(p => p.popup.name == name);
		if(index < 0)
		{
			return;
		}

		OpenPopup open = popupStack[index];
		open.popup.GetComponent<IPopupWnd>().OnLeavePopup();
		open.popup.SetActive(false);
		popupStack.Remove(open);
		if(open.onClose != null)
		{
			open.onClose(data);
		}
	}

	public static GameObject CurrentPopup()
	{
		return popupStack.Count > 0 ? popupStack[popupStack.Count - 1].popup : null;
	}

	public static void Lock(string name)
	{
		lockName = name;
	}

	public static void Unlock()
	{
		lockName = null;
	}

	/// <summary>
	/// Bounds of the active renderers under go.
	/// </summary>
	public static Bounds GetBound(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if(renderers.Length == 0)
		{
			return new Bounds(go.transform.position, Vector3.zero);
		}

		Bounds bounds = renderers[0].bounds;
		for(int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}
		return bounds;
	}

	/// <summary>
	/// Like GetBound, but the box starts at go's position, so that point is always inside.
	/// </summary>
	public static Bounds GetRenderBound(GameObject go)
	{
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		foreach(Renderer r in go.GetComponentsInChildren<Renderer>())
		{
			bounds.Encapsulate(r.bounds);
		}
		return bounds;
	}
}
