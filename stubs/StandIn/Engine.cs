// The stand-in's player loop and object registry: what the Unity engine does between the scripts.
// The host (example/ and tests/) registers the scenes it can build, loads one and steps frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Object> endOfFrameDestroys = new List<Object>();
        static readonly List<(Object obj, float due)> timedDestroys = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static string pendingScene;

        /// <summary>True while the host builds a scene: Awake/OnEnable wait until the build ends, as on scene load.</summary>
        public static bool Loading { get; private set; }

        /// <summary>True while the host builds a prefab: new objects are assets, outside the scene, and get no messages.</summary>
        public static bool BuildingAsset { get; private set; }

        public static Scene ActiveScene { get; private set; } = new Scene("", -1);

        /// <summary>Exceptions thrown by scripts during engine messages; Unity logs these and carries on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Debug.Log output of the current run.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Called by Step at the start of each frame, before the scripts (the host's input for that frame).</summary>
        internal static event Action FrameStarted;

        // ---- Host API ----

        /// <summary>Registers the scene builders in build order (index 0 first).</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Forgets every object, scene, timer and setting of a previous run.</summary>
        public static void Reset()
        {
            // Ends the previous run as a quit would: every object is destroyed, so singletons see null.
            Loading = false;
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            byName.Clear();
            behaviours.Clear();
            endOfFrameDestroys.Clear();
            timedDestroys.Clear();
            scenes.Clear();
            pendingScene = null;
            Loading = false;
            BuildingAsset = false;
            ActiveScene = new Scene("", -1);
            Errors.Clear();
            Log.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            SceneManager.Reset();
            Physics2D.Reset();
            Pointer.Reset();
            Steamworks.SteamClient.Reset();
            SteamLeaderboards.instance.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            LeanTween.ResetAll();
            ResetHooks?.Invoke();
        }

        /// <summary>Other stand-ins clear their state here (Steam, input system, ...).</summary>
        public static event Action ResetHooks;

        /// <summary>Loads a registered scene now: every object not kept by DontDestroyOnLoad goes, the builder runs, then Awake/OnEnable.</summary>
        public static void LoadSceneNow(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            // An unknown name throws here, so a scene requested during a frame with an
            // unregistered name escapes from Step; Unity's SceneManager.LoadScene only logs this
            // message as an error and keeps the current scene.
            if (index < 0)
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
                if (!root.dontDestroyOnLoad)
                    DestroyNow(root);
            ActiveScene = new Scene(name, index);
            BuildScene(scenes[index].build);
            SceneManager.RaiseSceneLoaded(ActiveScene);
        }

        /// <summary>Runs a build action as a scene load: objects made inside get Awake/OnEnable after it ends.</summary>
        public static void BuildScene(Action build)
        {
            bool wasLoading = Loading;
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                Loading = wasLoading;
            }
            if (!wasLoading)
                foreach (GameObject root in roots.ToArray())
                    Awaken(root);
        }

        /// <summary>Makes a prefab: an asset outside the scene that Instantiate copies. Children made in build are parts of it.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally
            {
                BuildingAsset = was;
            }
        }

        /// <summary>Advances one frame of dt real seconds.</summary>
        public static void Step(float dt = 1f / 30f)
        {
            if (pendingScene != null)
                LoadSceneNow(pendingScene);

            Time.Advance(dt);
            HostInput.Apply();
            FrameStarted?.Invoke();
            Physics2D.UpdateTriggers();

            RunStarts();
            foreach (Behaviour b in behaviours.ToArray())
                if (b.IsAlive && b.started && b.isActiveAndEnabled && b is MonoBehaviour)
                    Messages.Call(b, "Update");

            Invokes.Run();
            Coroutines.Run(false);
            LeanTween.Tick();

            foreach (Behaviour b in behaviours.ToArray())
                if (b.IsAlive && b.started && b.isActiveAndEnabled && b is MonoBehaviour)
                    Messages.Call(b, "LateUpdate");

            Coroutines.Run(true);
            ProcessDestroys();
            Input.EndFrame();

            if (pendingScene != null)
                LoadSceneNow(pendingScene);
        }

        /// <summary>Steps frames of dt seconds until the given real time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < frames; i++)
                Step(dt);
        }

        /// <summary>Steps until the condition holds or maxSeconds of real time have passed; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1f / 30f)
        {
            for (float t = 0; t <= maxSeconds; t += dt)
            {
                if (condition())
                    return true;
                Step(dt);
            }
            return condition();
        }

        /// <summary>Quits the application: OnApplicationQuit on every script, then Application.quitting.</summary>
        public static void Quit()
        {
            // Quit only sends OnApplicationQuit and raises quitting; it destroys nothing. Unity
            // then disables and destroys every object, but here OnDisable and OnDestroy come only
            // when Reset destroys the roots.
            foreach (Behaviour b in behaviours.ToArray())
                if (b.IsAlive && b is MonoBehaviour)
                    Messages.Call(b, "OnApplicationQuit");
            Application.RaiseQuitting();
        }

        public static IEnumerable<GameObject> Roots => roots;

        // ---- Registry ----

        internal static void Register(GameObject go)
        {
            if (go.isAsset)
                return;
            roots.Add(go);
            Index(go);
        }

        static void Index(GameObject go)
        {
            if (!byName.TryGetValue(go.name, out var list))
                byName[go.name] = list = new List<GameObject>();
            list.Add(go);
        }

        static void Unindex(GameObject go, string name)
        {
            if (byName.TryGetValue(name, out var list))
                list.Remove(go);
        }

        internal static void Renamed(GameObject go, string oldName)
        {
            if (go.isAsset || go.isDestroyed)
                return;
            Unindex(go, oldName);
            Index(go);
        }

        internal static void RootRemoved(GameObject go)
        {
            roots.Remove(go);
        }

        internal static void RootAdded(GameObject go)
        {
            if (!go.isAsset)
                roots.Add(go);
        }

        internal static int RootIndex(GameObject go) => roots.IndexOf(go);

        /// <summary>A re-parented object takes its new parent's side: scene or asset.</summary>
        internal static void ParentChanged(GameObject go)
        {
            Transform parent = go.transform.parentRef;
            if (parent == null || parent.gameObjectRef.isAsset == go.isAsset)
                return;
            // Moving a scene object under an asset turns its whole subtree into asset parts and
            // drops their scripts from the loop without OnDisable or OnDestroy. Unity refuses to
            // set a parent inside a prefab asset and logs an error.
            bool toAsset = parent.gameObjectRef.isAsset;
            foreach (GameObject g in Subtree(go))
            {
                g.isAsset = toAsset;
                if (toAsset)
                {
                    Unindex(g, g.name);
                    foreach (Component c in g.components)
                        if (c is Behaviour b)
                            behaviours.Remove(b);
                }
                else
                {
                    Index(g);
                    foreach (Component c in g.components)
                        if (c is Behaviour b)
                            behaviours.Add(b);
                }
            }
            if (!toAsset && !Loading)
                Awaken(go);
        }

        /// <summary>Registers a cloned hierarchy with the scene and sends Awake/OnEnable, as Instantiate does.</summary>
        internal static void AttachClone(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                Index(g);
                foreach (Component c in g.components)
                    if (c is Behaviour b)
                        behaviours.Add(b);
            }
            if (!Loading)
                Awaken(root);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            var stack = new Stack<Transform>();
            stack.Push(go.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObjectRef;
                for (int i = t.children.Count - 1; i >= 0; i--)
                    stack.Push(t.children[i]);
            }
        }

        /// <summary>Every live scene object in hierarchy order, inactive ones too.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Subtree(root))
                    if (!go.isDestroyed)
                        yield return go;
        }

        internal static GameObject Find(string name)
        {
            if (name == null)
                return null;
            if (!name.Contains('/'))
            {
                if (!byName.TryGetValue(name, out var list))
                    return null;
                foreach (GameObject go in list)
                    if (!go.isDestroyed && go.activeInHierarchy)
                        return go;
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            if (!byName.TryGetValue(parts[^1], out var candidates))
                return null;
            foreach (GameObject go in candidates)
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentRef;
                    match = t != null && t.gameObjectRef.name == parts[i];
                }
                if (match && (!fromRoot || t.parentRef == null))
                    return go;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.isDestroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        // ---- Lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObjectRef.isAsset || c is not Behaviour b)
                return;
            behaviours.Add(b);
            if (!Loading && c.gameObjectRef.activeInHierarchy)
                AwakenComponent(b);
        }

        /// <summary>Awake and OnEnable, in hierarchy order, for every component that is now active and has not had them.</summary>
        internal static void Awaken(GameObject root)
        {
            if (root.isAsset)
                return;
            foreach (GameObject go in Subtree(root).ToArray())
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.isDestroyed && go.activeInHierarchy)
                        AwakenComponent(b);
            }
        }

        static void AwakenComponent(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour)
                    Messages.Call(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.isDestroyed && b.gameObjectRef.activeInHierarchy)
            {
                b.onEnableCalled = true;
                if (b is MonoBehaviour)
                    Messages.Call(b, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset || Loading)
                return;
            if (active)
            {
                Awaken(go);
                return;
            }
            foreach (GameObject g in Subtree(go).ToArray())
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b)
                    {
                        if (b.onEnableCalled)
                        {
                            b.onEnableCalled = false;
                            if (b is MonoBehaviour)
                                Messages.Call(b, "OnDisable");
                        }
                        if (b is MonoBehaviour mb)
                            Coroutines.StopAll(mb);
                    }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObjectRef == null || b.gameObjectRef.isAsset || Loading || !b.gameObjectRef.activeInHierarchy || !b.awoken)
                return;
            if (b.enabled && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                if (b is MonoBehaviour)
                    Messages.Call(b, "OnEnable");
            }
            else if (!b.enabled && b.onEnableCalled)
            {
                b.onEnableCalled = false;
                if (b is MonoBehaviour)
                    Messages.Call(b, "OnDisable");
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour b in behaviours.ToArray())
                {
                    if (b.started || !b.IsAlive || !b.awoken || !b.isActiveAndEnabled)
                        continue;
                    b.started = true;
                    any = true;
                    if (b is MonoBehaviour mb && Messages.Call(b, "Start", Array.Empty<object>(), true) is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
                        Coroutines.Start(mb, routine, "Start");
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                timedDestroys.Add((obj, Time.time + t));
                return;
            }
            if (obj.destroyPending)
                return;
            obj.destroyPending = true;
            endOfFrameDestroys.Add(obj);
        }

        static void ProcessDestroys()
        {
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
                if (timedDestroys[i].due <= Time.time)
                {
                    Object obj = timedDestroys[i].obj;
                    timedDestroys.RemoveAt(i);
                    ScheduleDestroy(obj, 0f);
                }
            while (endOfFrameDestroys.Count > 0)
            {
                Object[] batch = endOfFrameDestroys.ToArray();
                endOfFrameDestroys.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed)
                return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Component c:
                    DestroyComponent(c, true);
                    break;
                default:
                    obj.isDestroyed = true;
                    Messages.Call(obj, "OnDestroy");
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            GameObject[] tree = Subtree(go).ToArray();
            bool wasActive = go.activeInHierarchy;
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b && b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        if (b is MonoBehaviour && !g.isAsset)
                            Messages.Call(b, "OnDisable");
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    DestroyComponent(c, false);
            Transform t = go.transform;
            if (t.parentRef != null)
                t.parentRef.children.Remove(t);
            else
                roots.Remove(go);
            foreach (GameObject g in tree)
            {
                g.isDestroyed = true;
                Unindex(g, g.name);
            }
        }

        static void DestroyComponent(Component c, bool detach)
        {
            if (c.isDestroyed)
                return;
            if (c is Behaviour b)
            {
                if (detach && b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    if (b is MonoBehaviour)
                        Messages.Call(b, "OnDisable");
                }
                if (b is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                    if (b.awoken && !c.gameObjectRef.isAsset)
                        Messages.Call(b, "OnDestroy");
                }
                behaviours.Remove(b);
            }
            c.isDestroyed = true;
            if (detach)
                c.gameObjectRef.components.Remove(c);
        }

        // ---- Scenes ----

        internal static void RequestScene(string name) => pendingScene = name;

        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static int SceneCount => scenes.Count;

        // ---- Errors ----

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Log.Add("Exception: " + e);
            // Unity always writes exceptions to its log. Here they go only to Errors and Log, and
            // reach the console only when HostSettings.Verbose is set.
            if (HostSettings.Verbose)
                Console.Error.WriteLine(e);
        }
    }
}
