/*
 * Stand-in for BepInEx's log source: each message goes to the console with its level and source.
 */
using System;

namespace BepInEx.Logging;

public sealed class ManualLogSource
{
    private readonly string _sourceName;

    public ManualLogSource(string sourceName)
    {
        _sourceName = sourceName;
    }

    public void LogWarning(object data) => Log("Warning", data);

    public void LogError(object data) => Log("Error", data);

    private void Log(string level, object data) => Console.WriteLine($"[{level}: {_sourceName}] {data}");
}
