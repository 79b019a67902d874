// Stand-in for the engine's player loop, for the host program (example/) and the tests: the
// loaded scene, the lifecycle calls, Destroy, Invoke, level loading through the host's scene
// builders, and one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        internal sealed class Invocation
        {
            public readonly string methodName;
            public float time;
            public readonly float repeatRate;

            public Invocation(string methodName, float time, float repeatRate)
            {
                this.methodName = methodName;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }

        sealed class PendingDestroy
        {
            public Object target;
            public float time;
        }

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<PendingDestroy> pendingDestroy = new List<PendingDestroy>();
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        static int building;
        static string pendingLevel;
        static List<MonoBehaviour> behaviourCache;
        static List<Collider> colliderCache;
        static List<Animation> animationCache;
        static float fixedAccumulator;

        /// <summary>The unscaled length of one frame in seconds, used by Step().</summary>
        public static float frameTime = 1f / 60f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        /// <summary>Registers a scene by name; the order of registration gives the level index.</summary>
        public static void AddScene(string name, Action builder)
        {
            builders.RemoveAll(b => b.Key == name);
            builders.Add(new KeyValuePair<string, Action>(name, builder));
        }

        internal static int SceneIndex(string name)
        {
            return builders.FindIndex(b => b.Key == name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < builders.Count ? builders[index].Key : null;
        }

        /// <summary>Destroys every object, including those kept across loads, and resets the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject g in scene.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(g);
            }
            scene.Clear();
            pendingAwake.Clear();
            pendingDestroy.Clear();
            pendingLevel = null;
            quitRequested = false;
            fixedAccumulator = 0f;
            Invalidate();
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Application.loadedLevel = -1;
            Application.loadedLevelName = null;
        }

        /// <summary>Creates a prefab: a GameObject that is not in the scene and gets no lifecycle calls; Instantiate copies it into the scene.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject g = new GameObject(name, true);
            g.isPrefab = true;
            return g;
        }

        /// <summary>Loads a scene at once (Application.LoadLevel waits for the end of the frame).</summary>
        public static void LoadLevel(string name)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in scene.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
            {
                DestroyNow(g);
            }
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Time.levelStartTime = Time.time;
            Build(builders[index].Value);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && mb.Live)
                {
                    Messages.Call(mb, "OnLevelWasLoaded", index, true);
                }
            }
        }

        /// <summary>Runs a builder with every Awake held back until the builder has set up all objects, as a scene loads.</summary>
        public static void Build(Action builder)
        {
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                List<Component> awake = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (Component c in awake)
                {
                    if (c.Live && !c.awoken)
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void RequestLevel(string name)
        {
            pendingLevel = name;
        }

        /// <summary>The objects of the loaded scene (not prefabs, not destroyed).</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return scene.Where(g => !g.destroyed).ToList();
        }

        static void Invalidate()
        {
            behaviourCache = null;
            colliderCache = null;
            animationCache = null;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            if (behaviourCache == null)
            {
                behaviourCache = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            }
            return behaviourCache;
        }

        internal static List<Collider> Colliders()
        {
            if (colliderCache == null)
            {
                colliderCache = scene.SelectMany(g => g.components).OfType<Collider>().ToList();
            }
            return colliderCache;
        }

        internal static void AddToScene(GameObject go)
        {
            Transform root = go.transform.root;
            if (root.gameObject.isPrefab)
            {
                return;
            }
            foreach (GameObject g in go.Descendants(true).ToList())
            {
                if (!g.inScene)
                {
                    g.inScene = true;
                    scene.Add(g);
                }
            }
            Invalidate();
            foreach (GameObject g in go.Descendants(true).ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    ComponentAdded(c);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.inScene)
            {
                return;
            }
            Invalidate();
            if (building > 0)
            {
                pendingAwake.Add(c);
            }
            else if (c.Live && !c.awoken)
            {
                Awaken(c);
            }
        }

        static void Awaken(Component c)
        {
            c.awoken = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            Messages.Call(mb, "Awake");
            if (mb.enabled && mb.Live)
            {
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.inScene || building > 0)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (nowActive && !c.awoken && c.Live)
                {
                    Awaken(c);
                }
                else if (mb != null && mb.awoken && mb.enabled && !mb.destroyed)
                {
                    if (!nowActive)
                    {
                        mb.StopAllCoroutines();
                    }
                    Messages.Call(mb, nowActive ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (go.transform.root.gameObject.isPrefab)
            {
                foreach (GameObject g in go.Descendants(true))
                {
                    g.inScene = false;
                    scene.Remove(g);
                }
                Invalidate();
                return;
            }
            if (wasActive != go.activeInHierarchy)
            {
                ActiveChanged(go, go.activeInHierarchy);
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new PendingDestroy { target = obj, time = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (GameObject g in go.Descendants(true).Reverse().ToList())
                {
                    // Every component's OnDisable and OnDestroy still find their siblings.
                    foreach (Component c in g.components.ToList())
                    {
                        Teardown(c);
                    }
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                    g.inScene = false;
                    scene.Remove(g);
                }
                go.transform.AttachTo(null);
                Invalidate();
            }
            else if (comp != null && !(comp is Transform))
            {
                Teardown(comp);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                Invalidate();
            }
            else if (comp == null)
            {
                obj.destroyed = true;
            }
        }

        static void Teardown(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                mb.StopAllCoroutines();
                mb.invocations.Clear();
                if (mb.enabled && mb.Live)
                {
                    Messages.Call(mb, "OnDisable");
                }
                Messages.Call(mb, "OnDestroy");
            }
        }

        /// <summary>Runs one frame of unscaled length dt.</summary>
        public static void Step(float dt)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            CallStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour mb in Behaviours().ToList())
                {
                    if (mb.started && mb.enabled && mb.Live)
                    {
                        Messages.Call(mb, "FixedUpdate");
                    }
                }
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
                Time.inFixedStep = false;
            }
            CallAll("Update");
            RunCoroutines(Phase.Update);
            RunInvocations();
            if (animationCache == null)
            {
                animationCache = scene.SelectMany(g => g.components).OfType<Animation>().ToList();
            }
            foreach (Animation animation in animationCache.ToList())
            {
                animation.Advance();
            }
            CallAll("LateUpdate");
            GUI.BeginFrame();
            CallAll("OnGUI");
            GUI.EndFrame();
            RunCoroutines(Phase.EndOfFrame);
            foreach (PendingDestroy p in pendingDestroy.Where(p => p.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(p);
                if (!p.target.destroyed)
                {
                    DestroyNow(p.target);
                }
            }
            Input.EndFrame();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        public static void Step()
        {
            Step(frameTime);
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
            {
                if (mb.awoken && !mb.started && mb.enabled && mb.Live)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
            {
                if (mb.started && mb.enabled && mb.Live)
                {
                    Messages.Call(mb, message);
                }
            }
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
            {
                foreach (Coroutine c in mb.coroutines.ToList())
                {
                    if (c.Ready(phase) && (phase != Phase.Update || c.lastFrame < Time.frameCount))
                    {
                        c.Advance();
                    }
                }
            }
        }

        static void RunInvocations()
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
            {
                foreach (Invocation i in mb.invocations.ToList())
                {
                    if (i.time > Time.time || !mb.Live || !mb.invocations.Contains(i))
                    {
                        continue;
                    }
                    if (i.repeatRate >= 0f)
                    {
                        i.time += Mathf.Max(i.repeatRate, 1e-4f);
                    }
                    else
                    {
                        mb.invocations.Remove(i);
                    }
                    // A method with one parameter is still called here, with a null or default
                    // argument, unlike Unity, whose Invoke calls only methods without parameters.
                    if (!Messages.Call(mb, i.methodName))
                    {
                        Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + i.methodName + " couldn't be called.");
                    }
                }
            }
        }
    }
}
