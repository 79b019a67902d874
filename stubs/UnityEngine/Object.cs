// Stand-in for the engine's UnityEngine.Object: identity, the destroyed-object null test,
// Instantiate as a deep copy of the object tree, Destroy and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            // A non-Object argument becomes null here, so a destroyed object equals any such
            // argument; the engine's Equals returns false for any argument that is not an Object.
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b))
            {
                return !Alive(a) && !Alive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            IEnumerable<Object> found;
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                found = Engine.SceneObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            }
            else
            {
                found = Engine.SceneObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components)
                    .Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    .Cast<Object>();
            }
            List<Object> list = found.ToList();
            Array array = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                array.SetValue(list[i], i);
            }
            return (Object[])array;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        // Called on the copy made by Instantiate for objects that are not part of a scene tree.
        internal virtual Object ShallowCopy()
        {
            // A memberwise copy shares reference fields with the original and keeps the original's
            // name, while the engine deep-copies serialized fields and appends "(Clone)" to the
            // name.
            Object copy = (Object)MemberwiseClone();
            typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, nextId++);
            return copy;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        /// <summary>
        /// These values differ from the engine's, where DontSave is 52 and HideAndDontSave is 61,
        /// and where flags 16 and 32 also exist; code that tests these flags by number gets
        /// different results here.
        /// </summary>
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13
    }

    // Instantiate: copies the GameObject tree with its components; fields are copied the way the
    // engine serializes them, references inside the tree point into the copy.
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                return original.ShallowCopy();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copyRoot = CopyTree(sourceRoot, null, map);
            copyRoot.name = sourceRoot.name + "(Clone)";
            Transform t = copyRoot.transform;
            t.localPosition = position ?? sourceRoot.transform.position;
            t.localRotation = rotation ?? sourceRoot.transform.rotation;
            t.localScale = sourceRoot.transform.localScale;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                    FillDefaults(pair.Value, from.GetType(), 0);
                }
            }
            Engine.AddToScene(copyRoot);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf_ = source.activeSelf;
            if (parent != null)
            {
                copy.transform.AttachTo(parent);
                copy.transform.localPosition = source.transform.localPosition;
                copy.transform.localRotation = source.transform.localRotation;
                copy.transform.localScale = source.transform.localScale;
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(nc);
                    map[c] = nc;
                }
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // As the engine deserializes a script: serialized strings, lists, arrays and serializable
        // classes are never null.
        internal static void FillDefaults(object target, Type type, int depth)
        {
            for (Type t = type; t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        if (ft == typeof(string))
                        {
                            value = string.Empty;
                        }
                        else if (ft.IsArray)
                        {
                            value = Array.CreateInstance(ft.GetElementType(), 0);
                        }
                        else if (depth < 7)
                        {
                            // Nested instances are not created at depth 7 or below, which is a
                            // lower cut-off than the engine's serialization depth limit of 10, so
                            // deeper null fields stay null here.
                            value = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                                ? Activator.CreateInstance(ft, true)
                                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
                        }
                        f.SetValue(target, value);
                    }
                    if (value != null && ft.IsClass && ft != typeof(string) && !ft.IsArray && !(value is IList))
                    {
                        FillDefaults(value, ft, depth + 1);
                    }
                }
            }
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsEngineType(t) ? f.IsDefined(typeof(NonSerializedAttribute)) : !Serialized(f))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map, IsEngineType(t)));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
            {
                return false;
            }
            Type ft = f.FieldType;
            if (ft.IsArray)
            {
                ft = ft.GetElementType();
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                ft = ft.GetGenericArguments()[0];
            }
            return ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || ft.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    dst.SetValue(CopyValue(src.GetValue(i), map, engine), i);
                }
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    dst.Add(CopyValue(item, map, engine));
                }
                return dst;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !engine && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object dst = Activator.CreateInstance(t);
                CopyFields(value, dst, t, map);
                return dst;
            }
            return value;
        }
    }
}
