// Stand-in for Unity's SceneManager and AsyncOperation: the host lays out scenes through Engine.sceneLoader.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal void Finish() { isDone = true; progress = 1f; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the current frame (or of the next one, if called between frames) every object goes and
        // Engine.sceneLoader lays out the scene; the operation is done then.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneBuildIndex, op);
            return op;
        }
    }
}
