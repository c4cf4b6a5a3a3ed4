/*
 * Shows one letter of the spelled word as a theme-specific sprite and can fade it out; it is
 * pooled through BMRecycler, so Reset restores it for reuse.
 */
using UnityEngine;

public class InputWord : BMRecycler
{
	[SerializeField] private tk2dSprite img_word;
	
	public tk2dSprite Img_word		{ get { return img_word; } }

	public string Word {get; private set;}

	public void SetWord(string _word)
	{
		img_word.color = Color.white;
		int theme = Singleton<ThemeHandler>.Instance.GetThemeIndex();
		// The sprite name is the theme enum name joined to the lower-case letter, e.g. "A" under
		// kind K gives "K_a".
		string wordName = string.Format("{0}_{1}", (Theme.KIND)theme, _word.ToLower());
		img_word.spriteName = wordName;
		Word = _word.ToLower();
	}

	public Holoville.HOTween.Tweener FadeOut()
	{
		 // A per-instance id lets a new fade or Reset complete the previous one before it starts.
		 string guid = string.Format("{0}inputword", GetInstanceID());
		Holoville.HOTween.HOTween.Complete(guid);
		Color clr = Color.white;
		clr.a = 0;
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("color", clr).Delay(0.3f).Id(guid);
		return Holoville.HOTween.HOTween.To(img_word, 0.3f, parms);
	}

	public override void Reset ()
	{
		string guid = string.Format("{0}inputword", GetInstanceID());
		Holoville.HOTween.HOTween.Complete(guid);
		img_word.color = Color.white;
		base.Reset ();
	}
}
