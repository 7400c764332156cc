// Stand-in for Unity's Object (engine stand-in): name, instance id, "fake null" once destroyed, Destroy at the end of the frame, Instantiate, DontDestroyOnLoad, FindObject(s)OfType.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		internal int m_InstanceID = ++s_NextInstanceID;
		internal bool m_Destroyed;
		internal bool m_Destroying;
		string m_Name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		// A destroyed Object equals null and is false, as Unity's native side is gone.
		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = ReferenceEquals(lhs, null) || lhs.m_Destroyed;
			bool rhsNull = ReferenceEquals(rhs, null) || rhs.m_Destroyed;
			if (lhsNull || rhsNull) return lhsNull && rhsNull;
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return CompareBaseObjects(this, (Object)other);
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		// Only a root GameObject (or a component on one) survives a scene load.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			go.m_DontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// Components of active (with includeInactive also inactive) GameObjects in the scene, in creation order.
		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			var found = new List<T>();
			foreach (Component c in Engine.s_Components)
				if (c is T t && (includeInactive || c.gameObject.activeInHierarchy)) found.Add(t);
			return found.ToArray();
		}
	}
}
