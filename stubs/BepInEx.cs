/*
 * Stand-in for BepInEx, the mod loader, which is not rebuilt here: the plugin attribute, the
 * plugin base class, and a config file that is really read and written, at
 * BepInEx/config/<GUID>.cfg under the current folder. Values are stored as invariant-culture text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;

        public string GUID { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin() =>
            Config = new ConfigFile(Path.Combine("BepInEx", "config", GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigFile : IEnumerable<ConfigEntryBase>
    {
        private readonly string path;
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();
        // The values found in the file, by section and key.
        private readonly Dictionary<(string, string), string> read = new Dictionary<(string, string), string>();

        public ConfigFile(string path)
        {
            this.path = path;
            var section = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()) : new string[0])
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains("="))
                    read[(section, line.Substring(0, line.IndexOf('=')).Trim())] = line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T> { File = this, Section = section, Key = key, Description = description, DefaultValue = defaultValue };
            entry.value = read.TryGetValue((section, key), out var text) ? (T)ConfigText.Parse(text, typeof(T)) : defaultValue;
            entries.Add(entry);
            return entry;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, entries.GroupBy(e => e.Section).SelectMany(g => new[] { "", $"[{g.Key}]" }
                .Concat(g.SelectMany(e => new[] { "# " + e.Description, $"{e.Key} = {ConfigText.Show(e.BoxedValue)}" }))));
        }

        internal void Changed()
        {
            if (SaveOnConfigSet)
                Save();
        }

        public IEnumerator<ConfigEntryBase> GetEnumerator() => entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ConfigEntryBase
    {
        internal ConfigFile File;
        internal string Section, Key, Description;

        public object DefaultValue { get; internal set; }
        public abstract object BoxedValue { get; set; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        internal T value;

        public T Value
        {
            get => value;
            set
            {
                if (!Equals(this.value, value))
                {
                    this.value = value;
                    File.Changed();
                }
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }
    }

    /// <summary>
    /// How a value is written as text and read back: enums by name, numbers and booleans in the
    /// invariant culture. Text that names no value of the type throws.
    /// </summary>
    internal static class ConfigText
    {
        internal static object Parse(string text, Type type) => type.IsEnum
            ? Enum.GetValues(type).Cast<object>().First(v => v.ToString() == text)
            : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

        internal static string Show(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
