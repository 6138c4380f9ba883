// Stand-in for the engine's scene loading (UnityEngine.SceneManagement). A load happens at the end
// of the frame through Engine.LoadScene; an async load reports progress rising to 0.9 over three
// frames and switches once allowSceneActivation is true.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        internal int frames;

        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int activeIndex = -1;
        private static int pending = -1;
        private static AsyncOperation pendingAsync;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            // A second async load started before the first switches replaces it, so the first
            // operation never completes. Unity queues them and runs each in turn.
            pendingAsync = new AsyncOperation { sceneIndex = sceneBuildIndex };
            return pendingAsync;
        }

        internal static void Advance()
        {
            if (pendingAsync != null)
            {
                AsyncOperation operation = pendingAsync;
                operation.frames++;
                operation.progress = Mathf.Min(0.9f, operation.frames * 0.3f);
                if (operation.allowSceneActivation && operation.progress >= 0.9f)
                {
                    pendingAsync = null;
                    Engine.LoadScene(operation.sceneIndex);
                    operation.progress = 1f;
                }
            }
            if (pending >= 0)
            {
                int index = pending;
                pending = -1;
                Engine.LoadScene(index);
            }
        }

        internal static void Clear()
        {
            activeIndex = -1;
            pending = -1;
            pendingAsync = null;
        }
    }
}
