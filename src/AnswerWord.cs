/*
 * One cell of the crossword board, pooled. A cell with no letter is an empty slot and shows
 * nothing; a letter cell shows its background, and its letter once revealed, or faintly as a hint.
 * A cell may carry the butterfly of a special level, and a bonus cell is linked with an answer
 * cell holding the same letter (both are star cookies): when one of them is revealed, the other
 * shows its letter as a hint. Reveal animations are counted through the static OnAnimation, so
 * the board reports ANIMATION until they end.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class AnswerWord : BMRecycler
{
	#region Inspector
	[SerializeField] private tk2dSprite bg;
	[SerializeField] private tk2dSprite img_word;
	[SerializeField] private tk2dSprite butterfly;
	#endregion
	#region Static
	/// <summary>
	/// Set by the live AnswerBoard: +1 when a reveal animation starts and -1 when it ends.
	/// </summary>
	public static Action<int> OnAnimation;
	/// <summary>
	/// Set by the live AnswerBoard: restarts its hint pulse timer when a hint is shown.
	/// </summary>
	public static Action UpdateHintAnimationTime;
	#endregion
	#region Private Variable
	// AnswerBoard spaces the cells 3.315 apart.
	private const float CELL_SIZE = 3.2f;
	private const float HINT_ALPHA = 0.5f;
	private Transform myTransform;
	private bool isClearBg;
	#endregion
	#region Public Property
	public string Word { get; private set; }
	public bool IsShow { get; private set; }
	public bool IsShowHint { get; private set; }
	public bool IsSpecialWord { get; private set; }
	public bool PlayingAnimation { get; private set; }
	public AnswerWord LinkWord { get; private set; }
	public Transform MyTransform { get { return myTransform; } }
	#endregion
	#region Unity Callbacks
	private void Awake()
	{
		myTransform = transform;
		bg.scale = Vector3.one * CELL_SIZE;
		img_word.scale = Vector3.one * 2.0f;
		butterfly.scale = Vector3.one * 1.5f;
		butterfly.spriteName = "butterfly";
		Clear();
	}
	#endregion
	#region Public Function
	public void SetInfo(string _word)
	{
		Word = _word;
		bg.gameObject.SetActive(!string.IsNullOrEmpty(_word));
		ChangeTheme();
	}

	public void ShowWord(bool animation)
	{
		Reveal(animation);
		if(animation)	HOTween.To(img_word.transform, 0.3f, Pop(0));
	}

	/// <summary>
	/// Letters of a found word pop up one after another, 0.1 s apart by their position in the word.
	/// </summary>
	public void ShowWordWithAnimation(int position, bool lastWord, bool isBonus)
	{
		HOTween.Complete(LetterId);
		PlayingAnimation = true;
		if(OnAnimation != null)	OnAnimation(1);
		// CheckWords sounds the bonus word itself; an answer word sounds with its first letter.
		if(position == 0 && !isBonus)	BMSoundHelper.Play(lastWord ? "lastword" : "rightword");
		Reveal(true);
		HOTween.To(img_word.transform, 0.3f, Pop(position * 0.1f).OnComplete(() =>
		{
			PlayingAnimation = false;
			if(OnAnimation != null)	OnAnimation(-1);
		}));
	}

	public void LoadLevelShowWord()
	{
		ShowWord(false);
	}

	public void ShowHint(bool animation)
	{
		IsShowHint = true;
		ShowLetter(HINT_ALPHA);
		if(animation)	HOTween.To(img_word.transform, 0.3f, Pop(0));
		if(UpdateHintAnimationTime != null)	UpdateHintAnimationTime();
	}

	public void HintAnimation()
	{
		HOTween.Complete(LetterId);
		Sequence seq = new Sequence(new SequenceParms().Id(LetterId));
		seq.Append(HOTween.To(img_word.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.3f)));
		seq.Append(HOTween.To(img_word.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one)));
		seq.Play();
	}

	/// <summary>
	/// side is true on the bonus word's cell and false on the answer cell it pairs with.
	/// </summary>
	public void SetLinkWord(AnswerWord cell, bool side)
	{
		LinkWord = cell;
		ChangeTheme();
	}

	public void SetSpecial(bool special)
	{
		IsSpecialWord = special;
		butterfly.gameObject.SetActive(special);
		butterfly.transform.localPosition = new Vector3(0, 0, -0.5f);
		// On a hinted cell the butterfly sits up and right, as AnswerBoard aims its flights.
		if(special && IsShowHint)	butterfly.transform.position += new Vector3(0.35f, 0.3f, 0);
	}

	public void ButterFlyMoveAnimation(Vector3 target, Action onArrived)
	{
		HOTween.Complete(FlyId);
		IsSpecialWord = false;
		target.z = butterfly.transform.position.z;
		HOTween.To(butterfly.transform, 0.5f, new TweenParms().Prop("position", target).Ease(EaseType.EaseOutQuad).Id(FlyId).OnComplete(() =>
		{
			SetSpecial(false);
			if(onArrived != null)	onArrived();
		}));
	}

	public void SetClearBg(bool clear)
	{
		isClearBg = clear;
		ChangeTheme();
	}

	public void FadeIn(float duration)		{ Fade(1f, duration); }
	public void FadeOut(float duration)		{ Fade(0f, duration); }

	public void SetPositionZ(float z)
	{
		Vector3 pos = myTransform.localPosition;
		myTransform.localPosition = new Vector3(pos.x, pos.y, z);
	}

	public void ChangeTheme()
	{
		// Sprite names are built from the theme like InputWord's, e.g. "Cookie_cell" and "Cookie_a".
		Theme.KIND kind = (Theme.KIND)Singleton<ThemeHandler>.Instance.GetThemeIndex();
		bg.spriteName = string.Format("{0}_{1}", kind, isClearBg ? "cell_clear" : (LinkWord != null ? "cell_star" : "cell"));
		if(!string.IsNullOrEmpty(Word))	img_word.spriteName = string.Format("{0}_{1}", kind, Word.ToLower());
	}

	public override void Release()
	{
		Clear();
		base.Release();
	}

	public override void Reset()
	{
		Clear();
		base.Reset();
	}
	#endregion
	#region Private Function
	private string LetterId { get { return string.Format("{0}cellletter", GetInstanceID()); } }
	private string FadeId { get { return string.Format("{0}cellfade", GetInstanceID()); } }
	private string FlyId { get { return string.Format("{0}cellfly", GetInstanceID()); } }

	private void Reveal(bool animation)
	{
		IsShow = true;
		IsShowHint = false;
		ShowLetter(1f);
		if(LinkWord != null && !LinkWord.IsShow && !LinkWord.IsShowHint)
		{
			LinkWord.ShowHint(animation);
		}
	}

	private void ShowLetter(float alpha)
	{
		img_word.gameObject.SetActive(true);
		img_word.color = new Color(1f, 1f, 1f, alpha);
	}

	/// <summary>
	/// The letter grows from nothing; its tween is built by the caller from these parms.
	/// </summary>
	private TweenParms Pop(float delay)
	{
		HOTween.Complete(LetterId);
		img_word.transform.localScale = Vector3.zero;
		return new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(delay).Id(LetterId);
	}

	private void Fade(float alpha, float duration)
	{
		HOTween.Complete(FadeId);
		HOTween.To(bg, duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, alpha)).Id(FadeId));
		HOTween.To(butterfly, duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, alpha)).Id(FadeId));
		HOTween.To(img_word, duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, IsShow ? alpha : alpha * HINT_ALPHA)).Id(FadeId));
	}

	/// <summary>
	/// Stops every tween of the cell without its callbacks and returns it to an empty slot.
	/// </summary>
	private void Clear()
	{
		HOTween.Kill(LetterId);
		HOTween.Kill(FadeId);
		HOTween.Kill(FlyId);
		Word = null;
		LinkWord = null;
		IsShow = IsShowHint = IsSpecialWord = PlayingAnimation = isClearBg = false;
		bg.color = img_word.color = butterfly.color = Color.white;
		img_word.transform.localScale = Vector3.one;
		img_word.gameObject.SetActive(false);
		butterfly.gameObject.SetActive(false);
	}
	#endregion
}
