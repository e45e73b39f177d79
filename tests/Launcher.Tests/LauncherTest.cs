/*
 * Each test gets its own temporary copy of the files in stubs/game, found by walking up from the
 * test binary's folder. The constructor also captures console output and resets the shared Player
 * with a Launcher_Data folder inside that copy. It registers the launcher and settings scenes as
 * indexes 0 and 1 and points the news feed at the copied news.xml. Helpers run frames, clicks and
 * slider moves and read texts, textures and settings files. Dispose restores the console, resets
 * Player and deletes the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the launcher in a fresh copy of stubs/game, drives it as a user would and reads
/// what it shows, writes and prints.
/// </summary>
public abstract class LauncherTest : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per test, so every test gets a new directory and its own copy of
    /// the files.
    /// </summary>
    protected readonly string game = Directory.CreateTempSubdirectory("launcher").FullName;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected LauncherTest()
    {
        string root = AppContext.BaseDirectory;
        // If no ancestor holds stubs/game, GetDirectoryName eventually returns null and
        // Path.Combine throws.
        while (!Directory.Exists(Path.Combine(root, "stubs", "game")))
        {
            root = Path.GetDirectoryName(root);
        }
        // Only top-level files are copied, which is why Launcher_Data is created separately below.
        foreach (string file in Directory.GetFiles(Path.Combine(root, "stubs", "game")))
        {
            File.Copy(file, Path.Combine(game, Path.GetFileName(file)));
        }
        // Output is redirected before Player is reset, so everything the launcher prints from
        // loading onward is captured.
        Console.SetOut(output);
        Player.Reset(Directory.CreateDirectory(Path.Combine(game, "Launcher_Data")).FullName);
        Player.Scenes = new Action[] { Scenes.Launcher, Scenes.Settings };
        Scenes.newsURL = "file://" + game + "/news.xml";
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Player.Reset();
        Directory.Delete(game, true);
    }

    protected string Printed
    {
        get { return output.ToString(); }
    }

    protected void Start()
    {
        // Scene 0 is the launcher; three frames let its start-up steps run before a test looks at
        // it.
        Player.Load(0);
        Frames(3);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Player.Frame();
        }
    }

    protected static void Click(params string[] names)
    {
        foreach (string name in names)
        {
            // Click fails the test when no active object has the name, and the two frames after
            // each click let its handler and any scene change settle before the next name.
            Assert.True(Player.Click(name), "no active " + name);
            Frames(2);
        }
    }

    protected static void Slide(string name, float value)
    {
        Get<UISlider>(name).Value = value;
        Frames(1);
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        GameObject go = GameObject.Find(name);
        // TextMesh is tried first, then SpriteText, then the UI Text, and an object with none of
        // the three throws.
        return go.GetComponent<TextMesh>()?.text ?? go.GetComponent<SpriteText>()?.Text ?? go.GetComponent<UnityEngine.UI.Text>().text;
    }

    protected static string Texture(string name)
    {
        return Get<Renderer>(name).material.mainTexture.name;
    }

    protected string Read(string file)
    {
        return File.ReadAllText(Path.Combine(game, file));
    }

    protected void Write(string file, string text)
    {
        File.WriteAllText(Path.Combine(game, file), text);
    }

    /// <summary>
    /// Sets KEY's value in the game's settings.cfg.
    /// </summary>
    protected void Set(string key, string value)
    {
        // Matching on KEY followed by " =" keeps KEY from also matching longer keys that start
        // with it; when the key is missing, the file is written back unchanged.
        Write("settings.cfg", string.Join("\n", Read("settings.cfg").Split('\n').Select(line => line.StartsWith(key + " =") ? key + " = " + value : line)));
    }

    /// <summary>
    /// KEY's value in the game's settings.cfg.
    /// </summary>
    protected string Setting(string key)
    {
        // Single throws when the key is missing or appears twice, and the value is the text
        // between the first and second equals sign, trimmed.
        return Read("settings.cfg").Split('\n').Single(line => line.StartsWith(key + " =")).Split('=')[1].Trim();
    }

    /// <summary>
    /// Runs frames until the condition holds, for ten seconds at most.
    /// </summary>
    protected static bool Until(Func<bool> condition)
    {
        // Each pass runs one frame before testing the condition, and the 20 ms sleep gives
        // background work real time. The result is false after ten seconds.
        for (Stopwatch clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 10000; Thread.Sleep(20))
        {
            Player.Frame();
            if (condition())
            {
                return true;
            }
        }
        return false;
    }
}
