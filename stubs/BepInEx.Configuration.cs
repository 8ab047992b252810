/*
 * Stand-in for BepInEx's settings file: Bind takes an entry's value from the file where the file
 * holds its section and key, else the default, and writes the file again with every entry bound so
 * far, its description and its value, for a user to find and edit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BepInEx.Configuration;

/// <summary>
/// Values read from the file go through Convert.ChangeType and throw if they don't parse, where
/// BepInEx keeps the default.
/// </summary>
public sealed class ConfigFile
{
    private readonly string _path;
    private readonly Dictionary<(string Section, string Key), string> _read = new();
    private readonly List<(string Section, string Key, string Description, Func<object> Value)> _entries = new();

    public ConfigFile(string path)
    {
        _path = path;
        if (!File.Exists(path))
        {
            return;
        }
        var section = "";
        foreach (var raw in File.ReadAllLines(path))
        {
            var line = raw.Trim();
            var equals = line.IndexOf('=');
            if (line.StartsWith('[') && line.EndsWith(']'))
            {
                section = line[1..^1].Trim();
            }
            else if (!line.StartsWith('#') && equals > 0)
            {
                _read[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
            }
        }
    }

    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        var entry = new ConfigEntry<T>(_read.TryGetValue((section, key), out var text)
            ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
            : defaultValue);
        _entries.Add((section, key, description, () => entry.Value));
        Save();
        return entry;
    }

    private void Save()
    {
        var text = new StringBuilder();
        string section = null;
        foreach (var entry in _entries)
        {
            if (entry.Section != section)
            {
                section = entry.Section;
                text.AppendLine($"[{section}]").AppendLine();
            }
            text.AppendLine($"## {entry.Description}")
                .AppendLine($"{entry.Key} = {Convert.ToString(entry.Value(), CultureInfo.InvariantCulture)}")
                .AppendLine();
        }
        Directory.CreateDirectory(Path.GetDirectoryName(_path));
        File.WriteAllText(_path, text.ToString());
    }
}

public sealed class ConfigEntry<T>
{
    private T _value;

    internal ConfigEntry(T value)
    {
        _value = value;
    }

    public event EventHandler SettingChanged;

    public T Value
    {
        get => _value;
        // Setting a new value raises SettingChanged but doesn't rewrite the file, unlike BepInEx,
        // which by default saves on every change.
        set
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
            {
                return;
            }
            _value = value;
            SettingChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
