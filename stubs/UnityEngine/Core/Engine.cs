// Stand-in for UnityEngine (Unity engine core): the host API that plays Unity's part (frame loop, start, reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Hooks for the other stand-ins; a throwing handler is logged and the frame goes on.
        internal static event Action OnPreUpdate;  // each frame, before scripts' Update
        internal static event Action OnFixedStep;  // after each FixedUpdate pass (the 2D physics step)
        internal static event Action OnEndOfFrame; // after LateUpdate/OnGUI, before the end-of-frame destroys
        internal static event Action OnReset;      // Engine.Reset: stand-ins clear their static state

        public static int FrameCount => Time.frames;

        // Runs every [RuntimeInitializeOnLoadMethod] of the loaded assemblies that reference Stubs (those
        // in the program's folder are loaded first): the other load types and BeforeSceneLoad before the
        // first scene, AfterSceneLoad after it. The first scene is loaded without unloading scenes loaded
        // by those hooks (e.g. "Global") and becomes the active scene.
        public static void Start(string firstScene)
        {
            LoadProgramAssemblies();
            var hooks = new List<(MethodInfo m, RuntimeInitializeLoadType when)>();
            foreach (var asm in GameAssemblies(true))
                foreach (var t in Types(asm))
                {
                    if (t.ContainsGenericParameters)
                        continue;
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a != null && m.GetParameters().Length == 0)
                            hooks.Add((m, a.loadType));
                    }
                }
            var before = new[]
            {
                RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad,
            };
            foreach (var when in before)
                foreach (var h in hooks.Where(h => h.when == when))
                    Messages.Call(null, h.m, null);
            if (SceneManager.GetSceneByName(firstScene).isLoaded)
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(firstScene));
            else
                SceneManager.LoadFirst(firstScene);
            foreach (var h in hooks.Where(h => h.when == RuntimeInitializeLoadType.AfterSceneLoad))
                Messages.Call(null, h.m, null);
        }

        // One frame of 1/60 s real time (scaled by Time.timeScale): scene-load completions, Start, the fixed
        // steps (FixedUpdate, OnFixedStep, WaitForFixedUpdate), OnPreUpdate, Update, Invoke and coroutines,
        // LateUpdate, OnGUI, OnEndOfFrame, WaitForEndOfFrame, the end-of-frame destroys.
        public static void Step()
        {
            Time.frames++;
            Time.real += Time.FrameSeconds;
            Time.delta = Time.FrameSeconds * Time.timeScale;
            Time.now += Time.delta;
            SceneManager.CompletePending();
            Lifecycle.StartPass();
            double fixedDt = Time.fixedDeltaTime;
            while (fixedDt > 0 && Time.fixedNow + fixedDt <= Time.now + 1e-9)
            {
                Time.fixedNow += fixedDt;
                Time.inFixedStep = true;
                try
                {
                    Lifecycle.TickPass(Messages.FixedUpdate);
                    Fire(OnFixedStep);
                    Scheduler.ResumeFixed();
                }
                finally
                {
                    Time.inFixedStep = false;
                }
                Lifecycle.StartPass();
            }
            Fire(OnPreUpdate);
            Lifecycle.TickPass(Messages.Update);
            Scheduler.RunInvokes();
            Scheduler.ResumeFrame();
            Lifecycle.TickPass(Messages.LateUpdate);
            Lifecycle.TickPass(Messages.OnGUI);
            Fire(OnEndOfFrame);
            Scheduler.ResumeEndOfFrame();
            Lifecycle.ProcessDestroys();
        }

        public static void Run(int frames)
        {
            for (var i = 0; i < frames; i++)
                Step();
        }

        // Steps until the condition holds (checked before each frame); false if it never did.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 20000)
        {
            for (var i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Step();
            }
            return condition();
        }

        // An object kept out of the scenes: no messages run on it or on what is parented under it.
        // Instantiate clones it into the active scene (or under the given parent), then Awake/OnEnable run.
        // To give it children without messages, create them bare, parent them, then AddComponent.
        public static GameObject CreatePrefab(string name, params Type[] components) =>
            SceneManager.CreatePrefab(name, components);

        // Leaves play mode: every object destroyed (OnDisable/OnDestroy run), scenes, builders and prefabs
        // forgotten, time back to 0, Random reseeded, PlayerPrefs cache dropped, OnReset fired; then the
        // statics of the game assemblies are reset like Unity's domain reload.
        public static void Reset()
        {
            Application.isPlaying = false;
            try
            {
                Lifecycle.Reset();
                Scheduler.Reset();
                SceneManager.Reset();
                Time.Reset();
                Random.Reset();
                PlayerPrefs.Reset();
                Cursor.visible = true;
                Fire(OnReset);
                ReloadDomain();
            }
            finally
            {
                Application.isPlaying = true;
            }
        }

        static void Fire(Action hook)
        {
            if (hook == null)
                return;
            foreach (Action h in hook.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Static fields (not readonly, not const) back to default, then the type initializers run again.
        static void ReloadDomain()
        {
            var types = GameAssemblies(false).SelectMany(Types).Where(t => !t.ContainsGenericParameters).ToList();
            foreach (var t in types)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly)
                        continue;
                    try
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                    catch (Exception)
                    {
                        // skipped
                    }
                }
            foreach (var t in types)
            {
                try
                {
                    RerunTypeInitializer(t);
                }
                catch (Exception)
                {
                    // skipped
                }
            }
        }

        // ConstructorInfo.Invoke does not run an initializer that already ran; a call from IL does.
        static void RerunTypeInitializer(Type t)
        {
            var cctor = t.TypeInitializer;
            if (cctor == null)
                return;
            var dm = new DynamicMethod("rerun_cctor", null, Type.EmptyTypes, t.Module, true);
            var il = dm.GetILGenerator();
            il.Emit(OpCodes.Call, cctor);
            il.Emit(OpCodes.Ret);
            dm.Invoke(null, null);
        }

        static readonly string StubsName = typeof(Engine).Assembly.GetName().Name;

        // Loaded assemblies that reference Stubs (not Stubs itself; test assemblies only if asked).
        static IEnumerable<Assembly> GameAssemblies(bool withTests) =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a =>
                !a.IsDynamic && a != typeof(Engine).Assembly &&
                (withTests || !a.GetName().Name.EndsWith("Tests")) &&
                a.GetReferencedAssemblies().Any(r => r.Name == StubsName));

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        // The game assembly may not be loaded yet when the host has not touched one of its types:
        // load the assemblies of the program's folder that reference Stubs.
        static void LoadProgramAssemblies()
        {
            var loadedNames = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    if (loadedNames.Contains(Path.GetFileNameWithoutExtension(path)))
                        continue;
                    using (var pe = new PEReader(File.OpenRead(path)))
                    {
                        if (!pe.HasMetadata)
                            continue;
                        var md = pe.GetMetadataReader();
                        if (!md.IsAssembly)
                            continue;
                        var refsStubs = md.AssemblyReferences.Any(h => md.GetString(md.GetAssemblyReference(h).Name) == StubsName);
                        if (!refsStubs)
                            continue;
                    }
                    Assembly.Load(AssemblyName.GetAssemblyName(path));
                }
                catch (Exception)
                {
                    // not a loadable assembly
                }
            }
        }
    }
}
