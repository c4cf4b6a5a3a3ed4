/*
 * Shows the popup that appears after a level is solved. On entry it records progress in the shared
 * Data.Root container and picks one of four next-state outcomes. It then builds a scaled answer
 * board and plays a timed enter sequence. The chosen state steers both the leave animation and
 * where the next button leads. Button handlers share an isClick latch so that a second press is
 * ignored until the popup switch is issued. Init resets every animated property, so it must run
 * before each entry for the tweens to start from zero alpha and zero scale.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Context;
using System.Collections.Generic;
using TMPro;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd, IPopupAnimation
{
	/// <summary>
	/// Outcome chosen in OnEnterPopup. NEXTLEVEL means saved progress was moved to the level after
	/// this one, and DONENEXTLEVEL means progress stayed where it was. NEXTPACK means the cleared
	/// level was the last of its pack. NONE is only the initial value, and OnNext sends it to the
	/// main popup.
	/// </summary>
	private enum NEXTSTATE
	{
		NONE,
		NEXTLEVEL,
		DONENEXTLEVEL,
		NEXTPACK
	}

	[SerializeField] private Camera cam;

	[SerializeField] private GameObject curtain;
	[SerializeField] private Transform parent;

	[SerializeField] private Transform answerBoards;

	[SerializeField] private tk2dSprite bgPan;

	[SerializeField] private tk2dSprite textTitle;
	[SerializeField] private Transform title;

	[SerializeField] private tk2dSprite[] bgButtonUp;
	[SerializeField] private TextMeshPro[] textButtonUp;
	[SerializeField] private tk2dSprite[] bgButtonDown;
	[SerializeField] private TextMeshPro[] textButtonDown;

	[SerializeField] private GameObject particle;
	[SerializeField] private tk2dSprite star;

	[SerializeField] private GameObject light_l;
	[SerializeField] private GameObject light_m;

	[SerializeField] private BoxCollider[] btn_nextCollider;

	[SerializeField] private GameObject rateObj;
	[SerializeField] private GameObject nonrateObj;

	[SerializeField] private GameObject[] levelClearObj;
	[SerializeField] private GameObject[] packClearObj;

	[SerializeField] private TextMeshPro[] packRewardCoinText;
	[SerializeField] private tk2dUIItem[] nextPackButton;

	[SerializeField] private TextMeshPro packRewardTitle;
	[SerializeField] private TextMeshPro packRewardCoin;
	[SerializeField] private tk2dSprite packRewardImg;

	/// <summary>
	/// Pooled board showing the solved answer. Its ChangeTheme handler stays subscribed while the
	/// board is held, and Init removes it before the board goes back to the pool.
	/// </summary>
	private AnswerBoard answerBoard;

	private Data.Level curLevel;

	/// <summary>
	/// Latch set when a button handler starts a transition and cleared inside the callback that
	/// switches popups, so repeated presses are dropped in between.
	/// </summary>
	private bool isClick;
	/// <summary>
	/// True while the enter sequence runs; only OnRate and OnEscape check it.
	/// </summary>
	private bool isAnimation;

	private NEXTSTATE nextState = NEXTSTATE.NONE;

	/// <summary>
	/// Reset to true on every entry; OnEscape sets it false so routes driven by the back key skip
	/// the click sound.
	/// </summary>
	private bool isClickSound = true;

	/// <summary>
	/// Loop condition for CoShineRotate. Init clears it and OnLeavePopup sets it, so the rotation
	/// stops on the next frame after leaving.
	/// </summary>
	private bool isDone;

	/// <summary>
	/// Suffixes for the random title sprite "text_&lt;name&gt;", used for every outcome except
	/// NEXTPACK.
	/// </summary>
	private readonly string[] spriteName = new string[]
	{
		"awsome",
		"excellent",
		"wellmade",
		"wonderful"
	};

	/// <summary>
	/// True only when the last level of a pack is cleared for the first time. It selects the
	/// reward-panel branch in both animations and in OnEscape.
	/// </summary>
	private bool isFirstPackClear = false;

	private System.Collections.IEnumerator shineCoroutine = null;

	public void DoDataExchange()
	{

	}

	/// <summary>
	/// param must be a Data.Level. The as cast gives null for anything else, and the pack lookup
	/// below would then dereference it.
	/// </summary>
	public void OnEnterPopup(object param)
	{
		PlaySceneHandler.CurrentScene = PlaySceneHandler.SCENE.CLEAR;
		Init();

		isClickSound = true;

		rateObj.SetActive(false);
		nonrateObj.SetActive(true);

		for(int i = 0; i < levelClearObj.Length; ++i)
		{
			levelClearObj[i].SetActive(false);
			packClearObj[i].SetActive(false);
		}

		curLevel = param as Data.Level;

		var curPackData = DataContainer<Data.Root>.Data.packs[curLevel.packIndex];

		var nextLevelIndex = curLevel.levelIndex + 1;
		// Example: in a pack of 10 levels, levelIndex 9 gives nextLevelIndex 10, and 10 <= 10
		// takes the pack-clear branch.
		if(curPackData.levels.Length <= nextLevelIndex)
		{
			// This block runs only on a first clear. Progress moves to level 0 of the next pack
			// unless the player is already further ahead. With currentPackIndex 2 and packIndex 2,
			// it becomes pack 3, level 0. With currentPackIndex 5, nothing changes.
			if(!curLevel.record.isClear)
			{
				if(DataContainer<Data.Root>.Data.gameData.record.currentPackIndex <= curLevel.packIndex + 1)
				{
					DataContainer<Data.Root>.Data.gameData.record.currentPackIndex = curLevel.packIndex + 1;
					DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex = 0;
				}

				DataContainer<Data.Root>.Data.gameData.record.saveWord = null;

				DataContainer<Data.Root>.Data.gameData.SaveContext();
			}

			nextState = NEXTSTATE.NEXTPACK;

			// The pack is flagged clear on every visit, replays included.
			curPackData.record.isClearPack = true;
			curPackData.SaveContext();

			// isClear still holds its value from before this visit, because it is set to true only
			// further down. That lets this check tell a first clear from a replay.
			if(!curLevel.record.isClear)
			{
				for(int i = 0; i < levelClearObj.Length; ++i)
				{
					packClearObj[i].SetActive(true);
				}

				isFirstPackClear = true;
			}
			else
			{
				for(int i = 0; i < levelClearObj.Length; ++i)
				{
					levelClearObj[i].SetActive(true);
				}

				isFirstPackClear = false;
			}
		}
		else
		{
			// Progress moves only when the player's current pack is this pack. With
			// currentLevelIndex 4 and cleared level 3, nextLevelIndex is 4 and 4 <= 4, so the
			// state is NEXTLEVEL. With currentLevelIndex 6, the state is DONENEXTLEVEL.
			if(DataContainer<Data.Root>.Data.gameData.record.currentPackIndex == curLevel.packIndex)
			{
				if(DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex <= nextLevelIndex)
				{
					DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex = nextLevelIndex;
					nextState = NEXTSTATE.NEXTLEVEL;

					if(!curLevel.record.isClear)
					{
						DataContainer<Data.Root>.Data.gameData.record.saveWord = null;
						DataContainer<Data.Root>.Data.gameData.SaveContext();
					}
				}
				else
				{
					nextState = NEXTSTATE.DONENEXTLEVEL;
				}

				for(int i = 0; i < levelClearObj.Length; ++i)
				{
					levelClearObj[i].SetActive(true);
				}
			}
			else
			{
				// Clearing a level in a pack other than the current one leaves progress unchanged.
				nextState = NEXTSTATE.DONENEXTLEVEL;

				for(int i = 0; i < levelClearObj.Length; ++i)
				{
					levelClearObj[i].SetActive(true);
				}
			}
		}

		// Game data is saved on every path, even where nothing above changed it.
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		for(int i = 0; i < packRewardCoinText.Length; ++i)
		{
			packRewardCoinText[i].text = string.Format("+{0}", curPackData.reward);
		}

		packRewardCoin.text = string.Format("{0} Coins", curPackData.reward);

		// The level is marked clear only after all the first-clear checks above have read the old
		// value.
		curLevel.record.isClear = true;
		curLevel.SaveContext();

		// Must follow the assignment of curLevel, because SetInfo reads it.
		CreateAnswerBoard();

		OnEnterPopupAnimation();

		PlaySceneHandler.PlayBGM();
	}

	public void OnLeavePopup()
	{
		// Returns the board to the pool and restores the start visuals; isDone then lets the shine
		// loop finish.
		Init();

		isDone = true;
		StopCoroutine(shineCoroutine);
	}

	/// <summary>
	/// Turns the particle on, then rotates the two lights in opposite directions at 10 degrees per
	/// second (angle 1 × 10 × deltaTime) once per frame until isDone is set.
	/// </summary>
	private System.Collections.IEnumerator CoShineRotate()
	{
		float angle = 1f;

		particle.SetActive(true);

		while(!isDone)
		{
			light_l.transform.Rotate(0f, 0f, angle * 10f * Time.deltaTime);
			light_m.transform.Rotate(0f, 0f, -angle * 10f * Time.deltaTime);

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The sequence id "&lt;instanceId&gt;enter" lets OnLeavePopupAnimation complete this sequence.
	/// Timeline: at 1.1s the parent shrinks to 0.8 and slides to y -2.5 over 1s. At 2.1s the star
	/// pops in and turns white, and at 2.6s the lights and title grow. The buttons fade in at 3.1s,
	/// or at 5.0s after the reward panel on a first pack clear.
	/// </summary>
	public void OnEnterPopupAnimation()
	{
		string sequenceId = string.Format("{0}enter", this.GetInstanceID());
		float duration = 1.0f;

		var sequence = new Sequence(new SequenceParms().Id(sequenceId).OnComplete(() =>
		{
			isAnimation = false;
		}));

		var tweenParms = new TweenParms();

		var scale = Vector3.one * 0.8f;
		tweenParms = new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutQuad);
		sequence.Insert(1.1f, HOTween.To(parent, duration, tweenParms));

		var position = new Vector3(0f, -2.5f, 0f);
		tweenParms = new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseOutQuad);
		sequence.Insert(1.1f, HOTween.To(parent, duration, tweenParms));

		sequence.InsertCallback(2.1f, () =>
		{
			BMSoundHelper.Play("panarrive", false);
		});

		// One set of parameters serves the star and both lights, since all three grow to scale 1.
		tweenParms = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack);
		sequence.Insert(2.1f, HOTween.To(star.transform, 0.5f, tweenParms));
		sequence.Insert(2.6f, HOTween.To(light_l.transform, 0.5f, tweenParms));
		sequence.Insert(2.6f, HOTween.To(light_m.transform, 0.5f, tweenParms));

		sequence.InsertCallback(2.6f, () =>
		{
			BMSoundHelper.Play("levelclear", false);
		});

		tweenParms = new TweenParms().Prop("color", Color.white);
		sequence.Insert(2.1f, HOTween.To(star, 0.5f, tweenParms));

		if(nextState == NEXTSTATE.NEXTPACK)
		{
			textTitle.spriteName = "text_packageclear";
		}
		else
		{
			// The integer form of Random.Range excludes the upper bound, so the index falls in
			// 0..3.
			textTitle.spriteName = string.Format("text_{0}", spriteName[Random.Range(0, spriteName.Length)]);
		}
		// The title is hidden first so that its scale-up starts from nothing.
		title.localScale = Vector3.zero;

		tweenParms = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack);
		sequence.Insert(2.6f, HOTween.To(title, duration, tweenParms));

		if(nextState == NEXTSTATE.NEXTPACK && isFirstPackClear)
		{
			// On a first pack clear, the shine starts at 3.1s and the answer board fades at 3.6s
			// to make room for the reward panel, which appears at 4.5s.
			sequence.InsertCallback(3.1f, () =>
			{
				shineCoroutine = CoShineRotate();
				StartCoroutine(shineCoroutine);
			});

			sequence.InsertCallback(3.6f, () =>
			{
				answerBoard.FadeOut(0.5f);
			});

			var bgColor = Color.white;
			tweenParms = new TweenParms().Prop("color", bgColor);
			sequence.Insert(4.5f, HOTween.To(packRewardImg, 0.5f, tweenParms));

			// Only alpha changes, keeping the title's RGB. The coin text reuses these parameters,
			// so it takes the title's RGB too.
			var packTextColor = packRewardTitle.color;
			packTextColor.a = 1;
			tweenParms = new TweenParms().Prop("color", packTextColor);
			sequence.Insert(4.5f, HOTween.To(packRewardTitle, 0.5f, tweenParms));
			sequence.Insert(4.5f, HOTween.To(packRewardCoin, 0.5f, tweenParms));

			sequence.InsertCallback(4.5f, () =>
			{
				BMSoundHelper.Play("packreward", false);
			});

			sequence.InsertCallback(5f, () =>
			{
				// The colliders come on only now. Init disabled them, so the buttons cannot be
				// pressed before they are visible.
				for(int i = 0; i < btn_nextCollider.Length; ++i)
				{
					btn_nextCollider[i].enabled = true;
				}
			});

			var bgButtonUpColor = Color.white;
			tweenParms = new TweenParms().Prop("color", bgButtonUpColor);
			for(int i = 0; i < bgButtonUp.Length; ++i)
			{
				sequence.Insert(5f, HOTween.To(bgButtonUp[i], duration, tweenParms));
				sequence.Insert(5f, HOTween.To(textButtonUp[i], duration, tweenParms));
			}

			for(int i = 0; i < bgButtonDown.Length; ++i)
			{
				// Each down button keeps its own tint and only becomes opaque.
				var bgcolor = bgButtonDown[i].color;
				bgcolor.a = 1f;

				tweenParms = new TweenParms().Prop("color", bgcolor);
				sequence.Insert(5f, HOTween.To(bgButtonDown[i], duration, tweenParms));
			}

			var textColor = new Color(0.8f, 0.8f, 0.8f, 1f);
			tweenParms = new TweenParms().Prop("color", textColor);
			for(int i = 0; i < textButtonDown.Length; ++i)
			{
				sequence.Insert(5f, HOTween.To(textButtonDown[i], duration, tweenParms));
			}
		}
		else
		{
			// In every other outcome, the shine, the colliders and the button fade all start
			// together at 3.1s.
			sequence.InsertCallback(3.1f, () =>
			{
				shineCoroutine = CoShineRotate();
				StartCoroutine(shineCoroutine);

				for(int i = 0; i < btn_nextCollider.Length; ++i)
				{
					btn_nextCollider[i].enabled = true;
				}
			});

			var bgButtonUpColor = Color.white;
			tweenParms = new TweenParms().Prop("color", bgButtonUpColor);
			for(int i = 0; i < bgButtonUp.Length; ++i)
			{
				sequence.Insert(3.1f, HOTween.To(bgButtonUp[i], duration, tweenParms));
				sequence.Insert(3.1f, HOTween.To(textButtonUp[i], duration, tweenParms));
			}

			for(int i = 0; i < bgButtonDown.Length; ++i)
			{
				var bgcolor = bgButtonDown[i].color;
				bgcolor.a = 1f;

				tweenParms = new TweenParms().Prop("color", bgcolor);
				sequence.Insert(3.1f, HOTween.To(bgButtonDown[i], duration, tweenParms));
			}

			var textColor = new Color(0.8f, 0.8f, 0.8f, 1f);
			tweenParms = new TweenParms().Prop("color", textColor);
			for(int i = 0; i < textButtonDown.Length; ++i)
			{
				sequence.Insert(3.1f, HOTween.To(textButtonDown[i], duration, tweenParms));
			}
		}

		// Cleared by the sequence's OnComplete.
		isAnimation = true;
		sequence.Play();
	}

	public void OnLeavePopupAnimation(System.Action _callback)
	{
		string sequenceId = string.Format("{0}enter", this.GetInstanceID());
		// Completing the enter sequence snaps its tweens to their end values, so they cannot run
		// against the leave tweens below.
		HOTween.Complete(sequenceId);

		sequenceId = string.Format("{0}leave", this.GetInstanceID());
		float duration = 1.0f;

		// The lock is set here and is not released anywhere in this method.
		PlayOverlayHandler.ButtonLock = true;

		var sequence = new Sequence(new SequenceParms().Id(sequenceId).OnStart(() =>
		{
			// The lights vanish at once instead of tweening out.
			light_l.transform.localScale = Vector3.zero;
			light_m.transform.localScale = Vector3.zero;
		}).OnComplete(() =>
		{
			if(_callback != null)
			{
				_callback();
			}
		}));

		var tweenParms = new TweenParms();

		var bgButtonUpColor = Color.white;
		bgButtonUpColor.a = 0f;
		tweenParms = new TweenParms().Prop("color", bgButtonUpColor);
		// This loop uses the length of bgButtonUp to index textButtonUp and textButtonDown, so
		// both of those arrays must be at least as long.
		for(int i = 0; i < bgButtonUp.Length; ++i)
		{
			sequence.Insert(0.1f, HOTween.To(bgButtonUp[i], duration, tweenParms));
			sequence.Insert(0.1f, HOTween.To(textButtonUp[i], duration, tweenParms));

			sequence.Insert(0.1f, HOTween.To(textButtonDown[i], duration, tweenParms));
		}

		for(int i = 0; i < bgButtonDown.Length; ++i)
		{
			var bgcolor = bgButtonDown[i].color;
			bgcolor.a = 0;

			tweenParms = new TweenParms().Prop("color", bgcolor);
			sequence.Insert(0.1f, HOTween.To(bgButtonDown[i], duration, tweenParms));
		}

		tweenParms = new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack);
		sequence.Insert(0.1f, HOTween.To(star.transform, 0.5f, tweenParms));

		// The star returns to the white at 0.3 alpha that Init sets.
		bgButtonUpColor.a = 0.3f;
		tweenParms = new TweenParms().Prop("color", bgButtonUpColor);
		sequence.Insert(0.1f, HOTween.To(star, 0.5f, tweenParms));

		tweenParms = new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack);
		sequence.Insert(0.1f, HOTween.To(title, duration, tweenParms));

		// Mirrors the enter branch: on a first pack clear the board has already faded, so only the
		// reward panel fades out here.
		if(nextState == NEXTSTATE.NEXTPACK && isFirstPackClear)
		{
			var bgColor = Color.white;
			bgColor.a = 0;
			tweenParms = new TweenParms().Prop("color", bgColor);
			sequence.Insert(0.4f, HOTween.To(packRewardImg, 0.5f, tweenParms));

			var packTextColor = packRewardTitle.color;
			packTextColor.a = 0;
			tweenParms = new TweenParms().Prop("color", packTextColor);
			sequence.Insert(0.4f, HOTween.To(packRewardTitle, 0.5f, tweenParms));
			sequence.Insert(0.4f, HOTween.To(packRewardCoin, 0.5f, tweenParms));
		}
		else
		{
			sequence.InsertCallback(0.4f, () =>
			{
				answerBoard.FadeOut(0.5f);
			});
		}

		var scale = Vector3.one;
		tweenParms = new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseInQuad);
		// At 1.1s the parent returns to scale 1 at the origin, the values Init gives it, so the
		// callback fires at about 2.1s.
		sequence.Insert(1.1f, HOTween.To(parent, duration, tweenParms));

		var position = Vector3.zero;
		tweenParms = new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInQuad);
		sequence.Insert(1.1f, HOTween.To(parent, duration, tweenParms));

		sequence.InsertCallback(1.1f, () =>
		{
			particle.SetActive(false);
		});

		sequence.Play();
	}

	/// <summary>
	/// Unsubscribes the board's theme handler before pooling it, so theme changes stop reaching the
	/// pooled object. Every animated property is reset to the start value the enter sequence
	/// expects, and the button colliders are disabled. A fresh coroutine instance is created at the
	/// end, so shineCoroutine is not null after this call.
	/// </summary>
	private void Init()
	{
		if(answerBoard != null)
		{
			Singleton<ThemeHandler>.Instance.OnChangeTheme -= answerBoard.ChangeTheme;
			BMPool.Abandon(answerBoard.gameObject);
			answerBoard = null;
		}

		curLevel = null;

		parent.localScale = Vector3.one;
		parent.localPosition = Vector3.zero;

		var bgColor = Color.white;
		bgColor.a = 0;
		packRewardImg.color = bgColor;

		var packTextColor = packRewardTitle.color;
		packTextColor.a = 0;
		packRewardTitle.color = packTextColor;
		packRewardCoin.color = packTextColor;

		// The length of bgButtonUp also drives bgButtonDown, textButtonUp and textButtonDown, so
		// all four arrays must be at least that long.
		for (int i = 0; i < bgButtonUp.Length; ++i)
		{
			bgButtonUp[i].color = bgColor;

			var bgcolor = bgButtonDown[i].color;
			bgcolor.a = 0f;

			bgButtonDown[i].color = bgcolor;

			textButtonUp[i].color = bgColor;
			// The down text keeps its 0.8 grey and only its alpha drops to 0.
			textButtonDown[i].color = new Color(0.8f, 0.8f, 0.8f, bgColor.a);
		}

		particle.SetActive(false);

		light_l.transform.localScale = Vector3.zero;
		light_m.transform.localScale = Vector3.zero;
		star.transform.localScale = Vector3.zero;

		bgColor.a = 0.3f;
		star.color = bgColor;

		for(int i = 0; i < btn_nextCollider.Length; ++i)
		{
			btn_nextCollider[i].enabled = false;
		}

		isDone = false;
		shineCoroutine = CoShineRotate();
	}

	/// <summary>
	/// Takes a board from the pool under answerBoards, resets its transform and fills it from
	/// curLevel. It then scales the board to fit inside bgPan.
	/// </summary>
	private void CreateAnswerBoard()
	{
		GameObject createObj = null;
		AnswerBoard tempAnswerBoard = null;

		createObj = BMPool.GetItem("AnswerBoard", answerBoards);
		if(createObj != null)
		{
			tempAnswerBoard = createObj.GetComponent<AnswerBoard>();
			createObj.transform.localPosition = Vector3.zero;
			createObj.transform.localScale = Vector3.one;
			createObj.transform.eulerAngles = Vector3.zero;
		}
		if(tempAnswerBoard != null)
		{
			tempAnswerBoard.SetInfo(curLevel);
		}

		var bound = Scene.GetBound(createObj);
		var newScale = 0f;

		// Example: a 10×6 pan and a 5×4 board give scaleX 2 and scaleY 1.5. The smaller value,
		// 1.5, is taken so both sides fit, and times 0.85 it becomes 1.275, leaving a margin.
		var scaleX = bgPan.GetBounds().size.x / bound.size.x;
		var scaleY = bgPan.GetBounds().size.y / bound.size.y;

		if(scaleX > scaleY)
		{
			newScale = scaleY;
		}
		else
		{
			newScale = scaleX;
		}

		newScale *= 0.85f;

		createObj.transform.localScale = Vector3.one * newScale;

		answerBoard = tempAnswerBoard;
		// Paired with the unsubscribe in Init.
		Singleton<ThemeHandler>.Instance.OnChangeTheme += answerBoard.ChangeTheme;

		if(tempAnswerBoard != null)
		{
			tempAnswerBoard.ShowAll();
			BMSoundHelper.Play("finishplay", false);
		}
	}

	/// <summary>
	/// Opens the level list for this pack. Only OnEscape calls it.
	/// </summary>
	private void GoToLevel()
	{
		if(isClick)
		{
			return;
		}

		isClick = true;

		var curPackData = DataContainer<Data.Root>.Data.packs[curLevel.packIndex];

		// When an ad can be shown, the popup switch and the latch release wait for the ad's close
		// callback.
		if(AdManager.IsPossibleToShowInterstitial("YTIME"))
		{
			AdManager.ShowInterstitial("YTIME", (close) =>
			{
				isClick = false;
				PlaySceneHandler.PopupCloseAndShow("ClearPopup", "LevelPopup", curPackData);
			});
		}
		else
		{
			isClick = false;
			PlaySceneHandler.PopupCloseAndShow("ClearPopup", "LevelPopup", curPackData);
		}
	}

	/// <summary>
	/// Routes by nextState. NEXTPACK opens the pack list, and NEXTLEVEL opens the level at the
	/// saved progress. DONENEXTLEVEL opens the level after this one in the same pack. NONE opens
	/// the main popup.
	/// </summary>
	private void OnNext()
	{
		if(isClick)
		{
			return;
		}

		if(isClickSound)
		{
			BMSoundHelper.Play("btn_click", false);
		}

		isClick = true;

		if(nextState == NEXTSTATE.NEXTPACK)
		{
			var curPackData = DataContainer<Data.Root>.Data.packs[curLevel.packIndex];
			if(AdManager.IsPossibleToShowInterstitial("YTIME"))
			{
				AdManager.ShowInterstitial("YTIME", (close) =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PackagePopup", curPackData);
				});
			}
			else
			{
				isClick = false;
				PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PackagePopup", curPackData);
			}
		}
		else if(nextState == NEXTSTATE.NEXTLEVEL)
		{
			// For NEXTLEVEL, OnEnterPopup set the saved progress to levelIndex + 1 in this pack.
			var nextPackIndex = DataContainer<Data.Root>.Data.gameData.record.currentPackIndex;
			var nextLevelIndex = DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex;

			var nextLevelData = DataContainer<Data.Root>.Data.packs[nextPackIndex].levels[nextLevelIndex];

			if(AdManager.IsPossibleToShowInterstitial("YTIME"))
			{
				AdManager.ShowInterstitial("YTIME", (close) =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PlayPopup", nextLevelData);
				});
			}
			else
			{
				// Without an ad, the two level routes play the leave animation before switching;
				// the other routes switch at once.
				OnLeavePopupAnimation(() =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PlayPopup", nextLevelData);
				});
			}
		}
		else if(nextState == NEXTSTATE.DONENEXTLEVEL)
		{
			var nextPackIndex = curLevel.packIndex;
			var nextLevelIndex = curLevel.levelIndex + 1;

			// DONENEXTLEVEL is chosen only when this level is not the last of its pack, so
			// levelIndex + 1 is in range.
			var nextLevelData = DataContainer<Data.Root>.Data.packs[nextPackIndex].levels[nextLevelIndex];

			if(AdManager.IsPossibleToShowInterstitial("YTIME"))
			{
				AdManager.ShowInterstitial("YTIME", (close) =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PlayPopup", nextLevelData);
				});
			}
			else
			{
				OnLeavePopupAnimation(() =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PlayPopup", nextLevelData);
				});
			}
		}
		else
		{
			if(AdManager.IsPossibleToShowInterstitial("YTIME"))
			{
				AdManager.ShowInterstitial("YTIME", (close) =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "MainPopup", null);
				});
			}
			else
			{
				isClick = false;
				PlaySceneHandler.PopupCloseAndShow("ClearPopup", "MainPopup", null);
			}
		}
	}

	/// <summary>
	/// Converts the reward image's world position to a screen point with cam and flies coins there.
	/// Only in the animation's callback is the pack reward credited and the pack list opened.
	/// </summary>
	private void OnNextPack(tk2dUIItem item)
	{
		if(isClick)
		{
			return;
		}

		if(isClickSound)
		{
			BMSoundHelper.Play("btn_click", false);
		}

		isClick = true;

		var targetPos = packRewardImg.transform.position;
		targetPos = cam.WorldToScreenPoint(targetPos);

		PlayOverlayHandler.ButtonLock = true;
		PlayOverlayHandler.CoinAnimation(targetPos, () =>
		{
			var curPackData = DataContainer<Data.Root>.Data.packs[curLevel.packIndex];
			// The coins are credited after the coin animation finishes, not when the button is
			// pressed.
			PlayOverlayHandler.OnUpdateCoin(curPackData.reward, "PackReward");

			if(AdManager.IsPossibleToShowInterstitial("YTIME"))
			{
				AdManager.ShowInterstitial("YTIME", (close) =>
				{
					isClick = false;
					PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PackagePopup", curPackData);
				});
			}
			else
			{
				isClick = false;
				PlaySceneHandler.PopupCloseAndShow("ClearPopup", "PackagePopup", curPackData);
			}
		}, 3);
	}

	/// <summary>
	/// Opens the store, swaps the rate objects and shows RatePopup. The latch is released when that
	/// popup reports back.
	/// </summary>
	private void OnRate()
	{
		if(isAnimation)
		{
			return;
		}

		if(isClick)
		{
			return;
		}

		isClick = true;

		BMSoundHelper.Play("btn_click", false);

		PriveLio.Store.UncleBill.OpenStore(null);

		rateObj.SetActive(false);
		nonrateObj.SetActive(true);

		Scene.ShowPopup("RatePopup", "thanks", (data) =>
		{
			isClick = false;
		});
	}

	/// <summary>
	/// Back action, ignored while the enter sequence runs or a press is pending. It clears
	/// isClickSound, so the click sound is skipped on these routes.
	/// </summary>
	private void OnEscape()
	{
		if(isAnimation)
		{
			return;
		}

		if(isClick)
		{
			return;
		}

		isClickSound = false;

		if(nextState == NEXTSTATE.NEXTPACK && isFirstPackClear)
		{
			// Picks the first next-pack button that is active in the hierarchy, so the reward goes
			// through the coin animation.
			tk2dUIItem validButton = null;

			for(int i = 0; i < nextPackButton.Length; ++i)
			{
				if(nextPackButton[i].gameObject.activeInHierarchy)
				{
					validButton = nextPackButton[i];
					break;
				}
			}

			if(validButton == null)
			{
				// With no active button, the pack reward is still credited directly before
				// returning to the level list.
				var curPackData = DataContainer<Data.Root>.Data.packs[curLevel.packIndex];
				PlayOverlayHandler.OnUpdateCoin(curPackData.reward, "PackReward");
				GoToLevel();
			}
			else
			{
				OnNextPack(validButton);
			}
		}
		else
		{
			// Outside a first pack clear, escape goes to the level list, not to the next level,
			// and pays no pack reward.
			GoToLevel();
		}
	}
}
