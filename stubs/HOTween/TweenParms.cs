// Stand-in for HOTween: the settings of a tween and of a sequence, and the easing curves.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseOutQuad,
		EaseInQuad,
		EaseOutBack,
		EaseInBack,
		EaseOutCubic
	}

	public class TweenParms
	{
		internal const float DefaultOvershoot = 1.70158f;

		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float overshoot = DefaultOvershoot;
		internal float delay;
		internal string id;
		internal TweenDelegate.TweenCallback onStart, onComplete;

		/// <summary>Tweens the named property or field to a Vector3 or Color end value, or along a PlugVector3Path.</summary>
		public TweenParms Prop(string name, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(name, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType, float overshoot = DefaultOvershoot)
		{
			this.easeType = easeType;
			this.overshoot = overshoot;
			return this;
		}

		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		public TweenParms Id(string id) { this.id = id; return this; }
		public TweenParms OnStart(TweenDelegate.TweenCallback callback) { onStart = callback; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }

		// Eased progress for a linear progress t in [0, 1]; the Back curves overshoot by s.
		internal static float Evaluate(EaseType type, float t, float s)
		{
			switch(type)
			{
			case EaseType.EaseInQuad: return t * t;
			case EaseType.EaseOutCubic: t -= 1f; return t * t * t + 1f;
			case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.EaseOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			default: return t * (2f - t);
			}
		}
	}

	public class SequenceParms
	{
		internal string id;
		internal int loops = 1;
		internal TweenDelegate.TweenCallback onStart, onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] completeParms;

		public SequenceParms Id(string id) { this.id = id; return this; }
		/// <summary>Plays the sequence this many times; -1 loops forever.</summary>
		public SequenceParms Loops(int loops) { this.loops = loops; return this; }
		public SequenceParms OnStart(TweenDelegate.TweenCallback callback) { onStart = callback; return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }

		/// <summary>The callback receives a TweenEvent whose parms are the given values.</summary>
		public SequenceParms OnComplete(TweenDelegate.TweenCallbackWParms callback, params object[] parms)
		{
			onCompleteWParms = callback;
			completeParms = parms;
			return this;
		}
	}
}
