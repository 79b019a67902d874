// Stand-in for the engine's Component, Behaviour and MonoBehaviour: coroutines, Invoke and
// messages by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObject_;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public GameObject gameObject
        {
            get { return gameObject_; }
        }

        public Transform transform
        {
            get { return gameObject_.transform; }
        }

        public override string name
        {
            get { return gameObject_ != null ? gameObject_.name : base.name; }
            set { gameObject_.name = value; }
        }

        public string tag
        {
            get { return gameObject_.tag; }
            set { gameObject_.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject_.CompareTag(tag);
        }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject_.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObject_.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject_.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject_.BroadcastMessage(methodName, value, options); }

        public Rigidbody rigidbody { get { return gameObject_.rigidbody; } }
        public Collider collider { get { return gameObject_.collider; } }
        public Renderer renderer { get { return gameObject_.renderer; } }
        public AudioSource audio { get { return gameObject_.audio; } }
        public Animation animation { get { return gameObject_.animation; } }
        public Camera camera { get { return gameObject_.camera; } }
        public Light light { get { return gameObject_.light; } }
        public ParticleSystem particleSystem { get { return gameObject_.particleSystem; } }
        public GUITexture guiTexture { get { return gameObject_.guiTexture; } }

        // True when the engine runs this component's lifecycle: it is in the loaded scene and active.
        internal bool Live
        {
            get { return !destroyed && gameObject_ != null && gameObject_.inScene && gameObject_.activeInHierarchy; }
        }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value)
                {
                    return;
                }
                enabled_ = value;
                if (awoken && Live)
                {
                    Messages.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabled_ && Live; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(this, routine, methodName);
            if (!Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList())
            {
                c.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Runs(routine)).ToList())
            {
                c.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                c.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            invocations.Add(new Engine.Invocation(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            invocations.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invocations.RemoveAll(i => i.methodName == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return invocations.Any(i => i.methodName == methodName);
        }

        public bool IsInvoking()
        {
            return invocations.Count > 0;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it
    // waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeTime;
        internal bool done;
        internal int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine)
        {
            return stack.Contains(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        // What the coroutine waits for before it can be advanced in the given phase.
        internal bool Ready(Engine.Phase phase)
        {
            if (done)
            {
                return false;
            }
            if (waitFor is WaitForSeconds)
            {
                return phase == Engine.Phase.Update && Time.time >= resumeTime;
            }
            if (waitFor is WaitForEndOfFrame)
            {
                return phase == Engine.Phase.EndOfFrame;
            }
            if (waitFor is WaitForFixedUpdate)
            {
                return phase == Engine.Phase.Fixed;
            }
            if (waitFor is Coroutine)
            {
                return phase == Engine.Phase.Update && ((Coroutine)waitFor).done;
            }
            if (waitFor is WWW)
            {
                ((WWW)waitFor).Wait();
                return phase == Engine.Phase.Update;
            }
            return phase == Engine.Phase.Update;
        }

        internal void Advance()
        {
            lastFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitFor = current;
                if (current is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                return;
            }
        }
    }

    // Calls methods by name the way the engine sends its messages (any access level, inherited
    // ones too, with no argument or one).
    static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (!cache.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                cache[key] = m;
            }
            return m;
        }

        // Calls the method on one behaviour; a method that returns IEnumerator runs as a coroutine.
        internal static bool Call(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                args = new object[] { arg };
            }
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return true;
            }
            IEnumerator routine = result as IEnumerator;
            // Any message method that returns IEnumerator starts a coroutine here, Update and
            // LateUpdate included; Unity runs only some messages, such as Start, this way and
            // reports a script error when Update is declared as a coroutine.
            if (routine != null && target.Live)
            {
                target.StartCoroutine(routine);
            }
            return true;
        }

        internal static bool Call(Behaviour target, string name)
        {
            MonoBehaviour mb = target as MonoBehaviour;
            return mb != null && Call(mb, name);
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed)
                {
                    received |= Call(mb, name, arg, true);
                }
            }
            return received;
        }
    }
}
