// Stand-in for UnityEngine's Object: the base of everything the engine owns. An object the engine
// has let go (EngineLoop.Reset) compares equal to null, as a destroyed one does in the engine.
namespace UnityEngine
{
	public class Object
	{
		private static int lastInstanceID;
		private readonly int instanceID = ++lastInstanceID;
		private string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		public int GetInstanceID() => instanceID;

		internal virtual bool IsAlive => !destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || !x.IsAlive, yNull = y is null || !y.IsAlive;
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => exists != null;

		public override bool Equals(object other) => other is Object o ? this == o : other is null && !IsAlive;
		public override int GetHashCode() => instanceID;
	}
}
