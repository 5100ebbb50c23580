// Stand-in for the Unity engine (UnityEngine): GameObject with its components, activation, tags and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every GameObject not yet destroyed, oldest first (loaded prefab templates included; they are in no scene).
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		readonly Transform ownTransform;
		bool active = true;
		internal bool template;           // a loaded prefab: in no scene, never awake
		internal bool keepOnLoad;         // DontDestroyOnLoad
		internal bool placeholder;        // stands in for unwritten scene or prefab content
		internal int placeholderDepth;
		internal Type[] placeholderChain = Type.EmptyTypes;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			all.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed) return false;
				Transform p = ownTransform.parent;
				return ReferenceEquals(p, null) ? !template : p.gameObject.activeInHierarchy;
			}
		}
		internal bool InScene { get { return !destroyed && !ownTransform.root.gameObject.template; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Lifecycle.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return ownTransform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (FindComponent(req.required) == null && Placeholders.CanAdd(req.required)) AddComponent(req.required);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (placeholder) Placeholders.FillFields(c);
			if (placeholder) Placeholders.BlankArt(c);
			Placeholders.SerializedDefaults(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Lifecycle.Register(mb);
				if (activeInHierarchy) Lifecycle.Awaken(mb);
			}
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// On a placeholder, asking for a missing concrete component adds it (the unwritten prefab would hold it);
		// so does asking for all of a type that none of its objects carries.
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && placeholder) type = Placeholders.Concrete(type, name);
			if (c == null && placeholder && type != null && Placeholders.CanAdd(type)) c = AddComponent(type);
			return c;
		}

		public T GetComponentInChildren<T>()
		{
			Component c = FindInChildren(this, typeof(T));
			if (c == null && placeholder && FindComponent(typeof(T)) == null && Placeholders.CanAdd(typeof(T))) c = AddComponent(typeof(T));
			return (T)(object)c;
		}

		static Component FindInChildren(GameObject go, Type type)
		{
			if (!go.active) return null;
			Component c = go.FindComponent(type);
			for (int i = 0; c == null && i < go.ownTransform.children.Count; i++) c = FindInChildren(go.ownTransform.children[i].gameObject, type);
			return c;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			if (found.Count == 0 && placeholder && active && Placeholders.CanAdd(typeof(T))) found.Add((T)(object)AddComponent(typeof(T)));
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!go.active && !includeInactive) return;
			foreach (Component c in go.components) if (c is T) found.Add((T)(object)c);
			foreach (Transform child in go.ownTransform.children) CollectInChildren(child.gameObject, includeInactive, found);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in all) if (go.name == name && go.activeInHierarchy) return go;
			return Placeholders.NewObject(name, false);
		}

		// A tag that no object in the scene carries finds a new placeholder carrying it.
		// An object the game made carrying the tag comes before a placeholder made for it earlier.
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			List<GameObject> placeholders = new List<GameObject>();
			bool carried = false;
			foreach (GameObject go in all)
			{
				if (go.tag != tag || !go.InScene) continue;
				if (go.activeInHierarchy) (go.placeholder ? placeholders : found).Add(go);
				carried |= !go.placeholder || go.activeInHierarchy;
			}
			if (found.Count == 0) found = placeholders;
			if (!carried) found.Add(Placeholders.ForTag(tag));
			return found.ToArray();
		}
	}
}
