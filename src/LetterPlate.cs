/*
 * One letter of the play board, pooled. GameManager places the plates on a circle around the
 * plate board's centre and moves them with the tweens of a shuffle; the pointer messages the
 * engine sends to the plate under the finger are handed on to GameManager.
 */
using UnityEngine;
using Holoville.HOTween;

[RequireComponent(typeof(BoxCollider))]
public class LetterPlate : BMRecycler
{
	#region Inspector
	[SerializeField] private tk2dSprite bg;
	[SerializeField] private tk2dSprite img_word;
	#endregion
	#region Private Variable
	// GameManager.CreateLetterPlate lays the plates out on a circle of this radius.
	private const float RADIUS = 2.4f;
	private const float PLATE_SIZE = 1.6f;
	#endregion
	#region Public Property
	public string Word { get; private set; }
	#endregion
	#region Unity Callbacks
	private void Awake()
	{
		bg.scale = Vector3.one * PLATE_SIZE;
		img_word.scale = Vector3.one * PLATE_SIZE * 0.7f;
	}

	private void OnMouseDown()	{ GameManager.Instance.OnMouseDownEvent(this); }
	private void OnMouseEnter()	{ GameManager.Instance.OnMouseEnterEvent(this); }
	private void OnMouseUp()	{ GameManager.Instance.OnMouseUpEvent(this); }
	#endregion
	#region Public Function
	public void SetInfo(string _word)
	{
		Word = _word;
		ChangeTheme();
	}

	/// <summary>
	/// Degrees run clockwise from the top of the circle.
	/// </summary>
	public void SetPosition(float degrees)
	{
		transform.localPosition = CirclePosition(degrees);
	}

	public Tweener SetPositionWithAnimation()
	{
		return HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseInQuad));
	}

	public Tweener SetPositionWithAnimation(float degrees)
	{
		return HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", CirclePosition(degrees)).Ease(EaseType.EaseOutBack));
	}

	public void ScaleUp()		{ Scale(Vector3.one * 1.2f); }
	public void ScaleDown()		{ Scale(Vector3.one); }

	public void BounceAnimation()
	{
		HOTween.Complete(ScaleId);
		Sequence seq = new Sequence(new SequenceParms().Id(ScaleId));
		seq.Append(HOTween.To(transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one * 1.3f)));
		seq.Append(HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
		seq.Play();
	}

	public void FadeIn()	{ Fade(1f); }
	public void FadeOut()	{ Fade(0f); }

	public void ChangeTheme()
	{
		// Sprite names are built from the theme like InputWord's, e.g. "Cookie_plate" and "Cookie_a".
		Theme.KIND kind = (Theme.KIND)Singleton<ThemeHandler>.Instance.GetThemeIndex();
		bg.spriteName = string.Format("{0}_plate", kind);
		img_word.spriteName = string.Format("{0}_{1}", kind, Word.ToLower());
	}

	public override void Reset()
	{
		HOTween.Kill(ScaleId);
		HOTween.Kill(FadeId);
		transform.localScale = Vector3.one;
		bg.color = Color.white;
		img_word.color = Color.white;
		base.Reset();
	}
	#endregion
	#region Private Function
	private string ScaleId { get { return string.Format("{0}platescale", GetInstanceID()); } }
	private string FadeId { get { return string.Format("{0}platefade", GetInstanceID()); } }

	private Vector3 CirclePosition(float degrees)
	{
		float rad = degrees * Mathf.Deg2Rad;
		return new Vector3(RADIUS * Mathf.Sin(rad), RADIUS * Mathf.Cos(rad), 0);
	}

	private void Scale(Vector3 scale)
	{
		HOTween.Complete(ScaleId);
		HOTween.To(transform, 0.1f, new TweenParms().Prop("localScale", scale).Id(ScaleId));
	}

	private void Fade(float alpha)
	{
		HOTween.Complete(FadeId);
		Color clr = Color.white;
		clr.a = alpha;
		HOTween.To(bg, 0.5f, new TweenParms().Prop("color", clr).Id(FadeId));
		HOTween.To(img_word, 0.5f, new TweenParms().Prop("color", clr).Id(FadeId));
	}
	#endregion
}
