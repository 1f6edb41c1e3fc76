// Stand-in for Unity's engine (UnityEngine.SceneManagement, AsyncOperation and UnityEngine.Advertisements).
// Scenes are not written: loading one only completes and logs its name. Ads show nothing.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress rises to 0.9 over frames; while activation is held back it stays there, then completes.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            void Tick()
            {
                if (op.progress < 0.9f) op.progress = System.Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    op.progress = 1f; op.isDone = true;
                    Debug.Log("[Scene] loaded " + sceneName);
                    return;
                }
                Host.After(0, true, Tick);
            }
            Host.After(0, true, Tick);
            return op;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; Debug.Log("[Ads] initialize " + gameId + (testMode ? " (test mode)" : "")); }
        public static bool IsReady() => isInitialized;
        public static void Show() => Show("video");
        public static void Show(string placementId) => Debug.Log("[Ads] show " + placementId);
    }
}
