using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, a fresh prefs file and a fixed seed, builds its scenes
/// through the example, and ends with no exception printed by any script.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string _prefs = Path.GetTempFileName();

    protected Play()
    {
        File.Delete(_prefs);
        Environment.SetEnvironmentVariable("PLAYER_PREFS", _prefs);
        Host.Reset();
        UnityEngine.Random.seed = 1;
        Scenes.Register("hello result");
    }

    public void Dispose()
    {
        File.Delete(_prefs);
        Assert.DoesNotContain(Host.Lines, l => l.StartsWith("exception"));
    }

    protected static GameObject Find(string name) { return Host.FindAny(name); }

    protected static T Get<T>(string name) where T : class { return Host.FindAny(name).GetComponent<T>(); }

    protected static void Click(string name)
    {
        Host.Click(GameObject.Find(name));
        Host.RunFrames(1);
    }

    protected static void Wait(float seconds) { Host.RunSeconds(seconds); }

    protected static bool Printed(string line) { return Host.Lines.Contains(line); }
}
