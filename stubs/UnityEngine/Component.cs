// Stand-in for UnityEngine's Component (a part attached to a GameObject) and Behaviour (one that can
// be enabled and disabled).
namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner?.name; set => owner.name = value; }

		internal override bool IsAlive => !destroyed && owner != null;

		internal void Attach(GameObject gameObject) => owner = gameObject;

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		/// <summary>
		/// No SendMessageOptions overload here, unlike Unity, which can require or not require a
		/// receiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set { if (isEnabled == value) return; isEnabled = value; EnabledChanged(); }
		}

		internal virtual void EnabledChanged() { }
	}
}
