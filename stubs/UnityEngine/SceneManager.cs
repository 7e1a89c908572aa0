// Stand-in for Unity's SceneManagement namespace (scripts import it; nothing in it is called): not Unity.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
