// Stand-in for the Unity engine (not Unity): scenes. The host fills the build list with a name and a
// function that makes the scene's objects; loads happen on the next frame, unloads on a later one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager {
        /// <summary>The build list, filled by the host.</summary>
        public static readonly List<(string name, Action build)> BuildList = new List<(string, Action)>();
        static readonly List<int> loadedScenes = new List<int>();
        static readonly List<int> pending = new List<int>();
        /// <summary>The scene that objects made now belong to.</summary>
        internal static int activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount => loadedScenes.Count;
        public static int sceneCountInBuildSettings => BuildList.Count;
        public static Scene GetSceneAt(int index) => SceneOf(loadedScenes[index]);
        internal static Scene SceneOf(int buildIndex) =>
            new Scene { buildIndex = buildIndex, name = buildIndex >= 0 && buildIndex < BuildList.Count ? BuildList[buildIndex].name : "DontDestroyOnLoad" };

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => pending.Add(sceneBuildIndex);

        internal static void LoadPending() {
            foreach (int index in pending.ToList()) {
                pending.Remove(index);
                activeScene = index;
                try { BuildList[index].build(); } finally { activeScene = loadedScenes.FirstOrDefault(); }
                loadedScenes.Add(index);
                Debug.Log("[engine] scene " + BuildList[index].name + " loaded");
                sceneLoaded?.Invoke(SceneOf(index), LoadSceneMode.Additive);
            }
        }

        /// <summary>Destroys the scene's objects and completes on the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) {
            var op = new AsyncOperation();
            Host.nextFrame.Add(() => {
                foreach (var g in Host.Live().Where(g => g.transform.parent == null && g.sceneIndex == sceneBuildIndex)) Host.DestroyNow(g);
                loadedScenes.Remove(sceneBuildIndex);
                op.Complete();
            });
            return op;
        }
    }
}
