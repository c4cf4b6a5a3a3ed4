// Stand-in for HOTween: a tween that moves Vector3 and Color properties of any object (found by
// reflection) from their values when it starts to the end values, or along a path.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener : ABSequentiable
	{
		class Channel
		{
			public Func<object> get;
			public Action<object> set;
			public object start, end;
		}

		readonly float duration, delay, overshoot;
		readonly EaseType easeType;
		readonly TweenDelegate.TweenCallback onStart, onComplete;
		readonly List<Channel> channels = new List<Channel>();
		bool started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.duration = duration;
			delay = parms.delay;
			easeType = parms.easeType;
			overshoot = parms.overshoot;
			id = parms.id;
			onStart = parms.onStart;
			onComplete = parms.onComplete;
			foreach(KeyValuePair<string, object> prop in parms.props)
			{
				channels.Add(Bind(target, prop.Key, prop.Value));
			}
		}

		internal override float FullDuration => delay + duration;

		internal override void Goto(float time)
		{
			if(done || time < delay)
			{
				return;
			}
			if(!started)
			{
				started = true;
				foreach(Channel channel in channels)
				{
					channel.start = channel.get();
				}
				onStart?.Invoke();
				if(done)
				{
					return;
				}
			}
			float progress = duration > 0f ? Math.Min(1f, (time - delay) / duration) : 1f;
			foreach(Channel channel in channels)
			{
				channel.set(ValueAt(channel, progress));
			}
			if(progress >= 1f)
			{
				done = true;
				onComplete?.Invoke();
			}
		}

		// A loop starts again from the start values read the first time.
		internal override void Rewind()
		{
			// Only clears done, so the properties stay where the tween left them. HOTween's Rewind
			// instead sets the tween back to its start.
			done = false;
		}

		object ValueAt(Channel channel, float progress)
		{
			PlugVector3Path path = channel.end as PlugVector3Path;
			if(path != null)
			{
				return path.Evaluate((Vector3)channel.start, TweenParms.Evaluate(path.easeType ?? easeType, progress, overshoot));
			}
			float t = TweenParms.Evaluate(easeType, progress, overshoot);
			if(channel.end is Color)
			{
				Color a = (Color)channel.start;
				return a + ((Color)channel.end - a) * t;
			}
			// Any end value that is neither a path nor a Color is cast to Vector3 here, so other
			// end values throw. HOTween also tweens floats, ints, quaternions and more.
			Vector3 from = (Vector3)channel.start;
			return from + ((Vector3)channel.end - from) * t;
		}

		static Channel Bind(object target, string name, object end)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for(Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, flags);
				if(property != null)
				{
					return new Channel { get = () => property.GetValue(target), set = v => property.SetValue(target, v), end = end };
				}
				FieldInfo field = type.GetField(name, flags);
				if(field != null)
				{
					return new Channel { get = () => field.GetValue(target), set = v => field.SetValue(target, v), end = end };
				}
			}
			throw new ArgumentException(string.Format("HOTween: {0} has no property \"{1}\"", target.GetType().Name, name));
		}
	}
}
