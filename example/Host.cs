using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: starts the build's scenes, delivers taps and prints what the screen shows as text.
/// </summary>
public static class Host
{
    /// <summary>Seconds of frames run after each command.</summary>
    public const float SettleSeconds = 3f;

    /// <summary>Every text visible after a frame of the last command, as "name: text", in the order first seen.</summary>
    static List<string> seen = new List<string>();

    /// <summary>A fresh world with the game's two scenes, scene 0 loaded and run for a few seconds.</summary>
    public static void Start(string prefsPath, float seconds = 8f)
    {
        Engine.Clear();
        seen.Clear();
        PlayerPrefs.path = prefsPath;
        Scenes.Register();
        SceneManager.LoadSceneAsync(0);
        Engine.Run(seconds);
    }

    /// <summary>Draw order: a parent before its children, earlier siblings before later ones (later ones lie on top).</summary>
    static List<GameObject> DrawOrder()
    {
        List<GameObject> order = new List<GameObject>();
        foreach (GameObject go in Engine.AllObjects)
            if (go.transform.parent == null) Walk(go.transform, order);
        return order;
    }

    static void Walk(Transform t, List<GameObject> order)
    {
        if (!t.gameObject.activeInHierarchy) return;
        order.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), order);
    }

    static bool Shown(Graphic g) { return g != null && g.enabled && g.color.a > 0.01f; }

    /// <summary>That object's visible text as "name: text", or null.</summary>
    static string TextLine(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        return Shown(text) && text.text.Trim().Length > 0 ? go.name + ": " + text.text.Replace("\n", " / ") : null;
    }

    /// <summary>The visible texts, in draw order, as "name: text".</summary>
    static List<string> VisibleTexts() { return DrawOrder().Select(TextLine).Where(l => l != null).ToList(); }

    /// <summary>Runs that many seconds of frames, noting the texts visible after each.</summary>
    static void Run(float seconds)
    {
        seen.Clear();
        for (int i = 0; i < (int)Math.Round(seconds / Engine.DeltaTime) && !Engine.quit; i++)
        {
            Engine.Step();
            seen.AddRange(VisibleTexts().Except(seen));
        }
    }

    /// <summary>An enabled full-screen fader catches every tap beneath it.</summary>
    static bool Blocks(GameObject go)
    {
        Graphic g = go.GetComponent<Graphic>();
        return go.name.IndexOf("fader", StringComparison.OrdinalIgnoreCase) >= 0 && g != null && g.enabled && g.raycastTarget;
    }

    /// <summary>What a tap can reach now, in draw order: interactable buttons and toggles, enabled tile triggers above the top fader.</summary>
    public static List<Behaviour> Targets()
    {
        List<GameObject> order = DrawOrder();
        int top = order.FindLastIndex(Blocks);
        List<Behaviour> targets = new List<Behaviour>();
        foreach (GameObject go in order.Skip(top + 1))
        {
            Button b = go.GetComponent<Button>();
            Toggle tg = go.GetComponent<Toggle>();
            EventTrigger e = go.GetComponent<EventTrigger>();
            if (b != null && b.enabled && b.interactable) targets.Add(b);
            else if (tg != null && tg.enabled && tg.interactable) targets.Add(tg);
            else if (e != null && e.enabled) targets.Add(e);
        }
        return targets;
    }

    /// <summary>Taps target N (from 1) or the first one of that name; false when there is none.</summary>
    public static bool Tap(string target)
    {
        List<Behaviour> targets = Targets();
        Behaviour hit = int.TryParse(target, out int n)
            ? (n >= 1 && n <= targets.Count ? targets[n - 1] : null)
            : targets.FirstOrDefault(t => string.Equals(t.name, target, StringComparison.OrdinalIgnoreCase));
        if (hit == null) return false;
        if (hit is Button b) b.onClick.Invoke();
        else if (hit is Toggle tg) tg.isOn = !tg.isOn;
        else ((EventTrigger)hit).onClick.Invoke();
        return true;
    }

    /// <summary>Runs one console command, then a few seconds of frames.</summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string error = "";
        switch (words[0])
        {
            case "tap":
                if (words.Length < 2 || !Tap(words[1])) error = "nothing to tap: " + (words.Length < 2 ? "" : words[1]);
                Run(SettleSeconds);
                break;
            case "wait":
                Run(words.Length > 1 && float.TryParse(words[1], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : SettleSeconds);
                break;
            case "key":
                Engine.PressKey(KeyCode.Escape);
                Run(SettleSeconds);
                break;
            default:
                error = "commands: tap N | tap NAME | wait SECONDS | key Escape";
                break;
        }
        return error;
    }

    /// <summary>The screen as text: visible texts, visible sprites with positions, numbered tap targets; then the texts
    /// that the last command's frames showed and that are gone.</summary>
    public static void Print(TextWriter o)
    {
        o.WriteLine("=== screen at " + Engine.time.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s ===");
        foreach (GameObject go in DrawOrder())
        {
            string line = TextLine(go);
            if (line != null) o.WriteLine("  " + line);
            Image image = go.GetComponent<Image>();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            Sprite sprite = Shown(image) && image.sprite != null ? image.sprite : sr != null && sr.enabled && sr.sprite != null ? sr.sprite : null;
            if (sprite != null) o.WriteLine("  [" + sprite.name + "] at " + go.transform.position);
        }
        List<Behaviour> targets = Targets();
        o.WriteLine("tap targets:");
        for (int i = 0; i < targets.Count; i++)
            o.WriteLine("  " + (i + 1) + ") " + targets[i].name + (targets[i] is Toggle t ? (t.isOn ? " [on]" : " [off]") : "")
                        + (targets[i] is EventTrigger ? " at " + targets[i].transform.position : ""));
        List<string> gone = seen.Except(VisibleTexts()).ToList();
        if (gone.Count > 0) o.WriteLine("shown for a moment:");
        foreach (string moment in gone) o.WriteLine("  " + moment);
    }
}
