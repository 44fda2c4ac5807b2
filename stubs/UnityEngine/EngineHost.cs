// Stand-in for the Unity engine (Unity is the host and is not rebuilt): EngineHost, the host-facing side that builds scenes and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Each frame advances Time by this fixed amount, whatever real time passed, while Unity's
        /// frame time follows the clock. At 0.05, RunSeconds(1) runs 20 frames, and each frame also
        /// sleeps RealSleepPerFrameMs of real time.
        /// </summary>
        public static float FixedStep = 0.05f;
        public static int RealSleepPerFrameMs = 2;

        internal sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public double time;
        }

        private sealed class SceneEntry
        {
            public int buildIndex;
            public Action build;
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, SceneEntry> scenes = new Dictionary<string, SceneEntry>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingScene;

        public static string LoadedSceneName { get; private set; }

        internal static int LoadedSceneIndex => LoadedSceneName != null ? scenes[LoadedSceneName].buildIndex : -1;

        // Every live GameObject of the scene: each root followed by its children, in sibling order.
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                List<GameObject> all = new List<GameObject>();
                foreach (Transform root in roots)
                {
                    Collect(root, all);
                }
                return all;
            }
        }

        private static void Collect(Transform t, List<GameObject> all)
        {
            if (t.gameObjectValue.destroyed)
            {
                return;
            }
            all.Add(t.gameObjectValue);
            foreach (Transform child in t.children)
            {
                Collect(child, all);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in AllObjects)
            {
                MarkDestroyed(go);
            }
            foreach (Object asset in resources.Values)
            {
                asset.destroyed = true;
                if (asset is GameObject)
                {
                    MarkTreeDestroyed(((GameObject)asset).transform);
                }
            }
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            LoadedSceneName = null;
            Time.Restart();
            Input.Restart();
        }

        private static void MarkTreeDestroyed(Transform t)
        {
            MarkDestroyed(t.gameObjectValue);
            foreach (Transform child in t.children)
            {
                MarkTreeDestroyed(child);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes[name] = new SceneEntry { buildIndex = buildIndex, build = build };
        }

        // A GameObject registered here becomes a prefab asset: it leaves the scene, gets no messages and
        // survives scene loads. Build it inactive (or register it before activating it) so that its own
        // Awake does not run; Instantiate copies its active state.
        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null)
            {
                go.transform.Siblings().Remove(go.transform);
                go.transform.parentValue = null;
                go.assetRoot = true;
            }
            resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            Object asset;
            return resources.TryGetValue(path, out asset) ? asset : null;
        }

        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            Input.SetPointer(screenPosition, pressed);
        }

        // Calls OnApplicationPause(bool) on every live behaviour of an active object.
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                MethodInfo method = FindMethod(mb.GetType(), "OnApplicationPause");
                if (method != null && method.GetParameters().Length == 1)
                {
                    Call(mb, method, new object[] { paused });
                }
            }
        }

        public static void RunSeconds(float seconds)
        {
            double end = Time.timeDouble + seconds;
            while (Time.timeDouble + 1e-6 < end)
            {
                Step();
            }
        }

        // One frame: scene load, Start, Update, coroutines, Invoke timers, destroys, then time advances.
        public static void Step()
        {
            if (pendingScene != null)
            {
                ApplySceneLoad();
            }
            RunStarts();
            // Only Update is sent each frame here; FixedUpdate and LateUpdate, which Unity also
            // calls, are never called.
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    CallMessage(mb, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.finished && c.IsReady())
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.finished);
            RunInvokes();
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queued)
                {
                    DestroyNow(obj);
                }
            }
            Input.EndFrame();
            Time.Advance(FixedStep);
            Thread.Sleep(RealSleepPerFrameMs);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        list.Add((MonoBehaviour)c);
                    }
                }
            }
            return list;
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb.started || !mb.awoken || !mb.isActiveAndEnabled || mb.destroyed)
                    {
                        continue;
                    }
                    mb.started = true;
                    any = true;
                    MethodInfo start = FindMethod(mb.GetType(), "Start");
                    if (start == null || start.GetParameters().Length != 0)
                    {
                        continue;
                    }
                    if (typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
                    {
                        mb.StartCoroutine((IEnumerator)Call(mb, start, null));
                    }
                    else
                    {
                        Call(mb, start, null);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke pending in invokes.ToArray())
            {
                if (Time.timeDouble + 1e-5 < pending.time || !invokes.Remove(pending) || pending.owner.destroyed)
                {
                    continue;
                }
                MethodInfo method = FindMethod(pending.owner.GetType(), pending.methodName);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + pending.owner.GetType().Name + "." + pending.methodName + " couldn't be called.");
                    continue;
                }
                Call(pending.owner, method, null);
            }
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            pendingScene = name;
        }

        internal static void RequestScene(int buildIndex)
        {
            foreach (KeyValuePair<string, SceneEntry> scene in scenes)
            {
                if (scene.Value.buildIndex == buildIndex)
                {
                    RequestScene(scene.Key);
                    return;
                }
            }
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been registered.");
        }

        private static void ApplySceneLoad()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (Transform root in roots.ToArray())
            {
                if (!root.gameObjectValue.dontDestroyOnLoad)
                {
                    DestroyNow(root.gameObjectValue);
                }
            }
            LoadedSceneName = name;
            scenes[name].build();
        }

        internal static void AddRoot(Transform t)
        {
            roots.Add(t);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if ((go != null && go.isAsset) || (component != null && component.gameObject.isAsset))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                go.transform.Siblings().Remove(go.transform);
            }
            else if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
            }
            else if (component != null)
            {
                if (component is MonoBehaviour)
                {
                    MonoBehaviour mb = (MonoBehaviour)component;
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        CallMessage(mb, "OnDisable");
                    }
                    EndBehaviour(mb);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    EndBehaviour((MonoBehaviour)c);
                }
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObjectValue);
            }
            go.destroyed = true;
        }

        private static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.awoken && !mb.destroyed)
            {
                CallMessage(mb, "OnDestroy");
            }
            mb.StopAllCoroutines();
            mb.CancelInvoke();
        }

        // Runs Awake/OnEnable or OnDisable on the subtree when the object's activeInHierarchy changed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed || go.activeInHierarchy == wasActive)
            {
                return;
            }
            if (wasActive)
            {
                Deactivate(go);
            }
            else
            {
                Activate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    AwakeAndEnable((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObjectValue.activeInHierarchy)
                {
                    Activate(child.gameObjectValue);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    MonoBehaviour mb = (MonoBehaviour)c;
                    mb.StopAllCoroutines();
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObjectValue.activeSelf)
                {
                    Deactivate(child.gameObjectValue);
                }
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.enabledValue && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy || mb.gameObject.isAsset)
            {
                return;
            }
            if (mb.enabledValue && !mb.enableCalled)
            {
                mb.enableCalled = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!mb.enabledValue && mb.enableCalled)
            {
                mb.enableCalled = false;
                CallMessage(mb, "OnDisable");
            }
        }

        // The instance method of that name (public or not, declared on the type or a base type) taking
        // at most one parameter; the most derived declaration wins.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methodCache.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = method.GetParameters().Length;
                    if (method.Name == name && count <= 1 && !method.IsGenericMethodDefinition
                        && (found == null || count < found.GetParameters().Length))
                    {
                        found = method;
                    }
                }
            }
            methodCache[(type, name)] = found;
            return found;
        }

        private static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method != null && method.GetParameters().Length == 0)
            {
                Call(mb, method, null);
            }
        }

        // Calls a script method; an exception is logged (as Unity does) and does not leave the frame.
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }
    }
}
