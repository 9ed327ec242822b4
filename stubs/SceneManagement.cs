// A plain stand-in for the Unity engine's scene loading, which can't run here: scenes are not
// written, so loading one only changes which is active, at the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene activeScene;
        private static readonly List<(string sceneName, AsyncOperation load)> pending =
            new List<(string sceneName, AsyncOperation load)>();

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation load = new AsyncOperation();
            pending.Add((sceneName, load));
            return load;
        }

        internal static void FinishLoads()
        {
            foreach ((string sceneName, AsyncOperation load) in pending)
            {
                activeScene = new Scene { name = sceneName };
                load.isDone = true;
            }
            pending.Clear();
        }
    }
}
