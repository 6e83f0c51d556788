// Stand-in for UnityEngine.SceneManagement (Unity's scene loading): the scene is built in code by
// the start program, which sets build; a load takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;

        public GameObject[] GetRootGameObjects()
        {
            return SceneManager.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        // The start program's part: makes the scene's objects.
        public static Action build;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static int? loading;
        private static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            loading = sceneBuildIndex;
        }

        // The old scene goes, and the new one is built and woken.
        internal static void Load()
        {
            if (loading == null)
            {
                return;
            }
            foreach (GameObject root in roots.ToArray())
            {
                root.Remove();
            }
            active = new Scene { buildIndex = loading.Value };
            loading = null;
            build();
        }
    }
}
