// Stand-in for the Unity engine: Component, anything attached to a GameObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every accessor here passes straight through to the owning GameObject held in game_object.
    /// </summary>
    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject { get { return game_object; } }

        public Transform transform { get { return game_object.transform; } }

        public string tag
        {
            get { return game_object.tag; }
            set { game_object.tag = value; }
        }

        public T GetComponent<T>()
        {
            return game_object.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return game_object.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return game_object.GetComponentsInChildren<T>(false);
        }
    }
}
