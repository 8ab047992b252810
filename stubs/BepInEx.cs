/*
 * Stand-in for BepInEx's plugin types: the [BepInPlugin] attribute, and BaseUnityPlugin, which
 * gives each plugin a log named after it and its settings file BepInEx/config/<GUID>.cfg under the
 * working folder. Loading plugins is left to the host.
 */
using System;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public sealed class BepInPlugin : Attribute
{
    public BepInPlugin(string GUID, string Name, string Version)
    {
        this.GUID = GUID;
        this.Name = Name;
    }

    public string GUID { get; }
    public string Name { get; }
}

public abstract class BaseUnityPlugin : MonoBehaviour
{
    protected BaseUnityPlugin()
    {
        var info = GetType().GetCustomAttribute<BepInPlugin>();
        Logger = new ManualLogSource(info.Name);
        Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
    }

    protected ManualLogSource Logger { get; }
    protected ConfigFile Config { get; }
}
