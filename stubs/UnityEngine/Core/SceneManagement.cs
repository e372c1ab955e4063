// Stand-in for UnityEngine.SceneManagement (Unity engine core): scenes built in code by host-registered builders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    // One scene (or the prefab store / the limbo of clones under construction). Not live while building.
    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool loaded;
        internal bool building;
        internal readonly bool store;

        internal SceneData(string name, bool store = false)
        {
            this.name = name;
            this.store = store;
        }

        internal bool live => loaded && !building && !store;

        // Clones are assembled here before they reach their scene.
        internal static readonly SceneData Limbo = new SceneData("(limbo)", true);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var g in Lifecycle.objects)
                if (!g.destroyed && g.sceneData == data && g.transform.parentTransform == null)
                    list.Add(g);
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly Stack<SceneData> building = new Stack<SceneData>();
        static readonly List<(bool load, string name, LoadSceneMode mode, SceneData unload, AsyncOperation op)> pending =
            new List<(bool, string, LoadSceneMode, SceneData, AsyncOperation)>();
        static SceneData active, dontDestroy, prefabs;

        // Fires once per loaded scene, after its objects' Awake/OnEnable.
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // (host) name -> method that creates the scene's objects. Objects it creates land in that scene;
        // their Awake/OnEnable run after it returns.
        public static void AddScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene(active);

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in loaded)
                if (s.name == name)
                    return new Scene(s);
            return default;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.loaded || !loaded.Contains(scene.data))
            {
                Debug.LogError($"SceneManager.SetActiveScene failed; scene '{scene.name}' is not loaded and therefore cannot be set active");
                return false;
            }
            active = scene.data;
            return true;
        }

        // Completes inside the call. Single unloads the other scenes (not the DontDestroyOnLoad one).
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Check(sceneName);
            // The builder runs and the scene is registered before this call returns; Unity's
            // LoadScene only takes effect in the next frame, so code right after the call there
            // still sees the old scenes.
            Load(sceneName, mode, mode == LoadSceneMode.Single);
        }

        // Completes at the start of the next frame step, in request order.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Check(sceneName);
            var op = new AsyncOperation();
            pending.Add((true, sceneName, mode, null, op));
            return op;
        }

        // Null for a scene that is not loaded.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            foreach (var s in loaded)
                if (s.name == sceneName && !pending.Exists(p => p.unload == s))
                {
                    var op = new AsyncOperation();
                    pending.Add((false, sceneName, default, s, op));
                    return op;
                }
            return null;
        }

        // Engine.Start: reported as a Single load and made active, but scenes the start-up hooks loaded stay.
        internal static void LoadFirst(string sceneName)
        {
            Check(sceneName);
            Load(sceneName, LoadSceneMode.Single, false);
        }

        static void Check(string sceneName)
        {
            // An unknown name throws ArgumentException in this stub, while Unity logs this message
            // as an error instead of throwing.
            if (sceneName == null || !builders.ContainsKey(sceneName))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }

        static void Load(string sceneName, LoadSceneMode mode, bool unloadOthers)
        {
            if (unloadOthers)
                foreach (var s in loaded.ToArray())
                    Unload(s);
            var data = new SceneData(sceneName) { loaded = true, building = true };
            building.Push(data);
            try
            {
                builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building.Pop();
            }
            data.building = false;
            loaded.Add(data);
            if (mode == LoadSceneMode.Single || active == null)
                active = data;
            Time.levelLoadTime = Time.now;
            foreach (var g in new Scene(data).GetRootGameObjects())
                Lifecycle.SyncTree(g);
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        h(new Scene(data), mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
        }

        static void Unload(SceneData s)
        {
            foreach (var g in new Scene(s).GetRootGameObjects())
                Lifecycle.DestroyNow(g);
            s.loaded = false;
            loaded.Remove(s);
            if (active == s)
                active = loaded.Count > 0 ? loaded[0] : null;
            Lifecycle.Compact();
        }

        // Start of a frame step: the requests made before it, in order.
        internal static void CompletePending()
        {
            var n = pending.Count;
            for (var i = 0; i < n && pending.Count > 0; i++)
            {
                var p = pending[0];
                if (p.load && !p.op.allowSceneActivation)
                {
                    p.op.progress = 0.9f; // held, like Unity, until activation is allowed
                    return;
                }
                pending.RemoveAt(0);
                if (p.load)
                    Load(p.name, p.mode, p.mode == LoadSceneMode.Single);
                else if (p.unload.loaded)
                    Unload(p.unload);
                p.op.progress = 1f;
                p.op.isDone = true;
            }
        }

        // Where `new GameObject` lands: the scene being built, else the active one (an empty
        // "Untitled" scene is made active if none is loaded yet).
        internal static SceneData CreationTarget()
        {
            if (building.Count > 0)
                return building.Peek();
            if (active == null)
            {
                active = new SceneData("Untitled") { loaded = true };
                loaded.Add(active);
            }
            return active;
        }

        internal static GameObject CreatePrefab(string name, Type[] components)
        {
            prefabs ??= new SceneData("(prefabs)", true);
            building.Push(prefabs);
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                building.Pop();
            }
        }

        internal static void MoveToDontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null)
                return;
            if (go.transform.parentTransform != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.sceneData.store)
                return;
            dontDestroy ??= new SceneData("DontDestroyOnLoad") { loaded = true };
            Lifecycle.SetScene(go, dontDestroy);
            Lifecycle.SyncTree(go);
        }

        internal static void Reset()
        {
            builders.Clear();
            loaded.Clear();
            building.Clear();
            pending.Clear();
            active = dontDestroy = prefabs = null;
            sceneLoaded = null;
        }
    }
}
