// Stand-in for what a scene file gives a component (stub only): AddComponent fills each null
// [SerializeField] field of an engine object type. A GameObject or Transform field gets a child named
// after the field, a component field a child carrying that component (filled the same way), a Camera
// field Camera.main, an array field 7 elements named field0..field6.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Inspector
	{
		internal const int ArrayLength = 7;
		private static readonly Stack<Type> filling = new Stack<Type>();

		internal static void Fill(Component component)
		{
			filling.Push(component.GetType());
			try
			{
				for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.IsDefined(typeof(SerializeField)) && field.GetValue(component) is null)
						{
							object value = Make(field.FieldType, field.Name, component.transform);
							if (value != null) field.SetValue(component, value);
						}
			}
			finally { filling.Pop(); }
		}

		private static object Make(Type type, string name, Transform parent)
		{
			if (!type.IsArray) return MakeOne(type, name, parent);
			Type element = type.GetElementType();
			if (element != typeof(GameObject) && !typeof(Component).IsAssignableFrom(element)) return null;
			var array = Array.CreateInstance(element, ArrayLength);
			for (int i = 0; i < ArrayLength; i++) array.SetValue(MakeOne(element, name + i, parent), i);
			return array;
		}

		private static object MakeOne(Type type, string name, Transform parent)
		{
			if (type == typeof(Camera)) return Camera.main;
			if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || filling.Contains(type))) return null;
			var child = new GameObject(name);
			child.transform.SetParent(parent, false);
			if (type == typeof(GameObject)) return child;
			return type == typeof(Transform) ? child.transform : child.AddComponent(type);
		}
	}
}
