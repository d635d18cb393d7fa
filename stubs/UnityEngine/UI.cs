// Stand-in for the Unity engine, not the engine itself: the UI texts and images and the scene
// manager that the scripts in src/ call.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;
        internal readonly List<GameObject> objects = new List<GameObject>();
    }

    // LoadScene swaps the scene at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Loop.pending = sceneName;
        public static Scene GetActiveScene() => Loop.scene;
    }
}
