/*
 * Runs scripted tutorials inside a popup. CheckTutorial maps a level to a "pack/level" key, plays
 * each tutorial once by marking the key in PlayerPrefs, and records its name. OnEnterPopup looks
 * up a method name in tutorialDic and calls it through SendMessage to fill tutorialStep. It then
 * starts CoProcessTutorial, which shows each step with MakeUI and polls until the step's isDone is
 * set by OnClickOK or OnActionCheck. The static curStep, isTutorial and LockInput let game code
 * query and advance the current step. OnLeavePopup kills the finger tween, returns pooled lines
 * and puts the highlighted words back to depth -1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class TutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;
	[SerializeField]
	private TMPro.TextMeshPro desc;
	[SerializeField]
	private TMPro.TextMeshPro jackDesc;
	[SerializeField]
	private TMPro.TextMeshPro buttonText;
	[SerializeField]
	private Transform root;
	[SerializeField]
	private Transform jackRoot;
	[SerializeField]
	private tk2dUIMask rectMask;
	[SerializeField]
	private GameObject circleMask;
	[SerializeField]
	private GameObject btnOk;
	[SerializeField]
	private GameObject cookiejar;
	[SerializeField]
	private Transform finger;
	[SerializeField]
	private Camera playCam;
	[SerializeField]
	private GameObject background;
	[SerializeField]
	private Transform lineParent;
	[SerializeField]
	private tk2dSprite btnOKBg;

	private Data.Level curLevel;

	/// <summary>
	/// Filled by a Tutorial_N method and walked in order by CoProcessTutorial.
	/// </summary>
	private List<TutorialStep> tutorialStep = new List<TutorialStep>();
	/// <summary>
	/// Pooled line objects, returned to BMPool after each step, before each new step and on leave.
	/// </summary>
	private List<GameObject> lineList = new List<GameObject>();
	/// <summary>
	/// Answer words pulled forward for the rectangle mask; their depth goes back to -1 before the
	/// next step and on leave.
	/// </summary>
	private List<AnswerWord> moveWordList = new List<AnswerWord>();

	private static bool isTutorial = false;
	public static bool IsTutorial { get { return isTutorial; } }
	private static string tutorialName = string.Empty;
	public static string TutorialName { get { return tutorialName; } }
	/// <summary>
	/// False while a step waits for input and after the last step; true while a step is torn down
	/// and during its delay.
	/// </summary>
	public static bool LockInput { get; private set; }

	/// <summary>
	/// Values are method names invoked through SendMessage.
	/// </summary>
	private static Dictionary<string, string> tutorialDic = new Dictionary<string, string>
	{
		{"0/0", "Tutorial_1" },
		{"cookijar", "Tutorial_2" },
		{"2/0", "Tutorial_3" },
		{"3/0", "Tutorial_4" }
	};

	public void DoDataExchange ()
	{

	}

	/// <summary>
	/// param is an object array of three. Slot 0 holds a Data.Level, or a key string when it is not
	/// a level. Slot 1 holds the answer words and slot 2 the letter plates. Pack 2, level 0 gives
	/// "2/0" and Tutorial_3. A key missing from the dictionary makes the indexer throw
	/// KeyNotFoundException. An empty string key starts nothing.
	/// </summary>
	public void OnEnterPopup (object param)
	{
		object[] datas = param as object[];
		curLevel = datas[0] as Data.Level;

		isTutorial = true;

		if(curLevel != null)
		{
			string key = string.Format("{0}/{1}", curLevel.packIndex, curLevel.levelIndex);
			object[] tParam = new object[2];

			tParam[0] = datas[1] as List<AnswerWord>;
			tParam[1] = datas[2] as List<LetterPlate>;

			// SendMessage runs synchronously, so tutorialStep is filled before the coroutine reads
			// it.
			SendMessage(tutorialDic[key], tParam);

			StartCoroutine(CoProcessTutorial());
		}
		else
		{
			string key = datas[0] as string;
			if(!string.IsNullOrEmpty(key))
			{
				object[] tParam = new object[2];

				tParam[0] = datas[1] as List<AnswerWord>;
				tParam[1] = datas[2] as List<LetterPlate>;

				SendMessage(tutorialDic[key], tParam);

				StartCoroutine(CoProcessTutorial());
			}
		}
	}

	public void OnLeavePopup ()
	{
		curStep = null;
		tutorialStep.Clear();

		string tweenID = string.Format("{0}finger", finger.GetInstanceID());
		HOTween.Kill(tweenID);
		isTutorial = false;
		for(int i = 0; i < lineList.Count;i ++)
		{
			BMPool.Abandon(lineList[i]);
		}
		lineList.Clear();

		for(int i = 0;i < moveWordList.Count;i ++)
		{
			moveWordList[i].SetPositionZ(-1);
		}
		moveWordList.Clear();
	}

	/// <summary>
	/// On the first check of level 0/0, the key matches, no preference exists yet, so it is stored
	/// and Tutorial_1 is chosen. Later checks find the preference and turn isTutorial off.
	/// tutorialName keeps its previous value when no tutorial applies.
	/// </summary>
	public static void CheckTutorial(Data.Level level)
	{
		string key = string.Format("{0}/{1}", level.packIndex, level.levelIndex);
		isTutorial = tutorialDic.ContainsKey(key);

		if (isTutorial)
		{
			if(PlayerPrefs.HasKey(key))
			{
				isTutorial = false;
			}
			else
			{
				PlayerPrefs.SetInt(key, 1);
			}
		}

		if(isTutorial)
		{
			tutorialName = tutorialDic[key];
		}
	}

	/// <summary>
	/// Marks the step done when it is an action step and the uppercased word equals its word. The
	/// result stays true for later calls on the same step.
	/// </summary>
	public static bool OnActionCheck(string word)
	{
		if(curStep.isAction && curStep.word.Equals(word.ToUpper()))
		{
			curStep.isDone = true;
		}

		return curStep.isDone;
	}

	/// <summary>
	/// Outside a tutorial input is allowed; inside one the current step's canInput decides.
	/// </summary>
	public static bool IsInputTutorial()
	{
		if(!isTutorial) return true;

		return curStep.canInput;
	}

	/// <summary>
	/// Advances only steps that show the OK button.
	/// </summary>
	private void OnClickOK()
	{
		if(curStep.isButton)
		{
			BMSoundHelper.Play("btn_click");
			curStep.isDone = true;
		}
	}

	private static TutorialStep curStep = null;

	/// <summary>
	/// Polls isDone every 0.1 s. After a step ends, its finger, button fade, lines and panels are
	/// cleared. The coroutine then waits the step's delay, which defaults to 1 s, before the next
	/// step. When all steps are done it closes the popup.
	/// </summary>
	private IEnumerator CoProcessTutorial()
	{
		LockInput = true;

		for(int i = 0; i < tutorialStep.Count;i ++)
		{
			curStep = tutorialStep[i];
			MakeUI(curStep);
			LockInput = false;

			while(!curStep.isDone)
			{
				yield return new WaitForSeconds(0.1f);
			}
			LockInput = true;

			string tweenID = string.Format("{0}finger", finger.GetInstanceID());
			HOTween.Kill(tweenID);
			finger.gameObject.SetActive(false);

			HOTween.Complete("tutorialbutton");

			for(int j = 0; j < lineList.Count;j ++)
			{
				BMPool.Abandon(lineList[j]);
			}
			lineList.Clear();

			root.gameObject.SetActive(false);
			jackRoot.gameObject.SetActive(false);
			background.FadeOut(0);

			yield return new WaitForSeconds(curStep.delay);
		}

		LockInput = false;
		Scene.ClosePopup("TutorialPopup");
	}

	/// <summary>
	/// Sets the text on the normal or Jack panel. The normal root slides in from x = -12 and the
	/// Jack root from x = 12, each reaching rootPosition in 0.7 s. The OK button starts transparent
	/// and fades to white after a 0.7 s delay, once the panel has arrived.
	/// </summary>
	private void MakeUI(TutorialStep step)
	{
		for(int i = 0;i < moveWordList.Count;i ++)
		{
			moveWordList[i].SetPositionZ(-1);
		}
		moveWordList.Clear();

		if(!step.isJackScript)
		{
			desc.text = step.desc;
			desc.fontSize = step.fontSize;
			desc.ForceMeshUpdate();
		}
		else
		{
			jackDesc.text = step.desc;
			jackDesc.fontSize = step.fontSize;
			jackDesc.ForceMeshUpdate();
		}


		btnOk.SetActive(step.isButton);
		btnOk.transform.localPosition = step.btnOKPosition;

		Color tColor = Color.white;
		tColor.a = 0;
		btnOKBg.color = tColor;
		buttonText.color = tColor;

		rectMask.gameObject.SetActive(false);
		circleMask.SetActive(step.isCircleMask);
		cookiejar.SetActive(step.isOnCookiejar);

		if(!step.isJackScript)
		{
			root.gameObject.SetActive(true);
			root.localPosition = new Vector3(-12, step.rootPosition.y, step.rootPosition.z);
		}
		else
		{
			root.gameObject.SetActive(true);
			jackRoot.gameObject.SetActive(true);
			jackRoot.localPosition = new Vector3(12, step.rootPosition.y, step.rootPosition.z);
		}

		for(int i = 0;i < lineList.Count;i ++)
		{
			BMPool.Abandon(lineList[i]);
		}
		lineList.Clear();

		// Finishes any running slide so the new tween starts from the position just set.
		HOTween.Complete("tutorialroot");

		if(!step.isJackScript)
		{
			HOTween.To(root, 0.7f, new TweenParms().Prop("localPosition", step.rootPosition).Id("tutorialroot"));
		}
		else
		{
			HOTween.To(jackRoot, 0.7f, new TweenParms().Prop("localPosition", step.rootPosition).Id("tutorialroot").OnStart(delegate
			{
				BMSoundHelper.Play("bowwow");
			}));
		}

		HOTween.Complete("tutorialbutton");

		if(step.isButton)
		{
			HOTween.To(btnOKBg, 0.7f, new TweenParms().Prop("color", Color.white).Delay(0.7f).Id("tutorialbutton"));
			HOTween.To(buttonText, 0.7f, new TweenParms().Prop("color", Color.white).Delay(0.7f).Id("tutorialbutton"));
		}

		background.FadeIn(0.7f, 0.7f);

		// The answer words at boardIndexs are pulled to depth -15 for Tutorial_1 and -30
		// otherwise, and kept for later restore. The mask spans the union of their render bounds.
		// The first word seeds the bounds; each later word is encapsulated.
		if(step.isRectMask)
		{
			Bounds bound = new Bounds();
			bool isInit = true;

			for(int i = 0;i < step.boardIndexs.Length;i ++)
			{
				// tutorialName comes from CheckTutorial, not from the key OnEnterPopup used.
				if(tutorialName.Equals("Tutorial_1"))
				{
					step.answerList[step.boardIndexs[i]].SetPositionZ(-15);
				}
				else
				{
					step.answerList[step.boardIndexs[i]].SetPositionZ(-30);
				}

				moveWordList.Add(step.answerList[step.boardIndexs[i]]);
				if(isInit)
				{
					bound = GetRenderBound(step.answerList[step.boardIndexs[i]].gameObject);
					isInit = false;
				}
				else
				{
					bound.Encapsulate(GetRenderBound(step.answerList[step.boardIndexs[i]].gameObject));
				}
			}

			// The mask covers the highlighted words with a 0.1 margin.
			bound.Expand(new Vector3(0.1f, 0.1f, 0.1f));

			rectMask.transform.localPosition = new Vector3(bound.center.x, bound.center.y, rectMask.transform.localPosition.z);
			rectMask.size = new Vector2(bound.size.x, bound.size.y);
			rectMask.Build();
		}

		// Each letter's position is projected from playCam to the screen and back into this
		// popup's camera. The finger starts on the first letter and takes 1 s per letter in an
		// endlessly looping sequence. The first leg targets the finger's start point, so it acts
		// as a 1 s pause. Tutorial_1's order {0, 2, 1} gives a 3 s loop.
		if(step.isHandAnimation && step.spellingOrder != null)
		{
			finger.gameObject.SetActive(true);

			string tweenID = string.Format("{0}finger", finger.GetInstanceID());
			HOTween.Kill(tweenID);

			Sequence seq = new Sequence(new SequenceParms().Id(tweenID).Loops(-1));

			TweenParms parms = null;

			for (int i = 0; i < step.spellingOrder.Length; i++) 
			{
				Vector3 position = playCam.WorldToScreenPoint(step.letterList[step.spellingOrder[i]].transform.position);
				position = cam.ScreenToWorldPoint(position);
				Vector3 endPosition = new Vector3(position.x, position.y, -30.0f);
				
				if(i == 0)
				{
					finger.position = endPosition;
				}
				
				parms = new TweenParms().Prop("position", endPosition);
				seq.Append(HOTween.To(finger, 1, parms));
			}
			
			seq.Play();

			// One line joins each pair of consecutive letters, so n letters give n − 1 lines. Each
			// line sits at the first letter of its pair, with y shifted into lineParent's space
			// and rotated toward the next letter.
			for(int i = 0;i < step.spellingOrder.Length - 1;i ++)
			{
				Vector3 position1 = playCam.WorldToScreenPoint(step.letterList[step.spellingOrder[i]].transform.position);
				position1 = cam.ScreenToWorldPoint(position1);
				Vector3 position2 = playCam.WorldToScreenPoint(step.letterList[step.spellingOrder[i+1]].transform.position);
				position2 = cam.ScreenToWorldPoint(position2);

				Vector3 p1 = new Vector3(position1.x, position1.y - lineParent.localPosition.y, -5);
				Vector3 p2 = new Vector3(position2.x, position2.y - lineParent.localPosition.y, -5);

				GameObject tempLine = BMPool.GetItem("TutorialLine", lineParent);

				if(tempLine != null)
				{
					tempLine.transform.localPosition = new Vector3(p1.x, p1.y, 16);
					tempLine.transform.localEulerAngles = new Vector3(0, 0, GetAngle(p2, p1));
					tempLine.transform.localScale = Vector3.one;

					// In Tutorial_4 the second line is drawn at 0.7 of its height.
					if(tutorialName.Equals("Tutorial_4") && i == 1)
					{
						tempLine.transform.localScale = new Vector3(1, 0.7f, 1);
					}

					lineList.Add(tempLine);
				}
			}

			// When a banner can show, its pixel height is converted to a world length b, and h is
			// half the screen extents' height. The scale is min(1, (h − b) / h × 1.1181103). With
			// h = 10, b = 1 gives about 1.006, clamped to 1, and b = 2 gives about 0.894.
			if(!Store.UncleBill.IsRich)
			{
				float banH = AdManagerV3.GetBannerHeightInPixel();
				float banW = BMTool.ConvertPixelToWorldLength(cam, banH);

				tk2dCamera tCam = cam.GetComponent<tk2dCamera>();
				tCam = tCam.InheritConfig != null ? tCam.InheritConfig : tCam;

				var r = tCam.ScreenExtents;
				float h = r.height * 0.5f;
			
			
				float h1 = h - banW;
				float ratio = h1 / h;

				ratio *= 1.1181103f;
				
				ratio = ratio > 1 ? 1 : ratio;
				
				lineParent.localScale = Vector3.one * ratio;
				finger.localScale = Vector3.one * ratio;
			}
			else
			{
				lineParent.localScale = Vector3.one;
				finger.localScale = Vector3.one;
			}
		}
		else
		{
			finger.gameObject.SetActive(false);
		}

		buttonText.text = step.buttonText;
		buttonText.ForceMeshUpdate();
	}

	/// <summary>
	/// Returns the z rotation in degrees that turns the +y axis from p1 toward p2. With p2 directly
	/// right of p1, Atan2(1, 0) is 90°, so -90 is returned, which turns +y onto +x.
	/// </summary>
	private float GetAngle(Vector3 p1, Vector3 p2)
	{
		float dx = p2.x - p1.x;
		float dy = p2.y - p1.y;
		float a = Mathf.Atan2(dx, dy);
		float degree = a * 180.0f / 3.14159265359f; // radian to degree
		
		return -degree;
	}

	/// <summary>
	/// Starts as a zero-size box at the object's position, so that point is always inside.
	/// Renderers on objects with a ParticleSystem are skipped.
	/// </summary>
	private Bounds GetRenderBound(GameObject go)
	{
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		Renderer[] renders = go.GetComponentsInChildren<Renderer>();
		foreach (Renderer render in renders) 
		{
			if(render.gameObject.GetComponent<ParticleSystem>() != null)
			{
				continue;
			}
			bounds.Encapsulate(render.bounds);
		}
		return bounds;
	}

	/// <summary>
	/// boardIndexs index the answer words to highlight, and spellingOrder indexes the letter plates
	/// the finger traces.
	/// </summary>
	private void Tutorial_1(object param)
	{
		object[] datas = param as object[];

		tutorialStep.Clear();

		TutorialStep tStep = new TutorialStep();
		tStep.desc = "<color=#4EA300>Swipe 'WHO'</color> to decorate\ncookies with icing!";
		tStep.fontSize = 6.5f;
		tStep.word = "WHO";
		tStep.isAction = true;
		tStep.isRectMask = true;
		tStep.isCircleMask = true;
		tStep.isHandAnimation = true;
		tStep.canInput = true;
		tStep.boardIndexs = new int[] {3, 4, 5};
		tStep.spellingOrder = new int[] {0, 2, 1};
		tStep.answerList = datas[0] as List<AnswerWord>;
		tStep.letterList = datas[1] as List<LetterPlate>;
		tutorialStep.Add(tStep);

		tStep = new TutorialStep();
		tStep.desc = "Great! <color=#4EA300>Swipe 'HOW'</color>\nto complete lettering!";
		tStep.fontSize = 6.5f;
		tStep.word = "HOW";
		tStep.isAction = true;
		tStep.isRectMask = true;
		tStep.isCircleMask = true;
		tStep.isHandAnimation = true;
		tStep.canInput = true;
		tStep.boardIndexs = new int[] {2, 5, 8};
		tStep.spellingOrder = new int[] {2, 1, 0};
		tStep.answerList = datas[0] as List<AnswerWord>;
		tStep.letterList = datas[1] as List<LetterPlate>;
		tStep.delay = 0.0f;
		tutorialStep.Add(tStep);
	}

	/// <summary>
	/// Two button-only steps, the second shown on Jack's panel with the cookie jar; param is not
	/// read.
	/// </summary>
	private void Tutorial_2(object param)
	{
		tutorialStep.Clear();
		
		TutorialStep tStep = new TutorialStep();
		tStep.desc = "Amazing!\nYou found <color=#4EA300>an extra word!</color>\nJack knows everything about it!";
		tStep.fontSize = 5;
		tStep.rootPosition = new Vector3(0, 6, -5);
		tStep.buttonText = "Extra word?";
		tStep.btnOKPosition = new Vector3(0, -10, -1);
		tStep.isButton = true;
		tStep.delay = 0.0f;
		tutorialStep.Add(tStep);

		tStep = new TutorialStep();
		tStep.desc = "I'll let you know all about it!\n<color=#4EA300>It's valid but isn't in each level.</color>\nFill my cookie jar for <color=#4EA300>extra coins!</color>";
		tStep.isJackScript = true;
		tStep.rootPosition = new Vector3(0, 2.16f, -5);
		tStep.btnOKPosition = new Vector3(0, -10, -1);
		tStep.isOnCookiejar = true;
		tStep.fontSize = 5;
		tStep.isButton = true;
		tStep.delay = 0.0f;
		tutorialStep.Add(tStep);
	}

	/// <summary>
	/// A single button step with a rectangle mask; with no letter list or hand animation, no finger
	/// is shown.
	/// </summary>
	private void Tutorial_3(object param)
	{
		object[] datas = param as object[];

		tutorialStep.Clear();
		
		TutorialStep tStep = new TutorialStep();
		tStep.desc = "<color=#4EA300>Catch butterfly </color>before it flies away.\nThe more butterflies you catch,\n<color=#4EA300>the more coins you get!</color>";
		tStep.isButton = true;
		tStep.isRectMask = true;
		tStep.boardIndexs = new int[] {3, 10, 17};
		tStep.answerList = datas[0] as List<AnswerWord>;
		tStep.rootPosition = new Vector3(0, -0.67f, -5);
		tStep.delay = 0.0f;
		tutorialStep.Add(tStep);
	}

	/// <summary>
	/// The first step waits 3 s after the word is swiped before the closing button step appears.
	/// </summary>
	private void Tutorial_4(object param)
	{
		object[] datas = param as object[];

		tutorialStep.Clear();
		
		TutorialStep tStep = new TutorialStep();
		tStep.desc = "Guess what?\n<color=#4EA300>Star cookies make a pair.</color>\n<color=#4EA300>Swipe 'SHE'</color> to check out.";
		tStep.word = "SHE";
		tStep.isAction = true;
		tStep.isRectMask = true;
		tStep.isCircleMask = true;
		tStep.isHandAnimation = true;
		tStep.canInput = true;
		tStep.boardIndexs = new int[] {16, 24, 32};
		tStep.spellingOrder = new int[] {4, 1, 0};
		tStep.answerList = datas[0] as List<AnswerWord>;
		tStep.letterList = datas[1] as List<LetterPlate>;
		tStep.rootPosition = new Vector3(0, 6.5f, -5);
		tStep.delay = 3.0f;
		tutorialStep.Add(tStep);

		tStep = new TutorialStep();
		tStep.desc = "Great!\n<color=#4EA300>Use Star cookies</color> as your own <color=#4EA300>hints</color>!";
		tStep.isButton = true;
		tStep.delay = 0.0f;
		tutorialStep.Add(tStep);
	}

	/// <summary>
	/// Default values apply to any field a Tutorial_N method leaves unset, such as an OK button
	/// label, a 1 s delay and a 4.5 font size.
	/// </summary>
	private class TutorialStep
	{
		public string buttonText = "OK";

		public Vector3 rootPosition = new Vector3(0, 0.8f, -5);
		public Vector3 btnOKPosition = new Vector3(0, -2.56f ,-1);
		public float delay = 1.0f;


		public bool isDone;
		public bool isRectMask;
		public bool isCircleMask;
		public bool isButton;
		public bool isAction;
		public bool isHandAnimation;
		public bool canInput;

		public bool isJackScript;
		public bool isOnCookiejar;

		public int[] boardIndexs;

		public int[] spellingOrder;

		public string desc;
		public string word;

		public float fontSize = 4.5f;

		public List<AnswerWord> answerList;
		public List<LetterPlate> letterList;

		~TutorialStep()
		{
			boardIndexs = null;
			spellingOrder = null;
			answerList = null;
			letterList = null;
		}
	}
}
