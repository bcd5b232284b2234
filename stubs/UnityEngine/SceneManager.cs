// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). The start program sets the
// build list: each scene's name with the method that fills it, the stand-in for a scene file.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static (string name, Action fill)[] buildList;
        static Scene active;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(buildList, s => s.name == sceneName));
        public static void LoadSceneAsync(int sceneBuildIndex) => LoadScene(sceneBuildIndex);

        /// <summary>Destroys what is not kept, fills the scene, then sends its Awake and OnEnable.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.roots.Where(g => !g.kept).ToList().ForEach(Engine.Destroy);
            Engine.loading = true;
            buildList[sceneBuildIndex].fill();
            Engine.loading = false;
            active = new Scene { name = buildList[sceneBuildIndex].name, buildIndex = sceneBuildIndex };
            Engine.roots.ToList().ForEach(Engine.Sync);
        }
    }
}
