// Stands in for what a scene file gives the fields that no job reads: Unity never leaves a
// serialized array, list, string or [Serializable] class null, and the scene gives every object
// field the object it was linked to. Here that object is a blank child named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneFiller
{
    // Links that are empty in the scene too: the code sets them or checks them for null.
    static readonly HashSet<string> left_empty = new HashSet<string>
    {
        "back_window", "unlocked_after_lvl", "upgrade_rewarded_item", "current_button", "last_button"
    };

    public static void Fill(Component owner)
    {
        Fill(owner, owner.gameObject, 0);
    }

    static void Fill(object target, GameObject holder, int depth)
    {
        foreach (FieldInfo field in SerializedFields(target.GetType()))
        {
            if (left_empty.Contains(field.Name)) continue;
            object value = field.GetValue(target);
            object filled = FillValue(field.FieldType, value, field.Name, holder, depth);
            if (!ReferenceEquals(filled, value)) field.SetValue(target, filled);
        }
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) yield return field;
            }
        }
    }

    static object FillValue(Type type, object value, string name, GameObject holder, int depth)
    {
        if (type == typeof(string)) return value ?? string.Empty;
        if (type.IsArray && type.GetArrayRank() == 1)
        {
            Type element = type.GetElementType();
            Array array = (Array)value ?? Array.CreateInstance(element, 0);
            for (int i = 0; i < array.Length; i++)
            {
                object item = array.GetValue(i);
                object filled = FillValue(element, item, name + "_" + i, holder, depth);
                if (!ReferenceEquals(filled, item)) array.SetValue(filled, i);
            }
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            return value ?? Activator.CreateInstance(type);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            return value != null || depth > 2 ? value : Blank(type, name, holder, depth);
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            if (value == null) value = Activator.CreateInstance(type);
            Fill(value, holder, depth + 1);
        }
        return value;
    }

    // A blank child of the holder for GameObject, Transform and component fields; other assets
    // (materials, textures, clips) stay empty.
    static object Blank(Type type, string name, GameObject holder, int depth)
    {
        Type component = type;
        if (component == typeof(Renderer)) component = typeof(MeshRenderer);
        if (component == typeof(Collider)) component = typeof(BoxCollider);
        if (component != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(component) || component.IsAbstract || component == typeof(Component)))
            return null;
        GameObject go = new GameObject(name);
        go.transform.SetParent(holder.transform, false);
        if (component == typeof(GameObject)) return go;
        if (component == typeof(Transform)) return go.transform;
        Component made = go.AddComponent(component);
        // A blank camera draws nothing and must not become Camera.main.
        if (made is Camera) ((Camera)made).enabled = false;
        // A blank holding a script is a placeholder the code switches on when it uses it.
        if (made is MonoBehaviour)
        {
            Fill(made, go, depth + 1);
            go.SetActive(false);
        }
        return made;
    }
}
