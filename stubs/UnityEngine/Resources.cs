// Stand-in for the Unity engine (UnityEngine): Resources.Load from a folder of text assets, with blank placeholders for the prefabs and art that are not there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return (byte[])data.Clone(); } }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// UNITY_RESOURCES_DIR if set, else the Resources folder next to the program.
		static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNITY_RESOURCES_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = Root + "|" + path + "|" + type.FullName;
			if (loaded.TryGetValue(key, out Object asset) && !Object.IsGone(asset)) return asset;
			asset = type == typeof(Object) || type == typeof(TextAsset) ? LoadText(path) : null;
			if (asset == null) asset = Blank(path, type);
			loaded[key] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload) { }

		internal static void ClearCache() { loaded.Clear(); }

		static TextAsset LoadText(string path)
		{
			foreach (string extension in textExtensions)
			{
				string file = Path.Combine(Root, path + extension);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		static Type ArtFolderType(string path)
		{
			string folder = path.Split('/')[0].TrimEnd('s');
			foreach (Type art in new[] { typeof(Font), typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(Material), typeof(Shader) })
				if (string.Equals(art.Name, folder, StringComparison.OrdinalIgnoreCase)) return art;
			return null;
		}

		// A missing prefab is an inactive template placeholder (its components come by the placeholder rules); missing art is a blank asset.
		static Object Blank(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				// Asked for no type, a missing asset in a folder named after an art type (Fonts/, Sprites/...) is
				// blank art of that type; anything else is taken for a prefab.
				if (type == typeof(Object)) return Load(path, ArtFolderType(path) ?? typeof(GameObject));
				return Placeholders.NewObject(name, true);
			}
			if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			if (type == typeof(TextAsset)) return new TextAsset(new byte[0]) { name = name };
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			Object blank = (Object)Activator.CreateInstance(type);
			blank.name = name;
			return blank;
		}
	}
}
