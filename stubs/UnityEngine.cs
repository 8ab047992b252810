/*
 * Stand-in for the Unity engine types the plugin and its host use: a GameObject holds components,
 * adding a behaviour runs its Awake as Unity does for an active object, and destroying one runs its
 * OnDestroy. No scene, frame loop or native object lies behind them.
 */
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    public static void Destroy(Object obj)
    {
        if (obj is MonoBehaviour behaviour)
        {
            behaviour.Send("OnDestroy");
        }
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new();
}

public class GameObject : Object
{
    private readonly List<Component> _components = new();

    public GameObject(string name)
    {
        this.name = name;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        _components.Add(component);
        (component as MonoBehaviour)?.Send("Awake");
        return component;
    }

    public T GetComponent<T>() where T : Component
    {
        foreach (var component in _components)
        {
            if (component is T found)
            {
                return found;
            }
        }
        return null;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }
}

public class MonoBehaviour : Component
{
    /// <summary>
    /// Calls the behaviour's own method of that name, public or not, as Unity's messages do.
    /// </summary>
    internal void Send(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, null);
}
