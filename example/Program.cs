using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads scene 0, then reads a command a line at a time, runs frames for
/// about half a second and prints what the screen shows that has changed.
/// </summary>
static class Program
{
    /// <summary>
    /// Last description printed for each object. Show replaces it whole, so an object that
    /// disappears or stops showing anything is dropped and will print again if it returns.
    /// </summary>
    static Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();

    static void Main(string[] args)
    {
        // Must be set before Player.Load(0), because Scenes.Launcher copies it into News. Empty
        // when no argument is given.
        Scenes.newsURL = args.Length > 0 ? args[0] : "";
        Player.Scenes = new Action[] { Scenes.Launcher, Scenes.Settings };
        Player.Load(0);
        Show();
        string line;
        while (Player.Running && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The lookup only checks that an active object has that name. Click is given the name
            // itself.
            GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            if (words.Length == 2 && words[0] == "click" && target != null)
            {
                Player.Click(words[1]);
            }
            else if (words.Length == 3 && words[0] == "slide" && target != null && target.GetComponent<UISlider>() != null)
            {
                // Parsed with the invariant culture, so the value takes a dot as decimal separator
                // whatever the locale.
                target.GetComponent<UISlider>().Value = float.Parse(words[2], CultureInfo.InvariantCulture);
            }
            else if (words.Length > 0)
            {
                // An empty line falls through every branch and just runs another round of frames.
                Console.WriteLine("> click NAME, slide NAME VALUE (0 to 1) on an active object, or an empty line");
            }
            Show();
        }
    }

    /// <summary>
    /// Each active object's text, texture, toggle state and slider value, where it changed.
    /// </summary>
    static void Show()
    {
        // About 25 frames, 20 ms apart, within half a second. Stops early once the player quits.
        for (Stopwatch clock = Stopwatch.StartNew(); Player.Running && clock.ElapsedMilliseconds < 500; Thread.Sleep(20))
        {
            Player.Frame();
        }
        Dictionary<GameObject, string> now = new Dictionary<GameObject, string>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            List<string> parts = new List<string>();
            parts.Add(go.GetComponent<TextMesh>()?.text);
            parts.Add(go.GetComponent<SpriteText>()?.Text);
            parts.Add(go.GetComponent<UnityEngine.UI.Text>()?.text);
            parts.Add(go.GetComponent<Renderer>()?.material.mainTexture?.name);
            parts.Add(go.GetComponent<UIStateToggleBtn>()?.StateName);
            parts.Add(go.GetComponent<UISlider>()?.Value.ToString("0.##", CultureInfo.InvariantCulture));
            // Components that are absent or have empty text add nothing. An object left with no
            // parts is neither printed nor remembered.
            parts.RemoveAll(string.IsNullOrEmpty);
            if (parts.Count == 0)
            {
                continue;
            }
            now[go] = string.Join(" | ", parts);
            // Prints objects that are new since the last call, or whose description differs.
            if (!shown.TryGetValue(go, out string before) || before != now[go])
            {
                Console.WriteLine("[" + go.name + "] " + now[go]);
            }
        }
        shown = now;
    }
}
