// Stand-in for UnityEngine.SceneManagement (Unity engine): the one scene and its root objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => SceneManager.Roots.Select(t => t.gameObject).ToArray();
    }

    public static class SceneManager
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        public static Scene GetActiveScene() => default;
    }
}
