/*
 * The praise word over the board. CheckWords reserves one (three right words in a row, a right
 * word after five wrong, a bonus word) and CoCheckClear shows it once the word's animation has
 * ended; a shown praise grows in, stays a second and fades away.
 */
using UnityEngine;
using Holoville.HOTween;

public class PraisePhraseHandler : MonoBehaviour
{
	#region Inspector
	[SerializeField] private TMPro.TextMeshPro phrase;
	#endregion
	#region Private Variable
	private static readonly string[] phrases = { "Great!", "Awesome!", "Excellent!", "Well made!", "Wonderful!" };
	private bool isReserved = false;
	#endregion
	#region Public Function
	public void Init()
	{
		HOTween.Complete(TweenId);
		isReserved = false;
		phrase.gameObject.SetActive(false);
	}

	public void ReserveShow()
	{
		isReserved = true;
	}

	/// <summary>
	/// Shows a praise only when one is reserved, and clears the reservation.
	/// </summary>
	public void Show()
	{
		if(!isReserved)	return;
		isReserved = false;
		HOTween.Complete(TweenId);
		phrase.text = phrases[Random.Range(0, phrases.Length)];
		phrase.color = Color.white;
		phrase.transform.localScale = Vector3.one * 0.5f;
		phrase.gameObject.SetActive(true);
		Color clr = Color.white;
		clr.a = 0;
		Sequence seq = new Sequence(new SequenceParms().Id(TweenId).OnComplete(() => phrase.gameObject.SetActive(false)));
		seq.Append(HOTween.To(phrase.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
		seq.AppendInterval(1.0f);
		seq.Append(HOTween.To(phrase, 0.3f, new TweenParms().Prop("color", clr)));
		seq.Play();
	}
	#endregion
	#region Private Function
	private string TweenId { get { return string.Format("{0}praise", GetInstanceID()); } }
	#endregion
}
