// Stand-in for the engine's player loop (stub only): steps frames (Start, Update, coroutines, tweens),
// keeps the log that Debug.Log writes, and forgets the scene on Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<string> log = new List<string>();
		private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Raised once a frame, after Update and the coroutines, with the frame's length.</summary>
		public static event Action<float> Ticked;
		/// <summary>Raised by Reset, once every object is forgotten.</summary>
		public static event Action Resetting;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }

		public static IEnumerable<GameObject> AllObjects => objects.ToArray();

		/// <summary>Advances one frame of deltaTime seconds.</summary>
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.timeAsDouble += deltaTime;
			Input.BeginFrame();
			foreach (var behaviour in behaviours.ToArray())
				if (!behaviour.started && Runs(behaviour)) behaviour.RunStart();
			foreach (var behaviour in behaviours.ToArray())
				if (behaviour.started && Runs(behaviour)) behaviour.Call("Update");
			ResumeCoroutines(false);
			try { Ticked?.Invoke(deltaTime); }
			catch (Exception e) { Log("Exception: " + e); }
			ResumeCoroutines(true);
			Input.EndFrame();
		}

		/// <summary>Advances the given game time in frames of 1/30 s.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30f - 1e-3f);
			for (int i = 0; i < frames; i++) Step(1f / 30f);
		}

		/// <summary>Forgets every object, coroutine, input and log line and restarts the clock.</summary>
		public static void Reset()
		{
			foreach (var go in objects) go.Forget();
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			log.Clear();
			Input.Clear();
			Time.frameCount = 0;
			Time.deltaTime = 0f;
			Time.timeAsDouble = 0;
			QuitRequested = false;
			Resetting?.Invoke();
		}

		/// <summary>The lines logged since the last call.</summary>
		public static List<string> TakeLog()
		{
			var lines = new List<string>(log);
			log.Clear();
			return lines;
		}

		internal static void Log(string line) => log.Add(line);

		private static bool Runs(MonoBehaviour behaviour) => behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

		private static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var coroutine in coroutines.ToArray())
				if (coroutine.Due(endOfFrame)) coroutine.Advance();
			coroutines.RemoveAll(coroutine => coroutine.done);
		}

		/// <summary>The method a message of that name reaches: the most derived one, of any
		/// visibility, taking the value, or no parameter.</summary>
		internal static MethodInfo FindMessage(Type type, string name, object value, bool parameterless = false)
		{
			if (!methods.TryGetValue((type, name), out var candidates))
			{
				var found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
				methods[(type, name)] = candidates = found.ToArray();
			}
			var none = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (parameterless) return none;
			var one = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			return value == null ? none ?? one : one ?? none;
		}

		/// <summary>Calls into a script; as in the engine, an exception is logged and play goes on.</summary>
		internal static object Invoke(object target, MethodInfo method, object[] arguments)
		{
			try { return method.Invoke(target, arguments); }
			catch (TargetInvocationException e) { Log("Exception: " + e.InnerException); return null; }
		}
	}
}
