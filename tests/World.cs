// A fresh start for each test: its own PlayerPrefs folder, the start's host and scenes.
using System;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static string Prefs;

    public static void New()
    {
        Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Restart();
        Debug.Lines.Clear();
    }

    // A new start on the same PlayerPrefs folder, read back from its file as a closed game's would be.
    public static void Restart()
    {
        PlayerPrefs.UseFolder(Prefs);
        Host.Start();
    }

    // The start's commands, one a line.
    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Execute(line);
    }

    public static GameObject Find(string name) => Host.Find(name);
    public static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    public static bool Logged(string text) => Debug.Lines.Any(l => l.Contains(text));
    public static void NoErrors() => Assert.Empty(Engine.Errors.Select(e => e.ToString()));
}
