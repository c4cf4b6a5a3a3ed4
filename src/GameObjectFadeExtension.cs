/*
 * Fades every tk2d sprite and TextMeshPro under an object to opaque or transparent, keeping their
 * colour. A new fade of a target replaces the one running; a zero-length fade sets the alpha at once.
 */
using UnityEngine;
using Holoville.HOTween;

public static class GameObjectFadeExtension
{
	public static void FadeInRecursively(this GameObject go, float duration)
	{
		Fade(go, 1f, duration, 0f, true);
	}

	/// <summary>
	/// includeInactive false fades only what is active now.
	/// </summary>
	public static void FadeOutRecursively(this GameObject go, float duration, bool includeInactive = true)
	{
		Fade(go, 0f, duration, 0f, includeInactive);
	}

	public static void FadeIn(this GameObject go, float duration, float delay = 0f)
	{
		Fade(go, 1f, duration, delay, true);
	}

	public static void FadeOut(this GameObject go, float duration)
	{
		Fade(go, 0f, duration, 0f, true);
	}

	private static void Fade(GameObject go, float alpha, float duration, float delay, bool includeInactive)
	{
		foreach(tk2dBaseSprite sprite in go.GetComponentsInChildren<tk2dBaseSprite>(includeInactive))
		{
			Color color = sprite.color;
			color.a = alpha;
			if(Tween(sprite, color, duration, delay))
			{
				sprite.color = color;
			}
		}
		foreach(TMPro.TextMeshPro text in go.GetComponentsInChildren<TMPro.TextMeshPro>(includeInactive))
		{
			Color color = text.color;
			color.a = alpha;
			if(Tween(text, color, duration, delay))
			{
				text.color = color;
			}
		}
	}

	/// <summary>
	/// Stops the target's running fade and tweens its colour; true when the colour is to be set at
	/// once instead.
	/// </summary>
	private static bool Tween(Component target, Color color, float duration, float delay)
	{
		string id = string.Format("{0}fade", target.GetInstanceID());
		HOTween.Kill(id);
		if(duration <= 0f && delay <= 0f)
		{
			return true;
		}
		HOTween.To(target, duration, new TweenParms().Prop("color", color).Delay(delay).Id(id));
		return false;
	}
}
