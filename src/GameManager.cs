/*
 * Runs one level of the circle-of-letters board. MakeLevel builds pooled letter plates and an
 * answer board from the level data. The plates report pointer down, enter and up through the
 * OnMouse*Event methods, which grow or shrink selectedPlate, while Update redraws the traced line
 * out to the pointer. On release, CheckWords grades the spelled text against the answer board and
 * drives the line and InputBoard feedback; a correct word starts CoCheckClear, which waits for the
 * board's animations and then either opens the clear popup or saves progress. IsStateCheck and
 * gameState gate all input, and LeaveGame must undo MakeLevel's pooled objects and theme
 * subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Data;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
	#region Public Type
	public enum DIRECTION { UP, DOWN, LEFT, RIGHT, LEFTUP, LEFTDOWN, RIGHTUP, RIGHTDOWN, COUNT };
	public enum GAME_STATE { PLAY, CLEAR, ANIMATION };
	public enum MOUSE_STATE { NONE, DOWN, DRAG, UP };
	#endregion
	#region Inspector
	[SerializeField] private Camera cam;
	[SerializeField] private Transform answerBoards;
	[SerializeField] private TMPro.TextMeshPro inputPlate;
	[SerializeField] private Transform LetterPlateBoard;
	[SerializeField] private tk2dSprite bgPan;
	[SerializeField] private CurvedLineRenderer linerenderer;
	[SerializeField] private InputBoard inputBoard;
	[SerializeField] private PraisePhraseHandler praiseHandler;
	[SerializeField] private CookieJarHandler cookieJarHandler;
	[SerializeField] private tk2dSprite wordPad;
	#endregion
	#region Private Variable
	//Plate
	private List<LetterPlate> selectedPlate = new List<LetterPlate>();
	/// <summary>
	/// Scratch list of line points, rebuilt from scratch by both Update and UpdateInputWords each
	/// time they draw.
	/// </summary>
	private List<Vector3> linePosList = new List<Vector3>();
	private List<LetterPlate> letterPlateList = new List<LetterPlate>();
	/// <summary>
	/// Run counters for CheckWords: continuousRight resets on every wrong word and after each
	/// three-in-a-row praise, and continuousWrong resets on every right answer word.
	/// </summary>
	private int continuousRight = 0;
	private int continuousWrong = 0;
	//Answer Board
	private AnswerBoard answerBoard;
	//State
	private MOUSE_STATE mouseState = MOUSE_STATE.NONE;
	private GAME_STATE gameState = GAME_STATE.PLAY;
	//Level
	private Data.Level curLevel;
	/// <summary>
	/// Summed from the answer board's OnUpdateSpecialCount events and only reported in the
	/// level-clear log.
	/// </summary>
	private int specialCollectCount = 0;
	/// <summary>
	/// Holds the last CoCheckClear enumerator so LeaveGame can stop it; MakeLevel creates one
	/// without starting it, so the field is set once any level has been made.
	/// </summary>
	private IEnumerator checkClearCoroutine;
	#endregion
	#region Public Property
	public GAME_STATE GameState { get { return gameState; } }
	public Data.Level CurLevel { get { return curLevel; } }
	/// <summary>
	/// True while CoCheckClear runs; every input handler and Update return early while it is set.
	/// </summary>
	public bool IsStateCheck { get; private set; }
	public int PlateWidth { get; private set; }
	public int PlateHeight { get; private set; }
	#endregion
	#region Unity Callbacks
	private void Update()
	{
		// Same gate as the pointer handlers: nothing is drawn during a clear check, after a clear,
		// during an animation, or while the tutorial blocks input.
		if(IsStateCheck)	return;
		if(gameState == GAME_STATE.CLEAR)	return;
		if(gameState == GAME_STATE.ANIMATION)	return;
		if(!TutorialPopupHandler.IsInputTutorial())	return ;
		if(TutorialPopupHandler.LockInput)	return ;
		// During a press or drag the whole line is rebuilt every frame from the selected plates
		// plus a final point at the pointer, projected to world space at z -1, so the tail follows
		// the finger between plates.
		if(mouseState == MOUSE_STATE.DOWN || mouseState == MOUSE_STATE.DRAG)
		{
			linerenderer.ResetPointsToLine();
			linePosList.Clear();
			for(int i = 0; i < selectedPlate.Count; i++)
			{
				linePosList.Add(selectedPlate[i].transform.position);
			}
			Vector3 mouseWorldPos = cam.ScreenToWorldPoint(Input.mousePosition);
			linePosList.Add(new Vector3(mouseWorldPos.x, mouseWorldPos.y, -1f));
			linerenderer.SetPointsToLine(linePosList, Color.white);
		}
	}
	#endregion
	#region Public Function
	/// <summary>
	/// Order matters: the letter plates and the answer board must exist before extra words are
	/// loaded, saved progress is restored, hints are replayed and the tutorial popup is handed the
	/// board's answer list and the plate list.
	/// </summary>
	public void MakeLevel(Data.Level _data)
	{
		curLevel = _data;
        PlaySceneHandler.StartStageEvent(curLevel);
		TutorialPopupHandler.CheckTutorial(curLevel);
		cookieJarHandler.SetCookieJar(curLevel);
		inputPlate.text = string.Empty;
		IsStateCheck = false;
		continuousRight = 0;
		continuousWrong = 0;
		praiseHandler.Init();
		selectedPlate.Clear();
		linePosList.Clear();
		specialCollectCount = 0;
		linerenderer.ResetPointsToLine();
		inputBoard.Reset();
		
		CreateLetterPlate();
		CreateAnswerBoard();
		if(cookieJarHandler.HasCookieJar)
		{
			CreateExtraWords();
		}
		
		gameState = GAME_STATE.PLAY;
		
		// Saved board progress is restored only when this level is the one recorded as current,
		// the same condition under which CoCheckClear saves it.
		if(curLevel.packIndex == DataContainer<Data.Root>.Data.gameData.record.currentPackIndex && curLevel.levelIndex == DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex)
		{
			answerBoard.LoadLevel();
		}
		
		// Re-reveals each saved hint without charging coins, with one LoadHintWord call per entry
		// in HintIndex.
		for(int i = 0; i < answerBoard.HintIndex.Count ; i++)
		{
			answerBoard.LoadHintWord(false);
		}
		answerBoard.FindPushHintWord();
		
		if(TutorialPopupHandler.IsTutorial)
		{
			Scene.ShowPopup("TutorialPopup", new object[] { curLevel, answerBoard.AnswerWordList, letterPlateList });
		}
		cookieJarHandler.ShowSetCookieJarImage();
		// Added on every MakeLevel and removed only in LeaveGame, so each MakeLevel must be paired
		// with a LeaveGame.
		Singleton<ThemeHandler>.Instance.OnChangeTheme += ChangeTheme;
		checkClearCoroutine = CoCheckClear();
	}
	
	public void LeaveGame()
	{
		Singleton<ThemeHandler>.Instance.OnChangeTheme -= ChangeTheme;
		if(answerBoard!=null)
		{
			answerBoard.OnUpdateSpecialCount -= UpdateSpecialWordCount;
			BMPool.Abandon(answerBoard.gameObject);
			answerBoard = null;
		}
		if(letterPlateList!=null)
		{
			for(int i = 0; i < letterPlateList.Count; i++)
			{
				BMPool.Abandon(letterPlateList[i].gameObject);
			}
			letterPlateList.Clear();
		}
		StopCoroutine(checkClearCoroutine);
	}
	
	public void ShuffleSpellings()
	{
		// The per-instance id lets HOTween.Complete finish a shuffle that is still running, so two
		// sequences never move the plates at once; the finished sequence's OnComplete sets
		// gameState back to PLAY.
		string guid = string.Format("{0}shuffle", GetInstanceID());
		Holoville.HOTween.HOTween.Complete(guid);
		Holoville.HOTween.Sequence shuffle = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().Id(guid)
															.OnComplete(() => {
																			gameState = GAME_STATE.PLAY;
																			}));
		for(int i = 0; i < letterPlateList.Count; i++)
		{
			shuffle.Insert(0, letterPlateList[i].SetPositionWithAnimation());
		}
		// The list is reordered in place first: each index i swaps with a random index from i
		// to the last (integer Random.Range excludes the upper bound), so every order is equally
		// likely.
		for(int i = 0 ; i < letterPlateList.Count ; i++)
		{
			LetterPlate temp = letterPlateList[i];
			int random = Random.Range(i, letterPlateList.Count);
			letterPlateList[i] = letterPlateList[random];
			letterPlateList[random] = temp;
		}
		
		// Angles are 360/n apart, e.g. 8 plates sit at 0, 45, 90 … 315 degrees; these tweens are
		// built from the new order, so each plate goes to the place of its new index.
		float angleStep = 360f / letterPlateList.Count;
		for(int i = 0; i < letterPlateList.Count; i++)
		{
			float rot = i * angleStep;
			shuffle.Insert(0.4f, letterPlateList[i].SetPositionWithAnimation(rot));
		}
		// ANIMATION blocks all pointer input until the sequence's OnComplete runs.
		gameState = GAME_STATE.ANIMATION;
		BMSoundHelper.Play("shuffle");
		shuffle.Play();
	}
	
	public void HintSpelling()
	{
		BMSoundHelper.Play("hint");
		int coin = PriveLio.Wallet.GetItemCount("coin");
		// A hint costs 50 coins, which are deducted and the level saved only when ShowHintWord
		// returns true; with fewer than 50 coins the store opens instead, and the hint sound plays
		// in both cases.
		if(coin >= 50)
		{
			if(answerBoard.ShowHintWord())
			{
				curLevel.SaveContext();
				PlayOverlayHandler.OnUpdateCoin(-50, "Hint");
			}
		}
		else
		{
			Scene.ShowPopup("StorePopup");	
		}
		
	}
	
	public void ShowExtraWordPopup()
	{
		// The jar image is refreshed when the popup closes, since the popup is shown the level's
		// extra-word list.
		Scene.ShowPopup("ExtraWordPopup", curLevel.record.extraWords, (object data)=>{
			cookieJarHandler.ShowSetCookieJarImage();
			});
	}
	
	public void OnEnterAnimation()
	{
		answerBoard.FadeIn(0.5f);
		for(int i = 0; i < letterPlateList.Count ; i++)
		{
			letterPlateList[i].FadeIn();	
		}
	}
	
	public void OnLeaveAnimation()
	{
		// After a clear the answer board is left visible, and only the plates fade.
		if(gameState != GAME_STATE.CLEAR)
			answerBoard.FadeOut(0.5f);
		for(int i = 0; i < letterPlateList.Count ; i++)
		{
			letterPlateList[i].FadeOut();	
		}
	}
	
	public void ChangeTheme()
	{
		if(letterPlateList!=null)
		{
			for(int i = 0; i < letterPlateList.Count; i++)
			{
				letterPlateList[i].ChangeTheme();
			}
		}
		if(answerBoard!=null)
		{
			answerBoard.ChangeTheme();
		}
	}
	#endregion
	#region Private Function
	public void OnMouseDownEvent(LetterPlate data)
	{
		if(IsStateCheck)	return;
		if(gameState == GAME_STATE.CLEAR)	return;
		if(gameState == GAME_STATE.ANIMATION)	return;
		if(!TutorialPopupHandler.IsInputTutorial())	return ;
		if(TutorialPopupHandler.LockInput)	return ;
		// A press starts a selection; pressing a plate that is already selected changes nothing.
		if(!selectedPlate.Contains(data))
		{
			UpdateInputWords(data);
			mouseState = MOUSE_STATE.DOWN;
		}
	}
	
	public void OnMouseEnterEvent(LetterPlate data)
	{
		if(IsStateCheck)	return;
		if(gameState == GAME_STATE.CLEAR)	return;
		if(gameState == GAME_STATE.ANIMATION)	return;
		if(!TutorialPopupHandler.IsInputTutorial())	return ;
		if(TutorialPopupHandler.LockInput)	return ;
		if(mouseState == MOUSE_STATE.DOWN || mouseState == MOUSE_STATE.DRAG)
		{
			if(!selectedPlate.Contains(data))
			{
				UpdateInputWords(data);
			}
			else if(selectedPlate.Count >= 2 && selectedPlate[selectedPlate.Count - 2] == data)
			{
				UpdateInputWords(selectedPlate[selectedPlate.Count - 1]);
			}
			// Any enter during a press or drag moves the state to DRAG.
			mouseState = MOUSE_STATE.DRAG;
		}
	}
	
	public void OnMouseUpEvent(LetterPlate data)
	{
		if(IsStateCheck)	return;
		if(gameState == GAME_STATE.CLEAR)	return;
		if(gameState == GAME_STATE.ANIMATION)	return;
		// A release with nothing selected is ignored, so mouseState is left as it was.
		if(selectedPlate.Count <= 0)	return;
		if(!TutorialPopupHandler.IsInputTutorial())	return ;
		if(TutorialPopupHandler.LockInput)	return ;
		mouseState = MOUSE_STATE.UP;
		// CheckWords reads inputPlate.text, so it must run before the text is cleared, and the
		// plate animation must run before selectedPlate is emptied.
		bool isRight = CheckWords();
		SelectedLetterPlateAnimation(isRight);
		selectedPlate.Clear();
		linePosList.Clear();
		inputPlate.text = string.Empty;
		// Only an answer word or a bonus word starts a clear check; extra words and wrong words
		// never do.
		if(isRight)
		{
			checkClearCoroutine = CoCheckClear();
			StartCoroutine(checkClearCoroutine);
		}
	}
	
	public void CheatClear()
	{
		// Reveals every answer and then runs the same clear check as a correct word.
		answerBoard.ShowAll();
		checkClearCoroutine = CoCheckClear();
		StartCoroutine(checkClearCoroutine);
	}
	#endregion
	#region Coroutine
	private IEnumerator CoCheckClear()
	{
		IsStateCheck = true;
		gameState = answerBoard.GetBoardState();
		// Polls the board once per frame until it leaves ANIMATION, so the outcome is judged only
		// after the word animations end, on the board's own state.
		while(gameState == GAME_STATE.ANIMATION)
		{
			yield return new WaitForEndOfFrame();
			gameState = answerBoard.GetBoardState();
		}
		if(gameState == GAME_STATE.CLEAR)
		{
			// A clear first waits for any tutorial to finish and for PlayPopup to be on top before
			// it logs the clear and moves on.
			while(TutorialPopupHandler.IsTutorial)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			string currentPopupName = Scene.CurrentPopup().name;
			while(!currentPopupName.Equals("PlayPopup"))
			{
				currentPopupName = Scene.CurrentPopup().name;
				yield return new WaitForSeconds(0.1f);
			}
			
			// levelIndex is zero-based, so pack P at levelIndex 0 logs as "P_1".
			string stageName = string.Format("{0}_{1}", DataContainer<Root>.Data.packs[curLevel.packIndex].name, curLevel.levelIndex+1);
			DWATTHelper.logEvent("LEVEL_CLEAR_DATA", stageName, specialCollectCount, curLevel.record.extraWords.Count);
					
			PlaySceneHandler.EndStageEvent(true);
			PlaySceneHandler.PopupCloseWithAnimationAndShow("PlayPopup", "ClearPopup", curLevel);
		}
		else
		{
			// Not cleared: shows any praise reserved by CheckWords and saves progress only for the
			// current level, as in MakeLevel.
			praiseHandler.Show();
			if(curLevel.packIndex == DataContainer<Data.Root>.Data.gameData.record.currentPackIndex && curLevel.levelIndex == DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex)
			{
				answerBoard.SaveLevel();
			}
		}
		IsStateCheck = false;
		yield return null;
	}
	#endregion
	
	/// <summary>
	/// Returns IsFinish and, when the level is finished, returns the board and every letter plate
	/// to the pool; letterPlateList still holds the plates afterwards.
	/// </summary>
	private bool CheckClear()
	{
		bool result = answerBoard.IsFinish();
		if(result)
		{
			BMPool.Abandon(answerBoard.gameObject);
			for(int i = 0; i < letterPlateList.Count; i++)
			{
				BMPool.Abandon(letterPlateList[i].gameObject);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Grades inputPlate.text and returns true only for an answer word or a bonus word; during a
	/// tutorial, a word the tutorial rejects is shown as wrong without reaching the answer board or
	/// the run counters.
	/// </summary>
	private bool CheckWords()
	{
		if(TutorialPopupHandler.IsTutorial)
		{
			bool result = TutorialPopupHandler.OnActionCheck(inputPlate.text);
			if(result == false)
			{
				linerenderer.WrongLine();
				inputBoard.Wrong();
				return false;
			}
		}

		bool isRight = false;
		
		AnswerBoard.CHECK_WORD checkId = answerBoard.CheckWord(inputPlate.text);
		
		if(checkId == AnswerBoard.CHECK_WORD.MULTIPLYRIGHT)
		{
			BMSoundHelper.Play("multiple");
			linerenderer.MultiplyRight();
			inputBoard.MultiplyRight();
		}
		else if(checkId == AnswerBoard.CHECK_WORD.WORD)
		{
			continuousRight++;
			// After five or more wrong words in a row, the next right word reserves praise and
			// keeps continuousRight; otherwise every third right word in a row reserves it and
			// resets the count, e.g. right, right, right praises on the third.
			if(continuousWrong >= 5)
			{
				praiseHandler.ReserveShow();
			}
			else if(continuousRight >= 3)
			{
				praiseHandler.ReserveShow();
				continuousRight = 0;
			}
			continuousWrong = 0;
			linerenderer.RightLine();
			inputBoard.Right();
			isRight = true;
		}
		else if(checkId == AnswerBoard.CHECK_WORD.BONUS)
		{
			// Bonus words always reserve praise and leave both run counters unchanged.
			BMSoundHelper.Play("bonusfind");
			praiseHandler.ReserveShow();
			linerenderer.RightLine();
			inputBoard.Right();
			isRight = true;
		}
		else if(checkId == AnswerBoard.CHECK_WORD.EXTRAWORD)
		{
            // Every extra word raises the saved lifetime count; the first one ever, when the level
            // has a jar and the "cookijar" key is absent, opens the jar tutorial and delays the
            // feedback until that popup closes.
            ++DataContainer<Data.Root>.Data.gameData.record.totalCookieJarCount;
            DataContainer<Data.Root>.Data.gameData.SaveContext();
            if ((cookieJarHandler.HasCookieJar)
                && (DataContainer<Data.Root>.Data.gameData.record.totalCookieJarCount == 1)
                && (!PlayerPrefs.HasKey("cookijar") ))
            {
                PlayerPrefs.SetInt("cookijar", 1);
                object[] datapack = new object[3] { "cookijar", answerBoard.AnswerWordList, letterPlateList };
                // Lifts the input board to the same z that SetWord uses during tutorials.
                inputBoard.SetPositionZ(-17f);
                Scene.ShowPopup("TutorialPopup", datapack, (object data) =>
                {
                    linerenderer.ExtraLine();
                    inputBoard.Extra();
                    this.curLevel.SaveContext();
                    cookieJarHandler.AlarmCookieJar();
                }
                );
            }
            else
            {
                linerenderer.ExtraLine();
                inputBoard.Extra();
                this.curLevel.SaveContext();
                cookieJarHandler.AlarmCookieJar();
            }
		}
		else
		{
			BMSoundHelper.Play("wrong");
			// Wrong words count toward the five-in-a-row rule above and break any run of right
			// words.
			continuousWrong++;
			continuousRight = 0;
			linerenderer.WrongLine();
			inputBoard.Wrong();
		}
		return isRight;
	}
	
	private void UpdateSpecialWordCount(int _count)
	{
		BMSoundHelper.Play("flycatch");
		// Adds the count reported by the answer board; the total is only read by the clear log.
		specialCollectCount += _count;
	}
	
	private void UpdateInputWords(LetterPlate data)
	{
		// Toggles the plate in or out of selectedPlate, then rebuilds the line points and the
		// spelled word from the whole list in selection order, e.g. plates T, O, P give "TOP".
		if(selectedPlate.Contains(data))
		{
			data.ScaleDown();
			selectedPlate.Remove(data);
		}
		else 
		{
			data.ScaleUp();
			selectedPlate.Add(data);
		}
		BMSoundHelper.Play("letterselect");
		linerenderer.ResetPointsToLine();
		inputBoard.Reset();
		linePosList.Clear();
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < selectedPlate.Count; i++)
		{
			sb.Append(selectedPlate[i].Word);
			linePosList.Add(selectedPlate[i].transform.position);
		}
		
		linerenderer.SetPointsToLine(linePosList, Color.white);
		inputBoard.SetWord(sb.ToString());
		inputPlate.text = sb.ToString();
	}
	
	
	private void SelectedLetterPlateAnimation(bool _isRight)
	{
		if(selectedPlate!=null)
		{
			for(int i = 0 ; i < selectedPlate.Count ; i++)
			{
				// Accepted words bounce the plates; anything else shrinks them back to normal
				// size.
				if(_isRight)		selectedPlate[i].BounceAnimation();
				else				selectedPlate[i].ScaleDown();
			}
		}
	}
	
	private void CreateLetterPlate()
	{
		// Places one pooled plate per spelling character around the circle, with plate i at angle
		// i × 360/n, e.g. 6 letters every 60 degrees.
		char[] chars = curLevel.spellings;
		letterPlateList.Clear();
		PlateWidth = PlateHeight = (int)(chars.Length * 0.5f);
		GameObject tempObj = null;
		LetterPlate temp = null;
		float angleStep = 360.0f / chars.Length;
		for(int i = 0; i < chars.Length; i++)
		{
			int x = i % PlateWidth;
			int y = i / PlateHeight;
			tempObj = BMPool.GetItem("LetterPlate", LetterPlateBoard);
			if(tempObj != null)
			{
				temp = tempObj.GetComponent<LetterPlate>();
			}
			if(temp != null)
			{
				temp.SetInfo(chars[i].ToString());
				float rot = angleStep * i;
				temp.SetPosition(rot);
			}
			
			letterPlateList.Add(temp);
		}
		
        // With a banner shown, the plate board is scaled by the share of half the screen height
        // left after the banner, times a fixed factor, capped at 1: half-height 5 and banner 1
        // give 0.8 × 1.1181103 ≈ 0.894; a banner of 0.5 gives ≈ 1.006, capped to 1.
        if (!PriveLio.Store.UncleBill.IsRich)		
		{
			float adHeightPixel = AdManagerV3.GetBannerHeightInPixel();
			float adHeight = PriveLio.BMTool.ConvertPixelToWorldLength(cam, adHeightPixel);

			tk2dCamera tk2dCam = cam.GetComponent<tk2dCamera>();
			// When InheritConfig is set, its ScreenExtents are used instead of this camera's.
			if (tk2dCam.InheritConfig != null)
			{
				tk2dCam = tk2dCam.InheritConfig;
			}
			
			Rect worldRect = tk2dCam.ScreenExtents;
			float camHeight = worldRect.height * 0.5f;

			float boardHeight = camHeight - adHeight;

			float loadScale = boardHeight / camHeight;

			loadScale *= 1.1181103f;
			loadScale = loadScale > 1f ? 1f : loadScale;

			LetterPlateBoard.localScale = Vector3.one * loadScale;
		}
		else
		{
			LetterPlateBoard.localScale = Vector3.one;
		}
	}
	
	private void CreateAnswerBoard()
	{
		// Replaces any previous board, unhooking its event before pooling so a recycled board
		// cannot call back into this level.
		if(answerBoard != null)
		{
			answerBoard.OnUpdateSpecialCount -= UpdateSpecialWordCount;
			BMPool.Abandon(answerBoard.gameObject);
			answerBoard = null;
		}
		
		GameObject tempObj = null;
		AnswerBoard tempBoard = null;
		tempObj = BMPool.GetItem("AnswerBoard", answerBoards);
		if(tempObj != null)
		{
			tempBoard = tempObj.GetComponent<AnswerBoard>();
			tempObj.transform.localPosition = Vector3.zero;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.eulerAngles = Vector3.zero;
		}
		
		if(tempBoard != null)
		{
			tempBoard.SetInfo(curLevel);
			tempBoard.OnUpdateSpecialCount += UpdateSpecialWordCount;
		}
		
		// The scale fits the board inside bgPan using the smaller of the two size ratios times
		// 0.85, e.g. a 10×8 background and a 5×2 board give ratios 2 and 4, so 2 × 0.85 = 1.7; the
		// bounds are measured after localScale was set to one.
		Bounds bound = Scene.GetBound(tempObj);
		float scale = 0;
		float width = (bgPan.GetBounds().size.x / bound.size.x);
		float height = (bgPan.GetBounds().size.y / bound.size.y);
		scale = width > height ? height : width;
		scale *= 0.85f;
		tempObj.transform.localScale = Vector3.one * scale;
		
		answerBoard = tempBoard;
	}
	
	private void CreateExtraWords()
	{
		char[] chars = curLevel.spellings;
		// Loads vocabulary for every ordered pair of spelling letters, a letter paired with itself
		// included, so n letters make n² keys, e.g. 5 letters make 25.
		for(int i=0; i < chars.Length; i++)
		{
			for(int j=0; j < chars.Length; j++)
			{
				string extraword = string.Format("{0}{1}", chars[i], chars[j]);
				Vocabulary.Instance.LoadVocabulary(extraword);
			}
		}
		if(answerBoard!=null)
		{
			// The board then runs RemoveWrongExtraWord, and the level is saved.
			answerBoard.RemoveWrongExtraWord();
			curLevel.SaveContext();
		}
	}
}
