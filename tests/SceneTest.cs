/*
 * Gives every test a fresh game host. The constructor resets the host, pins the thread culture to
 * invariant, points persistent data at a unique temp folder, and sets a 1024x768 screen and the
 * news file URL, all before any scene loads. Load builds a scene and runs one frame. Run feeds
 * command lines, and Obj and Get look objects up by name.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a cleared world, its own persistentDataPath, the player's scene and commands.
public abstract class SceneTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    protected static readonly string NewsDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/newsserver"));

    protected SceneTest()
    {
        Host.Reset();
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Host.SetPersistentDataPath(dataDir);
        Host.SetScreen(1024, 768);
        Scenes.NewsUrl = "file://" + NewsDir + "/news.txt";
    }

    protected void Load(string _scene)
    {
        Scenes.Build(_scene);
        Host.Frame();
    }

    protected static void Run(params string[] _lines)
    {
        foreach (string line in _lines)
            Commands.Run(line);
    }

    protected static GameObject Obj(string _name)
    {
        return Scenes.Objects[_name];
    }

    protected static T Get<T>(string _name) where T : Component
    {
        return Obj(_name).GetComponent<T>();
    }

    protected static bool Logged(string _text)
    {
        return Host.Log.Any(l => l.Contains(_text));
    }

    // No test may leave an exception that the game code threw in a frame.
    public void Dispose()
    {
        // The recorded exceptions are copied before Host.Reset, and the assertion comes last, so
        // the temp folder is deleted even when the test fails on them.
        Exception[] thrown = Host.Exceptions.ToArray();
        Host.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
        Assert.Empty(thrown);
    }
}
