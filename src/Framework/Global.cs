/*
 * Acts as the game-wide service locator and scene coordinator. A Global component comes from its
 * own additive scene loaded before the first scene, survives scene loads, and is reached through
 * the static Instance property. Services are cached by type in a dictionary, filled from child
 * components in Awake, looked up or lazily created on demand, and purged of destroyed entries
 * after every scene load. Stage changes track two scene names, the content scene and the game-mode
 * scene, unload what the new target no longer needs and load the rest additively. A coroutine then
 * activates the content scene and fires the game-mode callbacks, while data assets and float
 * config variables are read by key from serialized tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace NEON.Framework
{
    public class Global : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; during play Instance throws while this is still null, so the statics must
        /// not be used before Global's Awake has run.
        /// </summary>
        private static Global _inst;
        /// <summary>
        /// Set when Global is destroyed and never cleared here; afterwards Instance, GetService and
        /// UnloadService return null or do nothing instead of touching the destroyed object.
        /// </summary>
        public static bool ApplicationIsQuitting;
        /// <summary>
        /// Keeps ChangeStage&lt;T&gt; calls from overlapping; set when a change starts and cleared
        /// only when the loading coroutine finishes.
        /// </summary>
        private static bool changingStage;

        /// <summary>
        /// Item1 is the current content scene name, Item2 the current game-mode scene name; an
        /// empty string means none is known yet, and both may name the same scene.
        /// </summary>
        private static (string, string) curScenes = ("", "");
        private static Camera _UICamera;

        /// <summary>
        /// Keyed by the requested type or, for registration and Awake, by the object's own runtime
        /// type; destroyed entries stay until CheckServices removes them.
        /// </summary>
        private readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        protected GameMode _gameMode;
        private GameState _Gamestate;
        private PlayerState _playerState;

        [DrawWithUnity]
        public DataAssetDict DataAssets;

        public List<GameModeScenes> GameModes;

        public GlobalVar GlobalVars;

        public static UnityAction<GameMode> OnSwitchedGameMode;

        /// <summary>
        /// Outside play mode it searches the open scenes instead of using the cached instance, so
        /// editor code can read data without Awake having run.
        /// </summary>
        public static Global Instance
        {
            get
            {
                if (ApplicationIsQuitting)
                {
                    Debug.LogWarning("Application is quitting, won't create global instance anymore");
                    return null;
                }

                if (!Application.isPlaying)
                {
                    Debug.Log("Accessing global in editor");
                    return FindObjectOfType<Global>();
                }

                if (_inst == null) throw new NullReferenceException("Global not ready, do not call global from awake");

                return _inst;
            }
        }

        public static GameMode GameMode => Instance._gameMode;

        /// <summary>
        /// Resolved through GetService on first use, and again whenever the cached field compares
        /// equal to null.
        /// </summary>
        public static GameState Gamestate
        {
            get
            {
        
                if(Instance._Gamestate==null)
                    Instance._Gamestate = GetService<GameState>();
                return Instance._Gamestate;
            }
        }

        public static PlayerState PlayerState => GetPlayerState<PlayerState>();

        public static Camera UICamera
        {
            get
            {
                // Built once on demand and reused; if the camera is destroyed, the next access
                // builds a new one.
                if (_UICamera)
                    return _UICamera;
                // Clears depth only, renders just the UI layer and uses depth 1, so it draws the
                // UI over cameras with lower depth without erasing their image.
                _UICamera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
                _UICamera.clearFlags = CameraClearFlags.Depth;
                _UICamera.cullingMask = LayerMask.GetMask("UI");
                _UICamera.orthographic = true;
                _UICamera.orthographicSize = 36f;
                _UICamera.depth = 1f;
                _UICamera.useOcclusionCulling = false;
                _UICamera.allowHDR = true;
                _UICamera.allowMSAA = false;
                return _UICamera;
            }
        }

        /// <summary>
        /// Runs before the first scene loads; loading the Global scene additively brings in the
        /// Global object, whose Awake sets the instance. Skipped when that scene is already loaded.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void InitGlobal()
        {
            if (!SceneHelper.isSceneLoaded("Global"))
                SceneManager.LoadScene("Global", LoadSceneMode.Additive);
        }


        /// <summary>
        /// Also records this mode's game-mode scene in curScenes.Item2, so a later
        /// ChangeStage&lt;T&gt; to the same mode keeps that scene loaded.
        /// </summary>
        public void SetGameMode(GameMode gamemode)
        {
            if (_gameMode != null) Debug.Log("Game mode was replaced, this probably is not a good thing");

            _gameMode = gamemode;
            curScenes.Item2 = getSceneNameFromGameMode(gamemode.GetType());
        }

        [Obsolete("Global should be loaded by global scene, not by code anymore")]
        private static Global CreateGlobal()
        {
            return new GameObject("Global").AddComponent<Global>();
        }

        public static void UnloadService(Type t)
        {
            if (!ApplicationIsQuitting)
                Instance._services.Remove(t);
        }

        /// <summary>
        /// Destruction of the Global object is treated as application shutdown, switching the
        /// statics into their null-returning mode.
        /// </summary>
        public void OnDestroy()
        {
            ApplicationIsQuitting = true;
        }

        public static T GetDataAsset<T>(string key) where T : ScriptableObject
        {
            if (Instance == null)
            {
                Debug.Log("!!!!!!");
                return null;
            }
            // The cast is a hard cast: an asset stored under the key with another type throws
            // instead of returning null.
            if (Instance.DataAssets.TryGetValue(key, out var asset))
                return (T) asset;
            return null;
        }

        /// <summary>
        /// Lookup order: a cached entry that is still alive, then a component on Global's own
        /// children, then a new GameObject named after the type with that component added.
        /// </summary>
        public static Service GetService(Type type)
        {
            if (ApplicationIsQuitting)
                return null;
            if (Instance._services.TryGetValue(type, out var service) && service != null) return service;
            service = Instance.GetComponentInChildren(type) as Service;
            if (service != null)
            {
                Instance._services[type] = service;
                return service;
            }

            // Persistent services are parented under Global so they are kept across scene loads
            // with it; other services are left at the scene root.
            service = new GameObject(type.ToString(), type)
            {
                transform =
                {
                    parent = type.IsSubclassOf(typeof(PersistentService)) ? Instance.transform : null
                }
            }.GetComponent(type) as Service;
            Instance._services[type] = service;
            return service;
        }

        /// <summary>
        /// Same order as GetService(Type), except that the second step searches all loaded scenes
        /// with FindObjectOfType rather than only Global's children, and a lazily created service
        /// is logged.
        /// </summary>
        public static T GetService<T>() where T : Service
        {
            if (ApplicationIsQuitting)
                return null;
            if (Instance._services.TryGetValue(typeof(T), out var service) && service != null) return service as T;

            service = FindObjectOfType<T>();
            if (service != null)
            {
                Instance._services[typeof(T)] = service;
                return service as T;
            }

            service = new GameObject(typeof(T).ToString(), typeof(T))
            {
                transform =
                {
                    parent = typeof(T).IsSubclassOf(typeof(PersistentService)) ? Instance.transform : null
                }
            }.GetComponent<T>();
            Instance._services[typeof(T)] = service;
            Debug.Log($"Lazy Creating Service {typeof(T)}");
            return service as T;
        }

        /// <summary>
        /// The first registration wins: a later service with the same runtime type is ignored, even
        /// if the stored one has been destroyed but not yet purged.
        /// </summary>
        public static void RegisterService(Service s)
        {
            if (!Instance._services.ContainsKey(s.GetType()))
            {
                Instance._services[s.GetType()] = s;
            }
        }

        private void CheckServices()
        {
            // Walks backward by index so that removing the current pair does not shift the pairs
            // still to visit; a destroyed Unity object tests false and is removed.
            for (var i = _services.Count - 1; i >= 0; i--)
            {
                var p = _services.ElementAt(i);
                if (p.Value) continue;
                Debug.Log($"removing null service reference {p.Key}");
                _services.Remove(p.Key);
            }

            Debug.Log("services checked");
        }

        /// <summary>
        /// Hooked to sceneLoaded in Awake, so the service table is purged after every scene load,
        /// additive ones included.
        /// </summary>
        private void OnSceneChanged(Scene now, LoadSceneMode mode)
        {
            CheckServices();
        }

        /// <summary>
        /// Child services are registered before the first purge; two children with the same runtime
        /// type overwrite each other, and the last one wins.
        /// </summary>
        protected void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _inst = this;
            SceneManager.sceneLoaded += OnSceneChanged;
            foreach (var p in GetComponentsInChildren<Service>())
                _services[p.GetType()] = p;
            CheckServices();
        }

        /// <summary>
        /// A null key logs an error and returns 0, ignoring fallback; a missing config asset or key
        /// returns fallback. Example: Variable("speed", 5) with no GlobalVars asset returns 5.
        /// </summary>
        public static float Variable(string key, float fallback = 0)
        {
            if (key == null)
            {
                Debug.LogError("key is null");
                return 0;
            }

            if (Instance.GlobalVars == null)
                return fallback;
            if (Instance.GlobalVars.values.TryGetValue(key, out var value))
                return value;
            Debug.Log("Global variable : " + key + " not set, consider adding it to the config");
            return fallback;
        }

        /// <summary>
        /// The state is fetched as the base PlayerState service and then cast, so asking for a
        /// subtype returns null unless the stored object is that subtype.
        /// </summary>
        public static T GetPlayerState<T>() where T : PlayerState
        {
            if (Instance == null)
                return null;
            if (Instance._playerState == null)
                Instance._playerState = GetService<PlayerState>();
            return Instance._playerState as T;
        }

        [Obsolete]
        public void setPlayerState(PlayerState psinst)
        {
            if (_playerState != null)
                Debug.Log("Player state was replaced, this probably is not a good thing");
            _playerState = psinst;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void BootStrap()
        {
        }

        public delegate void StageChangeEvent(Type type, string sceneName);

        public static event StageChangeEvent OnChangeStageBegin;

        /// <summary>
        /// Waits until every passed operation and the new content load report isDone, logging mean
        /// progress each frame; for example, two operations at 0.5 and 1.0 log 0.75.
        /// </summary>
        private static IEnumerator ChangeStage(string NewContentScene, params AsyncOperation[] asyncs)
        {
            var contentLoad = SceneManager.LoadSceneAsync(NewContentScene, LoadSceneMode.Additive);
            var allWaits = asyncs.Append(contentLoad).ToList();
            while (!allWaits.All(asy => asy.isDone))
            {
                Debug.Log($"loading {allWaits.Count} scenes, percent : {allWaits.Sum(s => s.progress) / allWaits.Count}");
                yield return 0;
            }

            SceneManager.SetActiveScene(
                SceneManager.GetSceneByName(NewContentScene)); //Need to set new scene to active to lightmap right
            Debug.Log("done");
            // The stage flag is cleared and Item1 updated before the purge and the callbacks, so a
            // handler can already start another change.
            changingStage = false;
            curScenes.Item1 = NewContentScene;
            Instance.CheckServices();
            // GameMode is read only after loading finishes, so a mode set while the new scenes
            // loaded is the one notified.
            GameMode.OnGameModeLoaded.Invoke();
            OnSwitchedGameMode?.Invoke(GameMode);
            yield return new WaitForSecondsRealtime(0.3f); // pausing the first frame of new content
        }

        /// <summary>
        /// Entries match by exact type; a subclass of a listed mode does not match.
        /// </summary>
        private static string getSceneNameFromGameMode<T>() where T : GameMode
        {
            return Instance.GameModes
                .Find(s => (Type) s.GameMode == typeof(T)).sceneName;
        }

        private static string getSceneNameFromGameMode(Type type)
        {
            return Instance.GameModes
                .Find(s => (Type) s.GameMode == type).sceneName;
        }

        /// <summary>
        /// Same mode scene as now: only the old content scene is unloaded, and only if it is
        /// separate. Different mode: the old mode is notified, the old content and mode scenes are
        /// unloaded (once if they are the same), and the new mode scene is loaded unless it doubles
        /// as the content scene. Example: ("Level1","Combat") changing to content "Menu" whose mode
        /// scene is also "Menu" unloads Level1 and Combat, and the coroutine loads Menu, ending at
        /// ("Menu","Menu").
        /// </summary>
        public static void ChangeStage<T>(string NewContentScene) where T : GameMode
        {
            // A call made while a change is in progress is dropped, not queued.
            if (changingStage)
                return;
            changingStage = true;
            // Fires before any unload starts, so listeners still see the old scenes.
            OnChangeStageBegin?.Invoke(typeof(T), NewContentScene);
            var gameModeScene = getSceneNameFromGameMode<T>();
            var UnloadScenes = new List<AsyncOperation>();
            if (curScenes.Item2 == gameModeScene)
            {
                if (curScenes.Item2 != curScenes.Item1 && curScenes.Item1 != "")
                    UnloadScenes.Add(SceneManager.UnloadSceneAsync(curScenes.Item1));
            }
            else
            {
                GameMode.OnGameModeUnload?.Invoke();
                if (curScenes.Item2 != curScenes.Item1)
                {
                    if (curScenes.Item1 != "")
                        UnloadScenes.Add(SceneManager.UnloadSceneAsync(curScenes.Item1));
                    if (curScenes.Item2 != "")
                        UnloadScenes.Add(SceneManager.UnloadSceneAsync(curScenes.Item2));
                }
                else
                {
                    if (curScenes.Item2 != "")
                        UnloadScenes.Add(SceneManager.UnloadSceneAsync(curScenes.Item2));
                }

                // The load of the new mode scene joins the unloads in the list the coroutine waits
                // on.
                if (gameModeScene != NewContentScene)
                    UnloadScenes.Add(
                        SceneManager.LoadSceneAsync(gameModeScene, LoadSceneMode.Additive)); //there is a gamemode

                // Item2 changes at once, while Item1 changes only when the coroutine completes.
                curScenes.Item2 = gameModeScene;
            }

            Instance.StartCoroutine(ChangeStage(NewContentScene, UnloadScenes.ToArray()));
        }

        /// <summary>
        /// If no stage change has set the content scene yet, the scene active at startup becomes
        /// it.
        /// </summary>
        private void Start()
        {
            if (curScenes.Item1 == "") curScenes.Item1 = SceneManager.GetActiveScene().name;
            Tracking.SendEvent("Game Start", null);
        }
    }
}
