// Stands in for Unity's scene management: scenes are builders the host registers with Engine.AddScene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		// At the end of the frame when called during one, at once otherwise.
		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.activeScene };
		}
	}
}
