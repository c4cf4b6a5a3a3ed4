// Stand-in for UnityEngine's GameObject: a named, activatable node of the scene carrying components.
// Activation and AddComponent drive the lifecycle (Awake, OnEnable, OnDisable) as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);

			var component = (Component)Activator.CreateInstance(componentType, true);
			component.Attach(this);
			components.Add(component);
			if (component is MonoBehaviour behaviour) EngineLoop.behaviours.Add(behaviour);
			// This stub hands each new component to Inspector.Fill before Awake. Unity's
			// AddComponent at play time leaves a new component's fields at their initial values.
			Inspector.Fill(component);
			if (component is MonoBehaviour awaking && activeInHierarchy)
			{
				awaking.Wake();
				if (awaking.enabled) awaking.NotifyEnabled(true);
			}
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (includeInactive || go.activeInHierarchy) found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
		}

		/// <summary>Calls the method of that name, of any visibility, on every MonoBehaviour of this
		/// active object, with the value when the method takes one parameter.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				var method = EngineLoop.FindMessage(behaviour.GetType(), methodName, value);
				if (method == null) continue;
				received = true;
				var parameters = method.GetParameters();
				object argument = value ?? (parameters.Length == 1 && parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null);
				EngineLoop.Invoke(behaviour, method, parameters.Length == 0 ? null : new[] { argument });
			}
			if (!received) EngineLoop.Log($"SendMessage {methodName} has no receiver!");
		}

		/// <summary>Runs Awake/OnEnable or OnDisable through the subtree whose activeInHierarchy
		/// changed; deactivation stops the coroutines.</summary>
		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (now)
				{
					behaviour.Wake();
					if (behaviour.enabled && go.activeInHierarchy) behaviour.NotifyEnabled(true);
				}
				else
				{
					behaviour.StopAllCoroutines();
					behaviour.NotifyEnabled(false);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) HierarchyChanged(child.gameObject, wasActive);
		}

		internal void Forget()
		{
			destroyed = true;
			foreach (var component in components) component.destroyed = true;
		}
	}
}
