// Stand-in for UnityEngine.SceneManagement (Unity engine): the one scene's root objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
    }
}
