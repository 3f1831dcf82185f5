// Stand-in for the Unity engine: GameObject, a named object holding a Transform and other components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transform_component;
        internal bool active_self = true;
        // A prefab or other asset: not live, sent no messages, not found by Find.
        internal bool is_asset;
        // Built inside a scene build or an Instantiate: Awake waits until that returns.
        internal bool pending_awake;
        internal bool dont_destroy_on_load;
        private string object_tag = "Untagged";
        private int object_layer;

        public GameObject(string name)
        {
            object_name = name;
            transform_component = new Transform();
            transform_component.game_object = this;
            components.Add(transform_component);
            EngineHost.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get { return transform_component; } }

        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return object_tag; }
            // Any string is stored here, while Unity throws a UnityException when the tag is not
            // defined in its tag manager.
            set { object_tag = value; }
        }

        public int layer
        {
            get { return object_layer; }
            // Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
            // for any other value.
            set { object_layer = value; }
        }

        public bool activeSelf { get { return active_self; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform_component; (object)t != null; t = t.parent_transform)
                {
                    if (!t.game_object.active_self) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            bool was = activeInHierarchy;
            active_self = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) EngineHost.ActivateTree(this);
            else EngineHost.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds the components named by [RequireComponent] first, like Unity.
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.game_object = this;
            components.Add(component);
            EngineHost.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // This object and its children, depth first; inactive ones only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            }
            foreach (Transform child in go.transform_component.children)
            {
                CollectInChildren(child.game_object, includeInactive, found);
            }
        }

        // An active live object by name, or by path "parent/child".
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.live_objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.object_name != path[path.Length - 1]) continue;
                Transform t = go.transform_component;
                int i = path.Length - 2;
                while (i >= 0 && (object)t.parent_transform != null && t.parent_transform.game_object.object_name == path[i])
                {
                    t = t.parent_transform;
                    i--;
                }
                if (i < 0 && (!rooted || (object)t.parent_transform == null)) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined just gives an empty array here, while Unity throws a
            // UnityException for it.
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineHost.live_objects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.object_tag == tag) found.Add(go);
            }
            return found.ToArray();
        }

        // Calls the named method (private ones too) on every script of this active object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    MethodInfo method = EngineHost.FindMethod(mb.GetType(), methodName, value == null ? null : value.GetType());
                    if (method == null) continue;
                    received = true;
                    EngineHost.CallMethod(mb, method, method.GetParameters().Length == 1 ? new object[] { value } : null);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
