/*
 * Shows the coin balance on an overlay, shrinks the coin label to fit, toggles a new-badge, flies
 * coin sprites to the coin icon and opens the setting and store popups. Awake copies the
 * serialized references into static fields, so the static methods can be called without an
 * instance but work only after some instance has woken. isPlayAni is shared static state that
 * stops coin animations from overlapping. ButtonLock, isPopupOpen and the tutorial and game states
 * decide whether the setting and store buttons respond.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

[RequireComponent(typeof(Scene))]
public class PlayOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay {

	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	[SerializeField]
	private TMPro.TextMeshPro textCoin;
	[SerializeField]
	private Transform coinParent;
	[SerializeField]
	private Transform coinTrans;
	[SerializeField]
	private Transform coin;
	[SerializeField]
	private GameObject coinGetParticle;
	[SerializeField]
	private GameObject newBadge;
	
	/// <summary>
	/// Static mirrors of the serialized fields, filled in Awake and read by the static methods
	/// below.
	/// </summary>
	private static Camera sCam;
	private static Transform sCoinParent;
	private static Transform sCoinTrans;
	private static Transform scoin;
	private static GameObject scoinGetParticle;
	private static GameObject sNewBadge;
	/// <summary>
	/// Set true just before the coin sequence plays; cleared in its OnComplete and by
	/// OnEnterUIOverlay.
	/// </summary>
	private static bool isPlayAni;

	private static TMPro.TextMeshPro staticTextCoin = null;
	private bool isPopupOpen;

	/// <summary>
	/// Read by OnSetting and OnStore to ignore presses; OnEnterUIOverlay resets it to false.
	/// </summary>
	public static bool ButtonLock { get; set; }

	private void Awake()
	{
		staticTextCoin = textCoin;
		sCam = cam;
		sCoinParent = coinParent;
		sCoinTrans = coinTrans;
		scoin = coin;
		scoinGetParticle = coinGetParticle;
		sNewBadge = newBadge;
	}

	public void DoDataExchange ()
	{

	}

	public void OnEnterUIOverlay (object param)
	{
		ButtonLock = false;
		textCoin.textContainer.anchorPosition = TMPro.TextContainerAnchors.Middle;

		int count = Wallet.GetItemCount("coin");
		// The custom format "#,###" prints nothing for zero, so zero gets the plain format;
		// 1234567 becomes "1,234,567" with the culture's group separator.
		if (count == 0)
		{
			textCoin.text = string.Format("{0}", count);
		} 
		else
		{
			textCoin.text = string.Format("{0:#,###}", count);
		}
		
		// Scale is reset and the mesh rebuilt so the bounds describe the new text before the fit
		// is computed.
		textCoin.transform.localScale = Vector3.one;
		textCoin.ForceMeshUpdate();
		// Scale is min(1, 1.238331 × 1.4646984 / bounds magnitude), about min(1, 1.8138 /
		// magnitude): a magnitude of 2 gives about 0.907, and 1.5 is clamped to 1.
		float len = 1.238331f / textCoin.bounds.size.magnitude;
		len *= 1.4646984f;
		len = len > 1 ? 1 : len;
		textCoin.transform.localScale = Vector3.one * len;
		isPlayAni = false;

		// Matches the depth the coin icon returns to when a coin animation completes.
		coin.localPosition = new Vector3(coin.localPosition.x, coin.localPosition.y, -3);
	}

	public void OnLeaveUIOverlay ()
	{

	}

	public static void MoveCoinZ(float z = -3.0f)
	{
		scoin.localPosition = new Vector3(scoin.localPosition.x, scoin.localPosition.y, z);
	}

	public static void OnUpdateUI()
	{
		if (PlaySceneHandler.CurrentScene == PlaySceneHandler.SCENE.PLAY || PlayerPrefs.HasKey("OPEN_THEME") || 
		    PlaySceneHandler.CurrentScene == PlaySceneHandler.SCENE.CLEAR)
		{
			sNewBadge.SetActive(false);
		}
		else
		{
			sNewBadge.SetActive(true);
		}
	}

	/// <summary>
	/// A positive count is gained and a negative one is spent as its absolute value, with where
	/// passed to Wallet; zero only refreshes the label.
	/// </summary>
	public static void OnUpdateCoin (int _count = 0, string where = null)
	{
		if (_count > 0)
		{
			Wallet.Gain("coin", _count, where);
		}
		else if (_count < 0)
		{
			Wallet.Use("coin", -_count, where);
		}

		int count = Wallet.GetItemCount("coin");
		if (count == 0)
		{
			staticTextCoin.text = string.Format("{0}", count);
		} 
		else
		{
			staticTextCoin.text = string.Format("{0:#,###}", count);
		}

		staticTextCoin.transform.localScale = Vector3.one;
		staticTextCoin.ForceMeshUpdate();
		float len = 1.238331f / staticTextCoin.bounds.size.magnitude;
		len *= 1.4646984f;
		len = len > 1 ? 1 : len;
		staticTextCoin.transform.localScale = Vector3.one * len;
	}

	/// <summary>
	/// startPos is a screen point turned into world space with sCam. Each pooled coin follows a
	/// one-second curved path through a point 1 left and 1 up of the start to the coin icon,
	/// starting at 0.5 s plus 0.2 s per coin. With count 3, the coins start at 0.5, 0.7 and 0.9 s,
	/// so the last arrives at 1.9 s. The sound plays at 1.2 s.
	/// </summary>
	public static void CoinAnimation (Vector3 startPos, System.Action complete = null, int count = 3)
	{
		// A second call during a running animation flies no coins; its complete callback runs at
		// once.
		if (isPlayAni) 
		{
			if(complete != null)
			{
				complete();
			}
			return;
		}

		string tweenID = "coinani";
		// Forces any sequence still under this id to its end before a new one is built with the
		// same id.
		HOTween.Complete(tweenID);

		scoinGetParticle.SetActive(false);

		List<GameObject> tempObjList = new List<GameObject>();

		// The sequence is given tempObjList as its OnComplete parameter. OnComplete reads it back
		// from data.parms to return the coins to the pool.
		Sequence seq = new Sequence(new SequenceParms().Id(tweenID).OnStart(delegate {
			scoin.localPosition = new Vector3(scoin.localPosition.x, scoin.localPosition.y, -50);
		}).OnComplete(delegate(TweenEvent data) {
			if(((object[])data.parms)[0] != null)
			{
				List<GameObject> tempObjList1 = ((object[])data.parms)[0] as List<GameObject>;
				for(int i = 0;i < tempObjList1.Count;i ++)
				{
					BMPool.Abandon(tempObjList1[i]);
				}
			}
			scoinGetParticle.SetActive(true);
			scoin.localPosition = new Vector3(scoin.localPosition.x, scoin.localPosition.y, -3);
			isPlayAni = false;
			if(complete != null) 
			{
				complete();
			}
		}, tempObjList));

		GameObject tempCoin = null;

		Vector3 p1 = sCam.ScreenToWorldPoint(startPos);

		Vector3[] path = 
		{
			new Vector3(p1.x - 1, p1.y + 1, -50.1f),
			new Vector3(sCoinTrans.position.x, sCoinTrans.position.y, -50.1f)
		};

		for(int i = 0;i < count;i ++)
		{
			tempCoin = BMPool.GetItem("coin", sCoinParent);
			
			// The pool can return null; those coins are skipped, so fewer than count may fly.
			if(tempCoin != null)
			{
				tempCoin.transform.position = new Vector3(p1.x, p1.y, -50.1f);
				tempCoin.transform.localScale = Vector3.one;
				tempCoin.transform.eulerAngles = Vector3.zero;

				tempObjList.Add(tempCoin);

				seq.Insert((i * 0.2f) + 0.5f, HOTween.To(tempCoin.transform, 1, new TweenParms().Prop("position", new PlugVector3Path(path, EaseType.EaseOutCubic, PathType.Curved))));
			}
		}

		seq.InsertCallback(1.2f, delegate {
			BMSoundHelper.Play("coin");
		});
		
		isPlayAni = true;

		seq.Play();
	}

	/// <summary>
	/// Ignored while a popup from this overlay is open, during a tutorial, under ButtonLock, or
	/// when a PLAY scene is already cleared. The popup's callback data is an object array holding a
	/// button name and the popup to close. HOME ends the stage and targets MainPopup. QUIT ends it
	/// and targets LevelPopup with the current level's pack. The switch happens only when both
	/// names are set.
	/// </summary>
	private void OnSetting()
	{
		if(isPopupOpen)
			return;

		if(TutorialPopupHandler.IsTutorial)
			return;

		if (ButtonLock)
			return;

		if(PlaySceneHandler.CurrentScene == PlaySceneHandler.SCENE.PLAY && GameManager.Instance.GameState == GameManager.GAME_STATE.CLEAR)
			return;

		isPopupOpen = true;

		BMSoundHelper.Play("btn_click");
		Scene.ShowPopup("SettingPopup", Scene.CurrentPopup().name, delegate(object data) {
			isPopupOpen = false;

			object[] datas = data as object[];

			string btnName = string.Empty;
			string showPopup = string.Empty;

			if(datas != null)
			{
				if(datas[0] != null)
				{
					btnName = datas[0] as string;
				}
				
				if(datas[1] != null)
				{
					showPopup = datas[1] as string;
				}

				string popupName = string.Empty;
				object param = null;
				
				if(!string.IsNullOrEmpty(btnName))
				{
					if(btnName.Equals("HOME"))
					{
						PlaySceneHandler.EndStageEvent(false, -1);

						popupName = "MainPopup";
					}
					else if(btnName.Equals("QUIT"))
					{
						PlaySceneHandler.EndStageEvent(false, -1);

						popupName = "LevelPopup";
						param = DataContainer<Data.Root>.Data.packs[GameManager.Instance.CurLevel.packIndex];
					}
				}
				
				if(!string.IsNullOrEmpty(showPopup) && !string.IsNullOrEmpty(popupName))
				{
					// Going from CLEAR to LevelPopup uses the close without animation.
					if(popupName.Equals("LevelPopup") && PlaySceneHandler.CurrentScene == PlaySceneHandler.SCENE.CLEAR)
					{
						PlaySceneHandler.PopupCloseAndShow(showPopup, popupName, param);
					}
					else
					{
						PlaySceneHandler.PopupCloseWithAnimationAndShow(showPopup, popupName, param);
					}
				}
			}
		});
	}

	/// <summary>
	/// Same guards as OnSetting; the store popup's callback only clears isPopupOpen.
	/// </summary>
	private void OnStore()
	{
		if(isPopupOpen)
			return;

		if(TutorialPopupHandler.IsTutorial)
			return;

		if (ButtonLock)
			return;

		if(PlaySceneHandler.CurrentScene == PlaySceneHandler.SCENE.PLAY && GameManager.Instance.GameState == GameManager.GAME_STATE.CLEAR)
			return;

		isPopupOpen = true;

		BMSoundHelper.Play("btn_click");
		Scene.ShowPopup("StorePopup", null, delegate(object data) {
			isPopupOpen = false;
		});
	}
}
