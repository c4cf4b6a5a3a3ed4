// Stand-in for UnityEngine's coroutine types: Coroutine (a running routine, with the nested routines
// it waits on), YieldInstruction, WaitForSeconds (game time) and WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		private readonly Stack<IEnumerator> running = new Stack<IEnumerator>();
		private object waitingOn;
		private int waitFrame;
		private double waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			running.Push(routine);
		}

		/// <summary>Whether the wait is over: null and WaitForEndOfFrame wait for a later frame,
		/// WaitForSeconds also for the game time, a Coroutine for its end.</summary>
		internal bool Due(bool endOfFrame)
		{
			if (done || (waitingOn is WaitForEndOfFrame) != endOfFrame) return false;
			if (waitingOn is Coroutine other) return other.done;
			return Time.frameCount > waitFrame && Time.timeAsDouble >= waitUntil - 1e-6;
		}

		/// <summary>Runs the routine to its next yield, stepping into a yielded IEnumerator.</summary>
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = running.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { EngineLoop.Log("Exception: " + e); done = true; return; }
				if (done) return;
				if (!more)
				{
					running.Pop();
					if (running.Count == 0) done = true;
					continue;
				}
				if (top.Current is IEnumerator nested) { running.Push(nested); continue; }
				waitingOn = top.Current;
				waitFrame = Time.frameCount;
				waitUntil = Time.timeAsDouble + (waitingOn is WaitForSeconds wait ? wait.seconds : 0f);
				return;
			}
		}
	}
}
