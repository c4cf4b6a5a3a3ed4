/*
 * One row of the found extra words, two words a row. Pooled as "ExtraWord".
 */
using UnityEngine;
using TMPro;

public class ExtraWordWidget : BMRecycler
{
	[SerializeField] private TextMeshPro text1;
	[SerializeField] private TextMeshPro text2;

	/// <summary>
	/// Starts a row: the second word is cleared, so a row left with one word shows no word from an
	/// earlier use.
	/// </summary>
	public void SetText1(string word)
	{
		text1.text = word;
		text2.text = string.Empty;
	}

	public void SetText2(string word)
	{
		text2.text = word;
	}
}
