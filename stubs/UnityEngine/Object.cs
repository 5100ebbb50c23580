// Stand-in for the Unity engine (UnityEngine): the base Object with destroyed-is-null comparison, Destroy, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game")]

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2 }

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		// A destroyed object compares equal to null, as in the engine.
		internal static bool IsGone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y) { return IsGone(x) || IsGone(y) ? IsGone(x) && IsGone(y) : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsGone(o); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name, where Unity appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsGone(obj)) EngineLoop.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Lifecycle.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsGone(go)) go.keepOnLoad = true;
		}

		/// <summary>
		/// Instantiating null clones a new placeholder in this stub. Unity instead throws an
		/// ArgumentException.
		/// </summary>
		public static Object Instantiate(Object original) { return Cloner.Clone(original ?? Placeholders.NewObject("Placeholder", true), false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original ?? Placeholders.NewObject("Placeholder", true), true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original ?? (Object)Placeholders.NewObject("Placeholder", true), false, default(Vector3), default(Quaternion)); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in LiveObjects(type)) return o;
			// When no live object matches, this stub returns whatever Placeholders.ForScript
			// gives, which may add the script to a placeholder. Unity returns null.
			return Placeholders.ForScript(type);
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in LiveObjects(typeof(T))) found.Add((T)o);
			return found.ToArray();
		}

		// Objects (and their components) in a loaded scene whose GameObject is active, oldest first.
		static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (GameObject go in GameObject.all) // no engine message runs while this is enumerated
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type required;
		public RequireComponent(Type requiredComponent) { required = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SelectionBase : Attribute { }
}
