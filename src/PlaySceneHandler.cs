/*
 * The start of the game. It builds what the play scene holds: the "Scene" object with the popup
 * manager and the overlay, one inactive popup object per screen with its handler, and the
 * GameManager with its board under the play screen. Then it loads the data and opens the main
 * screen. Its statics switch screens and track which screen is up.
 */
using UnityEngine;
using PriveLio.Context;

public class PlaySceneHandler : MonoBehaviour
{
	/// <summary>
	/// In screen order: the list popups compare these to choose the side they slide to.
	/// </summary>
	public enum SCENE { MAIN, PACKAGE, LEVEL, PLAY, CLEAR }

	public static SCENE CurrentScene { get; set; }
	/// <summary>
	/// The screen left by the last switch.
	/// </summary>
	public static SCENE PreScene { get; set; }
	/// <summary>
	/// The screen being gone to, set by a popup before its leave animation.
	/// </summary>
	public static SCENE PostScene { get; set; }

	private static PlayOverlayHandler overlay;
	private static string stageName;

	private void Awake()
	{
		BMPlatform.Init();
		BMPool.Clear();
		CurrentScene = PreScene = PostScene = SCENE.MAIN;

		overlay = new GameObject("Scene").AddComponent<PlayOverlayHandler>();
		Transform scene = overlay.transform;
		AddPopup<MainPopupHandler>(scene);
		GameObject play = AddPopup<PlayPopupHandler>(scene);
		AddPopup<ClearPopupHandler>(scene);
		AddPopup<LevelPopupHandler>(scene);
		AddPopup<PackagePopupHandler>(scene);
		AddPopup<PackageClearPopupHandler>(scene);
		AddPopup<CollectionPopupHandler>(scene);
		AddPopup<DailyRewardPopupHandler>(scene);
		AddPopup<UpdatePopupHandler>(scene);
		AddPopup<SettingPopupHandler>(scene);
		AddPopup<ThemePopupHandler>(scene);
		AddPopup<StorePopupHandler>(scene);
		AddPopup<RatePopupHandler>(scene);
		AddPopup<QuitPopupHandler>(scene);
		AddPopup<TutorialPopupHandler>(scene);
		AddPopup<ExtraWordPopupHandler>(scene);
		AddPopup<ExtraWordListPopupHandler>(scene);
		AddPopup<HowToPlayMenuPopupHandler>(scene);
		AddPages(AddPopup<HowToPlayPopupHandler>(scene), 4);
		AddPages(AddPopup<HowToExtraWordPopupHandler>(scene), 2);

		GameObject gameManager = new GameObject("GameManager");
		gameManager.transform.SetParent(play.transform);
		gameManager.AddComponent<GameManager>();

		DataContainer<Data.Root>.Load();

		EnterOverlay();
		Scene.ShowPopup("MainPopup");
	}

	/// <summary>
	/// Makes the inactive popup object of a handler, named like it less "Handler".
	/// </summary>
	private static GameObject AddPopup<T>(Transform scene) where T : MonoBehaviour
	{
		GameObject popup = new GameObject(typeof(T).Name.Replace("Handler", string.Empty));
		popup.transform.SetParent(scene);
		popup.SetActive(false);
		popup.AddComponent<T>();
		return popup;
	}

	/// <summary>
	/// The guide's pages under its pager, blank since their art is not here.
	/// </summary>
	private static void AddPages(GameObject popup, int count)
	{
		Transform pager = popup.transform.Find("scrollPage");
		for(int i = 0; i < count; i++)
		{
			new GameObject("page" + i).transform.SetParent(pager, false);
		}
	}

	private static void EnterOverlay()
	{
		overlay.OnEnterUIOverlay(null);
		PlayOverlayHandler.OnUpdateUI();
	}

	/// <summary>
	/// Closes one screen, then shows the next with param.
	/// </summary>
	public static void PopupCloseAndShow(string close, string show, object param = null)
	{
		PreScene = CurrentScene;
		Scene.ClosePopup(close);
		Scene.ShowPopup(show, param);
		EnterOverlay();
	}

	/// <summary>
	/// Runs the closing screen's leave animation first, the overlay locked, then switches as
	/// PopupCloseAndShow.
	/// </summary>
	public static void PopupCloseWithAnimationAndShow(string close, string show, object param = null)
	{
		IPopupAnimation animation = overlay.transform.Find(close).GetComponent<IPopupAnimation>();
		if(animation == null)
		{
			PopupCloseAndShow(close, show, param);
			return;
		}
		PlayOverlayHandler.ButtonLock = true;
		animation.OnLeavePopupAnimation(() => PopupCloseAndShow(close, show, param));
	}

	public static void PlayBGM()
	{
		BMSoundHelper.Play("bgm", true);
	}

	public static void StartStageEvent(Data.Level level)
	{
		stageName = string.Format("{0}_{1}", DataContainer<Data.Root>.Data.packs[level.packIndex].name, level.levelIndex + 1);
		DWATTHelper.logEvent("STAGE_START", stageName);
	}

	public static void EndStageEvent(bool clear, int n = 0)
	{
		DWATTHelper.logEvent("STAGE_END", stageName, clear, n);
	}
}
