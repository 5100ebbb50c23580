// Stand-in for the Unity engine (UnityEngine.SceneManagement, with UnityEngine.AsyncOperation): scene loading by name; scenes are not written, so a load only clears the old scene's objects and records the name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation
	{
		internal AsyncOperation() { }
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager
	{
		// The first scene is the one the program starts in; its name is never asked for.
		static readonly List<string> loaded = new List<string> { "" };
		static readonly List<KeyValuePair<string, LoadSceneMode>> pendingNames = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		static string active = "";

		public static int sceneCount { get { return loaded.Count; } }
		public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
		public static Scene GetActiveScene() { return new Scene(active); }

		public static void LoadScene(string sceneName) { Apply(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation operation = new AsyncOperation();
			pendingNames.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			pendingOperations.Add(operation);
			return operation;
		}

		// At the start of the next frame: Single destroys every object not kept by DontDestroyOnLoad.
		internal static void FinishLoads()
		{
			KeyValuePair<string, LoadSceneMode>[] names = pendingNames.ToArray();
			AsyncOperation[] operations = pendingOperations.ToArray();
			pendingNames.Clear();
			pendingOperations.Clear();
			for (int i = 0; i < names.Length; i++)
			{
				Apply(names[i].Key, names[i].Value);
				operations[i].isDone = true;
			}
		}

		static void Apply(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				Lifecycle.UnloadScene();
				loaded.Clear();
				active = sceneName;
			}
			loaded.Add(sceneName);
			Placeholders.SceneLoaded(sceneName);
		}

		internal static void ResetScenes()
		{
			loaded.Clear();
			loaded.Add("");
			active = "";
			pendingNames.Clear();
			pendingOperations.Clear();
		}
	}
}
