// Stand-in for the Unity engine: scenes, loaded at the next frame; the host builds each scene's objects on sceneLoaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string n;
        internal Scene(string name) { n = name; }
        public string name => n ?? "";
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static Scene active;

        public static List<string> BuildOrder { get; } = new List<string>(); // stand-in only
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        /// <summary>
        /// An index outside BuildOrder throws here, while Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(BuildOrder[sceneBuildIndex]);
        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            pending.Add(op);
            return op;
        }

        internal static void ProcessLoads()
        {
            foreach (var op in pending.ToArray())
            {
                op.prog = 0.9f;
                if (!op.allowSceneActivation) break; // as in Unity, loads asked after a held one wait behind it
                pending.Remove(op);
                EngineLoop.Unload();
                active = new Scene(op.scene);
                op.prog = 1f;
                op.isDone = true;
                var handler = sceneLoaded;
                if (handler != null) EngineLoop.Guard(() => handler(active, LoadSceneMode.Single));
            }
        }

        internal static void Clear() { pending.Clear(); active = default; sceneLoaded = null; }
    }
}

// A namespace exists for other assemblies only through a type in it.
namespace UnityEngine.Audio { static class Placeholder { } }
