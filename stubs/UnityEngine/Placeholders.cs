// Stand-in for the Unity engine (UnityEngine): Instantiate's copying, and the blank placeholders that answer for unwritten scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Generic rules, no scene- or class-specific code:
	// 1. an object made from a missing prefab is a placeholder, and so are its clones and the objects made by rule 3;
	// 2. asking a placeholder for a concrete component it lacks adds it (GameObject.GetComponent / GetComponentInChildren,
	//    and GetComponentsInChildren when none of its objects carries one);
	// 3. a component added to a placeholder gets blank children for its editor-assigned object fields that are still null;
	// 4. a tag that no object carries finds a new placeholder carrying it (GameObject.FindGameObjectWithTag(s));
	// 5. instantiating a prefab field that no scene assigned (null) gives a blank placeholder;
	// 6. FindObjectOfType of a script that no live object carries finds it on the blank placeholder of a prefab
	//    named after that script (e.g. prefab "SteamManager" for a script named "...SteamManager", prefab "DeckBuilder"
	//    for "DeckBuilderContainer"), adding it there;
	//    else, for a script with editor-assigned fields or engine messages of its own (one meant to be placed in a
	//    scene) that has not been live since the last unwritten scene loaded,
	//    on the placeholder of the last unwritten scene loaded (the scene would hold it);
	// 7. asking a placeholder made from a prefab for an abstract script adds the concrete script whose name has
	//    the prefab's words (prefab "ChangePasswordMenuPanel" holds a ChangePasswordMenuBehavior);
	// 8. an editor-assigned array or list of objects on a placeholder holds blank objects, enough for the indexes
	//    the game reads (its intro reads six sequences, its quick chat nine categories);
	// 9. GameObject.Find of a name no object carries finds a new placeholder of that name;
	// 10. a child asked for by index that a placeholder lacks is a blank child (Transform.GetChild);
	// 11. a sprite on a placeholder is blank art: it starts transparent, until the game fades it in.
	// As the engine's serializer does for any component, a null array or list field it serializes starts empty.
	internal static class Placeholders
	{
		const int MaxDepth = 3;
		const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}

		internal static GameObject NewObject(string name, bool template)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			go.template = template;
			return go;
		}

		internal static GameObject ForTag(string tag)
		{
			GameObject go = NewObject(tag, false);
			go.tag = tag;
			return go;
		}

		internal static void SerializedDefaults(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(DeclaredFields))
				{
					Type ft = f.FieldType;
					bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					if (f.IsInitOnly || !(ft.IsArray || list) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
				}
		}

		static readonly HashSet<Type> everLive = new HashSet<Type>();
		static readonly Dictionary<string, GameObject> scenes = new Dictionary<string, GameObject>();
		static string lastScene;

		internal static void WasLive(MonoBehaviour mb) { everLive.Add(mb.GetType()); }

		internal static void SceneLoaded(string name) { lastScene = name; everLive.Clear(); }

		// Rule 6.
		internal static Component ForScript(Type type)
		{
			if (!CanAdd(type)) return null;
			foreach (GameObject go in GameObject.all)
			{
				if (!go.placeholder || go.template || !go.activeInHierarchy) continue;
				string name = go.name.Replace("(Clone)", "");
				if (name.Length > 0 && (type.Name.EndsWith(name, StringComparison.Ordinal) || type.Name.StartsWith(name, StringComparison.Ordinal))) return go.AddComponent(type);
			}
			if (string.IsNullOrEmpty(lastScene) || everLive.Contains(type) || !HasEditorFields(type) && !HasMessages(type)) return null;
			GameObject scene;
			if (!scenes.TryGetValue(lastScene, out scene) || Object.IsGone(scene)) scenes[lastScene] = scene = NewObject(lastScene, false);
			return scene.AddComponent(type);
		}

		static bool HasMessages(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (string message in Enum.GetNames(typeof(Message)))
					if (t.GetMethod(message, DeclaredFields, null, Type.EmptyTypes, null) != null) return true;
			return false;
		}

		static bool HasEditorFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(DeclaredFields))
				{
					Type ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))) return true;
				}
			return false;
		}

		// Rule 7: the concrete type to add for the type asked; null when none fits or two fit alike. Names are
		// compared by their words, leaving out the words every script or prefab name has; of two that share as
		// many, the one whose name begins with more of the prefab's name.
		internal static Type Concrete(Type type, string prefabName)
		{
			if (!type.IsAbstract) return type;
			prefabName = prefabName.Replace("(Clone)", "");
			HashSet<string> prefab = Words(prefabName);
			Type best = null;
			int bestScore = int.MinValue, bestPrefix = 0;
			bool tie = false;
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (!type.IsAssignableFrom(t) || !CanAdd(t)) continue;
				HashSet<string> script = Words(t.Name);
				int shared = 0;
				foreach (string w in script) if (prefab.Contains(w)) shared++;
				if (shared == 0) continue;
				int score = 3 * shared - (script.Count - shared) - (prefab.Count - shared);
				int prefix = Prefix(t.Name, prefabName);
				if (score > bestScore || score == bestScore && prefix > bestPrefix) { best = t; bestScore = score; bestPrefix = prefix; tie = false; }
				else if (score == bestScore && prefix == bestPrefix) tie = true;
			}
			return tie ? null : best;
		}

		static int Prefix(string a, string b)
		{
			int n = 0;
			while (n < a.Length && n < b.Length && a[n] == b[n]) n++;
			return n;
		}

		static readonly string[] CommonWords = { "menu", "panel", "controller", "behavior", "behaviour", "prefab", "widget" };

		static HashSet<string> Words(string name)
		{
			HashSet<string> words = new HashSet<string>();
			foreach (string w in System.Text.RegularExpressions.Regex.Split(name, "(?<=[a-z])(?=[A-Z])"))
			{
				string word = w.ToLowerInvariant().TrimEnd('s');
				if (word.Length > 0 && Array.IndexOf(CommonWords, word) < 0) words.Add(word);
			}
			return words;
		}

		// Rule 8: an editor-assigned array or list of objects that the code leaves null holds ListLength blank objects
		// (blank children for GameObjects and components, blank art otherwise).
		const int ListLength = 9;

		static void FillList(Component c, FieldInfo f)
		{
			Type ft = f.FieldType;
			Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
			IList list = (IList)f.GetValue(c);
			bool component = et == typeof(GameObject) || et == typeof(Transform) || CanAdd(et);
			if (list != null || !typeof(Object).IsAssignableFrom(et) || et.IsAbstract && !component) return;
			GameObject go = c.gameObject;
			Type own = c.GetType();
			if (component && IsOwnOrChain(go, own, et)) return;
			IList blanks = ft.IsArray ? Array.CreateInstance(et, ListLength) : (IList)Activator.CreateInstance(ft);
			for (int i = 0; i < ListLength; i++)
			{
				object blank;
				if (component)
				{
					blank = BlankChild(go, own, et, f.Name + i);
				}
				else
				{
					if (et.GetConstructor(Type.EmptyTypes) == null) return;
					blank = Activator.CreateInstance(et);
					((Object)blank).name = f.Name + i;
				}
				if (ft.IsArray) blanks[i] = blank; else blanks.Add(blank);
			}
			f.SetValue(c, blanks);
		}

		// Rule 11.
		internal static void BlankArt(Component c)
		{
			if (c is UIBasicSprite sprite) sprite.alpha = 0f;
		}

		// Rule 3: editor-assigned fields (public, or [SerializeField]) of a GameObject or component type that are still null.
		internal static void FillFields(Component c)
		{
			GameObject go = c.gameObject;
			if (go.placeholderDepth >= MaxDepth) return;
			Type own = c.GetType();
			for (Type t = own; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(DeclaredFields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					Type ft = f.FieldType;
					if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						FillList(c, f);
						continue;
					}
					if (ft != typeof(GameObject) && ft != typeof(Transform) && !CanAdd(ft)) continue;
					if (!Object.IsGone(f.GetValue(c) as Object)) continue;
					if (IsOwnOrChain(go, own, ft)) continue;
					f.SetValue(c, BlankChild(go, own, ft, f.Name));
				}
			}
		}

		// A field of the script's own type, or of a type above it in the chain of blanks, is left alone.
		static bool IsOwnOrChain(GameObject go, Type own, Type ft)
		{
			return ft.IsAssignableFrom(own) || Array.Exists(go.placeholderChain, x => ft.IsAssignableFrom(x));
		}

		// A blank child of the placeholder for a field's object: the child itself, its transform or a component on it.
		static object BlankChild(GameObject go, Type own, Type ft, string name)
		{
			GameObject child = NewObject(name, false);
			child.placeholderDepth = go.placeholderDepth + 1;
			child.placeholderChain = new List<Type>(go.placeholderChain) { own }.ToArray();
			child.transform.SetParent(go.transform, false);
			return ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(ft);
		}
	}

	// Instantiate: copies a GameObject with its children and components, then wakes the copies.
	internal static class Cloner
	{
		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsGone(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = placed ? position : source.transform.position;
			root.transform.localRotation = placed ? rotation : source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			foreach (Object o in map.Values)
				if (o is MonoBehaviour mb) Lifecycle.Register(mb);
			Lifecycle.AwakenTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject to = new GameObject(from.name);
			to.tag = from.tag;
			to.layer = from.layer;
			to.hideFlags = from.hideFlags;
			to.placeholder = from.placeholder;
			to.placeholderDepth = from.placeholderDepth;
			to.placeholderChain = from.placeholderChain;
			if (!from.activeSelf) to.SetActive(false);
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			if (parent != null) to.transform.SetParent(parent, false);
			foreach (Component c in from.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = to;
				if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuietly(b.enabled);
				to.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.transform.children) CopyTree(child.gameObject, to.transform, map);
			return to;
		}

		// Copies field values; references into the copied tree point at the copies. Lists and arrays are copied;
		// delegates and other non-serialisable objects keep the new component's own values, as the engine does.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && TryCopy(f.GetValue(from), map, out object value))
						f.SetValue(to, value);
		}

		static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType) return true;
			if (value is Delegate) return false;
			if (value is Object o) { copy = map.TryGetValue(o, out Object mapped) ? mapped : o; return true; }
			if (value is Array array)
			{
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < a.Length; i++) { TryCopy(array.GetValue(i), map, out object e); a.SetValue(e, i); }
				copy = a;
				return true;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) { TryCopy(item, map, out object e); list.Add(e); }
				copy = list;
				return true;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) && !(value is ICollection);
		}
	}
}
