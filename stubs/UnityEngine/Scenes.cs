// Stand-in for Unity's SceneManager: LoadScene replaces the scene's objects, except those kept by
// DontDestroyOnLoad, with the scene that the host registered under that name.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);

		public static Scene GetActiveScene() => new Scene { name = Host.ActiveScene };
	}
}
