// Stand-in for the BepInEx mod loader (BepInEx, BepInEx.Configuration), which cannot be had here:
// the plug-in attributes, and the plug-in's config file with Bind reading and writing entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
            Config = new Configuration.ConfigFile(Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config", guid + ".cfg"), true);
        }

        /// <summary>The plug-in's config file, BepInEx/config/GUID.cfg under the current folder.</summary>
        public Configuration.ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition
    {
        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }

        public string Section { get; }
        public string Key { get; }
    }

    public abstract class AcceptableValueBase { }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class ConfigEntry<T>
    {
        internal ConfigEntry(T value) { Value = value; }

        public T Value { get; set; }
    }

    public class ConfigFile
    {
        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
        }

        public string ConfigFilePath { get; }

        /// <summary>
        /// Reads the entry's value from the file; where the file or the entry is missing, writes
        /// the entry with its default and description. A value that does not parse leaves the
        /// default in use.
        /// </summary>
        public ConfigEntry<T> Bind<T>(ConfigDefinition configDefinition, T defaultValue, ConfigDescription configDescription = null)
        {
            var entry = new ConfigEntry<T>(defaultValue);
            List<string> lines = File.Exists(ConfigFilePath) ? File.ReadAllLines(ConfigFilePath).ToList() : new List<string>();
            string header = "[" + configDefinition.Section + "]";
            string section = null;
            foreach (string line in lines.Select(line => line.Trim()))
            {
                if (line.StartsWith("[")) section = line;
                int equals = line.IndexOf('=');
                if (section != header || line.StartsWith("#") || equals < 0 || line.Substring(0, equals).Trim() != configDefinition.Key) continue;
                try
                {
                    entry.Value = (T)Convert.ChangeType(line.Substring(equals + 1).Trim(), typeof(T), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
                return entry;
            }

            int at = lines.IndexOf(header);
            if (at < 0)
            {
                if (lines.Count > 0) lines.Add("");
                lines.Add(header);
                at = lines.Count - 1;
            }
            string value = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
            lines.InsertRange(at + 1, new[] { "", "## " + configDescription?.Description, "# Setting type: " + typeof(T).Name,
                "# Default value: " + value, configDefinition.Key + " = " + value });
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllLines(ConfigFilePath, lines);
            return entry;
        }
    }
}
