// Stand-in for UnityEngine's MonoBehaviour: a script component. The engine calls its Awake, OnEnable,
// Start, Update and OnDisable by name, whatever their visibility, and runs its coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		private bool enableNotified;

		/// <summary>Runs the routine up to its first yield now; the rest runs in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { EngineLoop.Log("StartCoroutine: the routine is null"); return null; }
			if (!gameObject.activeInHierarchy)
			{
				EngineLoop.Log($"Coroutine couldn't be started because the game object '{name}' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null) return;
			foreach (var coroutine in EngineLoop.coroutines)
				if (coroutine.owner == this && coroutine.routine == routine) coroutine.done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var coroutine in EngineLoop.coroutines)
				if (coroutine.owner == this) coroutine.done = true;
		}

		internal void Wake()
		{
			if (awoken) return;
			awoken = true;
			Call("Awake");
		}

		internal void NotifyEnabled(bool on)
		{
			if (enableNotified == on) return;
			enableNotified = on;
			Call(on ? "OnEnable" : "OnDisable");
		}

		internal override void EnabledChanged()
		{
			if (awoken && gameObject.activeInHierarchy) NotifyEnabled(enabled);
		}

		internal void RunStart()
		{
			started = true;
			if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
		}

		internal object Call(string methodName)
		{
			var method = EngineLoop.FindMessage(GetType(), methodName, null, true);
			return method == null ? null : EngineLoop.Invoke(this, method, null);
		}
	}
}
