// Stand-in for HOTween: a timeline of tweens, nested sequences and callbacks, played after Play,
// optionally looped.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSequentiable
	{
		class Entry
		{
			public float time;
			public ABSequentiable child;
			public TweenDelegate.TweenCallback callback;
			public bool fired;
		}

		// Kept in order of time; entries with equal times keep the order they were added in.
		readonly List<Entry> entries = new List<Entry>();
		readonly TweenDelegate.TweenCallback onStart, onComplete;
		readonly TweenDelegate.TweenCallbackWParms onCompleteWParms;
		readonly object[] completeParms;
		float duration;
		int loops, loop;
		bool started;

		public Sequence(SequenceParms parms)
		{
			id = parms.id;
			loops = parms.loops == 0 ? 1 : parms.loops;
			onStart = parms.onStart;
			onComplete = parms.onComplete;
			onCompleteWParms = parms.onCompleteWParms;
			completeParms = parms.completeParms;
			HOTween.Add(this);
		}

		/// <summary>Places a tween or sequence at the given time; one that was playing on its own now plays here.</summary>
		public void Insert(float time, ABSequentiable child)
		{
			HOTween.Remove(child);
			Add(new Entry { time = time, child = child });
			duration = Math.Max(duration, time + child.FullDuration);
		}

		public void InsertCallback(float time, TweenDelegate.TweenCallback callback)
		{
			Add(new Entry { time = time, callback = callback });
			duration = Math.Max(duration, time);
		}

		public void Append(ABSequentiable child) { Insert(duration, child); }
		public void AppendInterval(float interval) { duration += interval; }
		public void Play() { playing = true; }

		internal override float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		internal override void Goto(float time)
		{
			if(!started && !done)
			{
				started = true;
				onStart?.Invoke();
			}
			if(done)
			{
				return;
			}
			while(!done && duration > 0f && (loops < 0 || loop < loops - 1) && time >= (loop + 1) * duration)
			{
				Run(float.MaxValue);
				loop++;
				RewindEntries();
			}
			bool end = loops >= 0 && time >= FullDuration;
			Run(end ? float.MaxValue : Math.Min(time - loop * duration, duration));
			if(end && !done)
			{
				done = true;
				onComplete?.Invoke();
				onCompleteWParms?.Invoke(new TweenEvent(this, completeParms));
			}
		}

		internal override void Rewind()
		{
			done = false;
			loop = 0;
			RewindEntries();
		}

		void RewindEntries()
		{
			foreach(Entry entry in entries)
			{
				entry.fired = false;
				entry.child?.Rewind();
			}
		}

		// Completing a sequence that loops forever ends it after the loop it is in.
		internal override void Complete()
		{
			if(loops < 0)
			{
				loops = loop + 1;
			}
			base.Complete();
		}

		void Add(Entry entry)
		{
			int index = entries.FindLastIndex(e => e.time <= entry.time) + 1;
			entries.Insert(index, entry);
		}

		// Runs what is due at the given time of the current loop (float.MaxValue: all of it, every
		// child to its end); a callback may complete or kill this sequence, which stops the run.
		void Run(float time)
		{
			foreach(Entry entry in entries.ToArray())
			{
				if(done || entry.time > time)
				{
					return;
				}
				if(entry.child != null)
				{
					entry.child.Goto(time - entry.time);
				}
				else if(!entry.fired)
				{
					entry.fired = true;
					entry.callback();
				}
			}
		}
	}
}
