// Stand-in for Unity's scene management namespace; the game loads scenes through
// Application.LoadLevelAsync, so nothing in it is called.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
