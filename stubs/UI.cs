// A plain stand-in for Unity's UI (UnityEngine.UI), TextMesh Pro (TMPro) and scene loading
// (UnityEngine.SceneManagement): only what this game calls. UnityStandIn.Host does the loading.
using UnityStandIn;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Material material { get; set; }
        public Color color { get; set; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// As in the engine, a load asked for during a frame takes effect at that frame's end.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.requestedScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
