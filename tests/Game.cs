using System;
using System.IO;
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

// The stand-ins keep their state in statics, as the game does, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh game for each test: its own folder for the config file, and the bundle read anew.</summary>
static class Game
{
    public static void Prepare(string config = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "teemo-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "BepInEx", "config"));
        if (config != null) File.WriteAllText(ConfigPath(folder), config);
        Directory.SetCurrentDirectory(folder);
        Teemo.Teemo.MainAssetBundle = null;
    }

    public static string ConfigPath(string folder) => Path.Combine(folder, "BepInEx", "config", "com.Garterio.Teemo.cfg");

    public static SurvivorDef Load(string config = null)
    {
        Prepare(config);
        return Host.Load();
    }
}
