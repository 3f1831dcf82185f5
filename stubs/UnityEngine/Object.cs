// Stand-in for the Unity engine: Object, the base of everything the engine owns (null once destroyed, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string object_name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject.object_name : object_name; }
            set
            {
                if (this is Component) ((Component)this).gameObject.object_name = value;
                else object_name = value;
            }
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Like Unity, a destroyed object compares equal to null and tests false.
        public static bool operator ==(Object x, Object y)
        {
            bool x_null = (object)x == null || x.destroyed;
            bool y_null = (object)y == null || y.destroyed;
            if (x_null || y_null) return x_null && y_null;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static Object Instantiate(Object original)
        {
            return EngineClone.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return EngineClone.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineClone.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return EngineClone.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // Takes effect at the end of the frame, or t seconds of scaled time later.
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go == null) return;
            // Unity applies DontDestroyOnLoad only to root objects and warns for any other; here
            // the mark goes on the root of the given object's hierarchy, so the whole tree is
            // kept.
            go.transform.root_transform.gameObject.dont_destroy_on_load = true;
        }

        // Live components on active objects, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.live_objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if ((object)go is T) found.Add((T)(Object)go);
                foreach (Component c in go.components)
                {
                    if (c is T) found.Add((T)(Object)c);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }
    }

    // Instantiate's copy: the hierarchy, then each component's fields the way Unity serializes them,
    // with references into the copied hierarchy pointed at their copies.
    internal static class EngineClone
    {
        private class FieldCopy
        {
            public FieldInfo field;
            public bool engine;
        }

        private static readonly Dictionary<Type, List<FieldCopy>> component_fields = new Dictionary<Type, List<FieldCopy>>();
        private static readonly Dictionary<Type, List<FieldInfo>> plain_fields = new Dictionary<Type, List<FieldInfo>>();
        /// <summary>
        /// Nested [Serializable] classes are copied seven levels deep here, while Unity's
        /// serializer stops at ten.
        /// </summary>
        private const int MaxDepth = 7;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            if ((object)source == null)
            {
                // A memberwise copy, so fields holding objects, such as a Material's colour and
                // texture tables, stay shared with the original, whereas Unity's copy is
                // independent.
                Object copy = original.ShallowCopy();
                copy.object_name = original.object_name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            EngineHost.build_depth++;
            try
            {
                root = CopyTree(source, map);
                root.object_name = source.object_name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                Transform t = root.transform;
                if (!placed && (object)parent == null)
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
                if ((object)parent != null) t.SetParent(parent, false);
                if (placed)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.build_depth--;
            }
            if (EngineHost.build_depth == 0) EngineHost.AwakeDeferred();
            return original is Component ? map[original] : root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.object_name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active_self = source.active_self;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.game_object = go;
                if (c is Behaviour) ((Behaviour)copy).behaviour_enabled = ((Behaviour)c).behaviour_enabled;
                go.components.Add(copy);
                map[c] = copy;
                EngineHost.ComponentAdded(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject child_copy = CopyTree(child.gameObject, map);
                child_copy.transform.parent_transform = go.transform;
                go.transform.children.Add(child_copy.transform);
            }
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            foreach (FieldCopy copy in ComponentFields(source.GetType()))
            {
                object value;
                if (CloneValue(copy.field.FieldType, copy.field.GetValue(source), map, copy.engine, 0, out value)) copy.field.SetValue(target, value);
            }
        }

        // A script's public and [SerializeField] fields up to MonoBehaviour; for the engine's own
        // components every field that is not [NonSerialized].
        private static List<FieldCopy> ComponentFields(Type type)
        {
            List<FieldCopy> fields;
            if (component_fields.TryGetValue(type, out fields)) return fields;
            fields = new List<FieldCopy>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    fields.Add(new FieldCopy { field = f, engine = engine });
                }
            }
            component_fields[type] = fields;
            return fields;
        }

        private static List<FieldInfo> PlainFields(Type type)
        {
            List<FieldInfo> fields;
            if (plain_fields.TryGetValue(type, out fields)) return fields;
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) fields.Add(f);
                }
            }
            plain_fields[type] = fields;
            return fields;
        }

        // A [Serializable] class or struct of the game's (or the engine's) own.
        private static bool IsPlainSerializable(Type t)
        {
            if (t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsCollection(Type t)
        {
            return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        // False when Unity would not serialize the field: it keeps its constructor value.
        private static bool CloneValue(Type type, object value, Dictionary<Object, Object> map, bool engine, int depth, out object result)
        {
            result = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object mapped;
                if (value != null && map.TryGetValue((Object)value, out mapped)) result = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (IsCollection(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (type.IsArray && type.GetArrayRank() != 1) return engine;
                if (!engine && IsCollection(element)) return false;
                if (value == null) return true;
                IList source = (IList)value;
                IList copy = type.IsArray ? (IList)Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < source.Count; i++)
                {
                    object item;
                    if (!CloneValue(element, source[i], map, engine, depth, out item)) item = element.IsValueType ? Activator.CreateInstance(element) : null;
                    if (type.IsArray) copy[i] = item;
                    else copy.Add(item);
                }
                result = copy;
                return true;
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return true;
            if (IsPlainSerializable(type))
            {
                if (value == null) return true;
                if (depth >= MaxDepth) return false;
                object copy = type.IsValueType ? value : CreatePlain(type);
                foreach (FieldInfo f in PlainFields(type))
                {
                    object item;
                    if (CloneValue(f.FieldType, f.GetValue(value), map, false, depth + 1, out item)) f.SetValue(copy, item);
                }
                result = copy;
                return true;
            }
            return engine;
        }

        private static object CreatePlain(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
