// Stand-in for the Unity engine: scene loading; the host builds a registered scene by name (Host.RegisterScene).
namespace UnityEngine
{
    // Progress rises to 0.9 over three frames and waits there until allowSceneActivation; then the scene
    // replaces the current one and isDone turns true.
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Host.loads.Add(op);
            return op;
        }
    }
}
