// Stand-in for the Unity engine (not the engine itself): scene loading through the loaders the host registers.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public static class SceneManager
	{
		// Loads at the start of the next frame, as Unity: the current scene's objects go first (Single)
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!Engine.scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Engine.pendingScene = sceneName;
			Engine.pendingAdditive = mode == LoadSceneMode.Additive;
		}
	}
}
