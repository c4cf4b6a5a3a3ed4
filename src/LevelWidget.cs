/*
 * One row of the level list: the level number on a plate whose sprite tells, under the current
 * theme, whether the level is cleared, open or locked. Tapping an open level plays it. It is
 * pooled as "Level" and filled again by SetInfo on every reuse.
 */
using UnityEngine;

public class LevelWidget : BMRecycler
{
	[SerializeField] private Camera cam;
	[SerializeField] private tk2dSprite bg;
	[SerializeField] private TMPro.TextMeshPro number;

	private Data.Level level;
	private bool isLock;

	// Shared by every row, so a second tap during the leave animation starts no second switch; the
	// next list build clears it.
	private static bool isClick;

	public void SetInfo(int index, Data.Level _level)
	{
		isClick = false;
		level = _level;
		var record = DataContainer<Data.Root>.Data.gameData.record;
		// Levels past the saved progress are locked; a player past the last pack has every level open.
		isLock = level.packIndex > record.currentPackIndex || (level.packIndex == record.currentPackIndex && level.levelIndex > record.currentLevelIndex);
		number.text = (index + 1).ToString();
		ChangeTheme();
	}

	public void ChangeTheme()
	{
		string state = isLock ? "lock" : (level.record.isClear ? "clear" : "open");
		bg.spriteName = string.Format("{0}_level_{1}", (Theme.KIND)Singleton<ThemeHandler>.Instance.GetThemeIndex(), state);
	}

	public void CheckViewOnCamera()
	{
		HideOutOfView(cam);
	}

	void OnClick()
	{
		if (isLock || isClick)
		{
			return;
		}

		isClick = true;
		BMSoundHelper.Play("btn_click");
		// Set before the leave animation, which reads it to choose the exit side.
		PlaySceneHandler.PostScene = PlaySceneHandler.SCENE.PLAY;
		PlaySceneHandler.PopupCloseWithAnimationAndShow("LevelPopup", "PlayPopup", level);
	}
}
