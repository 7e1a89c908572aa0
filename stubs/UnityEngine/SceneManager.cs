// Stand-in for Unity's SceneManagement: one scene, reloaded through the host's last builder: not Unity.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => "Main";
		public int buildIndex => 0;
		public bool isLoaded => true;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene();
		// Reloads at the end of the frame, as Unity loads scenes after the frame.
		public static void LoadScene(int sceneBuildIndex) => EngineHost.ReloadScene();
		public static void LoadScene(string sceneName) => EngineHost.ReloadScene();
	}
}
