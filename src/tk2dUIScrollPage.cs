/*
 * The game's pager: its child objects are the pages, laid side by side one page width apart, and
 * the pager slides to show one of them. It reports to the IScrollPage of the popup it sits in:
 * OnUpdatePage when a page change starts, OnChangedPage when the page is in place.
 */
using UnityEngine;
using Holoville.HOTween;

public class tk2dUIScrollPage : MonoBehaviour
{
	[SerializeField] private float pageWidth = 11.25f;

	private int pageIndex = 0;

	public void ChangePage(int index, bool animate, float time)
	{
		string tweenID = string.Format("{0}scrollpage", GetInstanceID());
		HOTween.Kill(tweenID);
		pageIndex = index;

		IScrollPage listener = null;
		for (Transform t = transform.parent; t != null && listener == null; t = t.parent)
		{
			listener = t.GetComponent<IScrollPage>();
		}

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = new Vector3(pageWidth * i, 0f, 0f);
		}

		GameObject page = transform.GetChild(index).gameObject;
		Vector3 target = new Vector3(-pageWidth * index, transform.localPosition.y, transform.localPosition.z);
		listener.OnUpdatePage(this, page, index);
		if (animate)
		{
			HOTween.To(transform, time, new TweenParms().Prop("localPosition", target).Ease(EaseType.EaseOutQuad).Id(tweenID)
				.OnComplete(() => listener.OnChangedPage(this, page, index)));
		}
		else
		{
			transform.localPosition = target;
			listener.OnChangedPage(this, page, index);
		}
	}

	public void GoToNextPage()
	{
		if (pageIndex + 1 < transform.childCount)
		{
			ChangePage(pageIndex + 1, true, 0.5f);
		}
	}

	public void GoToPrevPage()
	{
		if (pageIndex > 0)
		{
			ChangePage(pageIndex - 1, true, 0.5f);
		}
	}
}
