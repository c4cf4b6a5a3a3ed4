/*
 * The cookie jar beside the play board. Every level but the very first (the first tutorial's)
 * has one: there the level's extra words are loaded and go to the jar. The jar shows full once
 * the jar popup's goal is met, and shakes when an extra word drops in.
 */
using UnityEngine;
using Holoville.HOTween;

public class CookieJarHandler : MonoBehaviour
{
	#region Inspector
	[SerializeField] private tk2dSprite jar;
	#endregion
	#region Public Property
	public bool HasCookieJar { get; private set; }
	#endregion
	#region Unity Callbacks
	private void Awake()
	{
		jar.scale = Vector3.one * 2.0f;
	}
	#endregion
	#region Public Function
	public void SetCookieJar(Data.Level level)
	{
		// The first level teaches the swipe alone; the jar comes with the second.
		HasCookieJar = level.packIndex > 0 || level.levelIndex > 0;
	}

	public void ShowSetCookieJarImage()
	{
		jar.gameObject.SetActive(HasCookieJar);
		jar.spriteName = ExtraWordPopupHandler.CanGetCookieJarReward() ? "cookiejar_full" : "cookiejar";
	}

	public void AlarmCookieJar()
	{
		ShowSetCookieJarImage();
		string id = string.Format("{0}alarm", GetInstanceID());
		HOTween.Complete(id);
		Sequence seq = new Sequence(new SequenceParms().Id(id));
		seq.Append(HOTween.To(jar.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 1.3f)));
		seq.Append(HOTween.To(jar.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one)));
		seq.Play();
	}
	#endregion
}
