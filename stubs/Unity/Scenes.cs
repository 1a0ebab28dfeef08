// A stand-in for the Unity engine: scenes that the host registers by name, loaded and unloaded by the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public event Action<AsyncOperation> completed;

        /// <summary>
        /// Unity's AsyncOperation also reports progress and isDone and can hold activation back;
        /// here the operation only fires completed once Process has run it.
        /// </summary>
        internal void Complete()
        {
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, bool load, bool single, AsyncOperation op)> pending = new List<(string, bool, bool, AsyncOperation)>();
        internal static string building;

        /// <summary>The loaded scenes, the first one being the active scene.</summary>
        public static readonly List<string> loaded = new List<string>();

        internal static string activeName
        {
            get { return loaded.Count > 0 ? loaded[0] : ""; }
        }

        /// <summary>The host tells what a scene name builds; an unknown name loads an empty scene.</summary>
        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, true, mode == LoadSceneMode.Single, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, false, false, op));
            return op;
        }

        internal static void Process()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach ((string name, bool load, bool single, AsyncOperation op) in now)
            {
                if (single || !load)
                    foreach (GameObject go in Host.objects.Where(g => !g.transform.parent && (single || g.scene == name)).ToList())
                        Host.DestroyNow(go);
                if (single)
                    loaded.Clear();
                loaded.Remove(name);
                if (load)
                {
                    loaded.Add(name);
                    building = name;
                    // Unity instead logs an error and loads nothing for a scene name it does not
                    // know.
                    builders.GetValueOrDefault(name)?.Invoke();
                    building = null;
                }
                op.Complete();
            }
        }

        internal static void Reset()
        {
            builders.Clear();
            pending.Clear();
            loaded.Clear();
        }
    }
}
