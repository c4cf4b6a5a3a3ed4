/*
 * Shows the word being spelled as a row of pooled letter sprites on a sliced background that is
 * sized and centred to the letters. GameManager calls SetWord on every selection change and one of
 * Right, MultiplyRight, Wrong or Extra on release. Each result tints the background, fades it and
 * the letters out, and returns the letters to the pool. Every sequence shares the id "inputboard",
 * so Reset or a new result first completes the one still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class InputBoard : MonoBehaviour
{
	
	[SerializeField] private tk2dSlicedSprite bg;
	[SerializeField] private Transform wordParent;
	
	private Transform myTransform;

	private List<InputWord> wordList = new List<InputWord>();

	private void Awake()
	{
		myTransform = transform;
	}
	
	/// <summary>
	/// The default of -3 matches the non-tutorial z that SetWord uses.
	/// </summary>
	public void SetPositionZ (float z = -3.0f)
	{
		myTransform.localPosition = new Vector3(0, -0.08f, z);
	}
	
	public void SetWord(string _name)
	{
		// The board sits at z -17 during tutorials and at -3 otherwise.
		if(TutorialPopupHandler.IsTutorial)
		{
			myTransform.localPosition = new Vector3(0, -0.08f, -17.0f);
		}
		else
		{
			myTransform.localPosition = new Vector3(0, -0.08f, -3.0f);	
		}
		Reset();
		
		if(_name.Length > 5)
		{
			float wordScale = (1.0f - (_name.Length - 5) * 0.1f);
			wordScale = Mathf.Max(0.5f, wordScale);
			wordParent.localScale = Vector3.one * wordScale;
			bg.scale = Vector3.one * wordScale;
		}
		else
		{
			wordParent.localScale = Vector3.one;
			bg.scale = Vector3.one * 0.8f;
		}
		wordParent.localScale = Vector3.one;
		bg.scale = Vector3.one * 0.8f;
		
		GameObject tempObj = null;
		InputWord tempWord = null;
		float xPosition = 0;
		const float offset = 0.1f;
		for(int i = 0; i < _name.Length; i++)
		{
			
			tempObj = BMPool.GetItem("InputWord", wordParent);
			if(tempObj != null)
			{
				tempWord = tempObj.GetComponent<InputWord>();
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.eulerAngles = Vector3.zero;
			}
			
			if(tempWord != null)
			{
				tempWord.SetWord(_name[i].ToString());
				wordList.Add(tempWord);
			}
			
			// Each letter's centre sits half its own width plus half the previous letter's width
			// plus 0.1 after the previous centre, so the letters never overlap.
			if(i > 0)
			{
				xPosition += (wordList[i - 1].Img_word.GetBounds().extents.x + wordList[i].Img_word.GetBounds().extents.x + offset);
			}
			tempObj.transform.localPosition = new Vector3(xPosition, 0, -1);
		}
		
		Bounds wordsBound = GetRenderBound(wordParent.gameObject);
		
		// Shifting the parent by minus the bounds centre centres the row on the board.
		wordParent.localPosition = new Vector3(-wordsBound.center.x, 0, 0);
		
		float width = wordsBound.size.x / bg.GetBounds().size.x;
		
		// Panel width shrinks by 3.5 per extra letter before being scaled by the row-to-background
		// width ratio, with 51.70652 as the floor: 3 letters give (71 − 7) × ratio.
		float count = _name.Length - 1;
		float panelSize = (71.0f - 3.5f * count) * width;
		panelSize = Mathf.Max(51.70652f, panelSize);
		bg.dimensions = new Vector2(panelSize, 50);
		
		bg.color = new Color(0.92156863f, 0.92941177f, 0.79607844f);
	}

	public void Reset()
	{
		// Completing the sequence runs its OnComplete first, which already pools its letters; any
		// remaining letters are then pooled and the background is hidden with zero alpha and zero
		// size.
		HOTween.Complete("inputboard");
		for(int i = 0; i < wordList.Count; i++)
		{
			BMPool.Abandon(wordList[i].gameObject);
		}
		wordList.Clear();
		Color clr = new Color(0.92156863f, 0.92941177f, 0.79607844f);
		clr.a = 0;
		bg.color = clr;
		bg.dimensions = new Vector2(0, 0);
		wordParent.localPosition = Vector3.zero;
	}

	public void Right()
	{
		Color clr = new Color(0.23137255f, 0.6784314f, 0.039215688f, 1f);
		StartCoroutine(CoLineColor(clr));
	}
	
	public void MultiplyRight()
	{
		Color clr = new Color(0.98039216f, 0.59607846f, 0.007843138f, 1f);
		StartCoroutine(CoLineColor(clr, false));
	}

	public void Wrong()
	{
		Color clr = new Color(0.9098039f, 0.16078432f, 0.16078432f, 1f);
		StartCoroutine(CoLineColor(clr));
	}

	public void Extra()
	{
		Color clr = new Color(0.23921569f, 0.75686276f, 0.9490196f, 1f);
		StartCoroutine(CoLineColor(clr));
	}

	private IEnumerator CoLineColor(Color clr, bool isColorChange = true)
	{
		// Waits 0.3 s, tints the background over 0.1 s (or at once for MultiplyRight), fades it to
		// alpha 0 over 0.3 s, and pools the letters when the sequence ends; each letter's own fade
		// starts after a 0.3 s delay.
		HOTween.Complete("inputboard");
		Sequence mySequence = new Sequence(new SequenceParms().Id("inputboard")
				.OnComplete(()=>
					{
						for(int i = 0; i < wordList.Count; i++)
						{
							BMPool.Abandon(wordList[i].gameObject);
						}
						wordList.Clear();
					}));
		mySequence.AppendInterval(0.3f);
		if(isColorChange)
		{
			mySequence.Append(HOTween.To(bg, 0.1f, new TweenParms().Prop("color", clr)));
		}
		else
		{
			bg.color = clr;
		}
		clr.a = 0;
		mySequence.Append(HOTween.To(bg, 0.3f, new TweenParms().Prop("color", clr)));
		for(int i = 0; i < wordList.Count; i++)
		{
			wordList[i].FadeOut();
		}
		mySequence.Play();
		
		yield return null;
	}
	
	private Bounds GetRenderBound(GameObject go)
    {
        // Starts from a zero-size box at the parent's position, so that point is always inside the
        // result; renderers that are inactive in the hierarchy are skipped.
        Bounds b = new Bounds(go.transform.position, Vector3.zero);
        Renderer[] rArray = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rArray)
		{
			if(r.gameObject.activeInHierarchy)
            	b.Encapsulate(r.bounds);
		}
        return b;
    }
}
