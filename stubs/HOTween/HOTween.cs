// Stand-in for the HOTween tweening library: the static entry point that starts, completes and
// kills tweens and advances every running tween and sequence on the engine stand-in's frames.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		// Top-level tweens and sequences; one inserted into a sequence leaves this list.
		static readonly List<ABSequentiable> running = new List<ABSequentiable>();

		static HOTween()
		{
			EngineLoop.Ticked += Update;
			EngineLoop.Resetting += running.Clear;
		}

		/// <summary>Creates a tween of target's properties, already playing.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			Add(tweener);
			tweener.playing = true;
			return tweener;
		}

		/// <summary>Jumps every running tween or sequence with this id to its end, running the callbacks it has not run yet.</summary>
		public static void Complete(string id)
		{
			foreach(ABSequentiable item in running.ToArray())
			{
				if(!item.done && item.id == id)
				{
					item.Complete();
				}
			}
			running.RemoveAll(item => item.done);
		}

		/// <summary>Stops every running tween or sequence with this id where it is, with no callbacks.</summary>
		public static void Kill(string id)
		{
			foreach(ABSequentiable item in running)
			{
				if(item.id == id)
				{
					item.done = true;
				}
			}
			running.RemoveAll(item => item.done);
		}

		internal static void Add(ABSequentiable item) { running.Add(item); }
		internal static void Remove(ABSequentiable item) { running.Remove(item); }

		// Callbacks may start, complete or kill tweens, so the update walks a copy.
		static void Update(float dt)
		{
			foreach(ABSequentiable item in running.ToArray())
			{
				if(item.done || !item.playing)
				{
					continue;
				}
				item.elapsed += dt;
				item.Goto(item.elapsed);
			}
			running.RemoveAll(item => item.done);
		}
	}
}
