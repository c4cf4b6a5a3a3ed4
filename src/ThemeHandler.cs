/*
 * Keeps the chosen theme (an index into Theme.KIND) in PlayerPrefs and tells the listeners of
 * OnChangeTheme when it changes.
 */
using System;
using UnityEngine;

public class ThemeHandler : Singleton<ThemeHandler>
{
	private const string THEME_KEY = "THEME";

	public Action OnChangeTheme;

	public int GetThemeIndex()
	{
		return PlayerPrefs.GetInt(THEME_KEY, 0);
	}

	public void SetTheme(int index)
	{
		PlayerPrefs.SetInt(THEME_KEY, index);
		PlayerPrefs.Save();
		if(OnChangeTheme != null)
		{
			OnChangeTheme();
		}
	}
}
