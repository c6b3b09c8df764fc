// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are built by the builders registered with
// Host.RegisterScene (build index = registration order); a load happens at the start of the next frame, an unload destroys its objects.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex => Host.SceneNames.IndexOf(name);
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Host.ActiveScene };

		/// <summary>Single destroys every object not kept by DontDestroyOnLoad and makes the scene the active one.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.QueueScene(sceneName, mode);

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			if (!Host.LoadedScenes.Remove(sceneName)) throw new ArgumentException("Scene to unload is invalid");
			foreach (var go in Host.Objects.ToArray())
				if (Host.IsSceneRoot(go) && go._Scene == sceneName) Object.Destroy(go);
			return new AsyncOperation();
		}
	}
}
