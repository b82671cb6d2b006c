/*
 * Base for the xUnit tests, which run one at a time because they share static prefs,
 * Time.timeScale and singletons. Each test records every Unity log line from construction to
 * Dispose, and Dispose fails the test if an exception was logged. Load resets the surviving Timer
 * and PlayerPrefs before it loads the scene. The helpers find objects by path through Commands,
 * read texts, flags and prefs, and send text commands whose replies are checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh game, the log lines it wrote, and no swallowed exceptions.
public abstract class Game : IDisposable
{
    protected readonly List<string> Logs = new List<string>();

    protected Game()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Application.logMessageReceived += OnLog;
    }

    /// <summary>
    /// Exceptions get a prefix so that Dispose can pick them out from ordinary lines.
    /// </summary>
    void OnLog(string text, string stack, LogType type) => Logs.Add(type == LogType.Exception ? "EXCEPTION " + text : text);

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.DoesNotContain(Logs, l => l.StartsWith("EXCEPTION"));
    }

    // prefs as key, value pairs (string value: SetString, else SetInt)
    protected static void Start(params object[] prefs) => Load(true, prefs);
    protected static void Restart() => Load(false, new object[0]);
    // as Start, with `place` run on the woken scene before its first frame (Start)
    protected static void StartPlaced(Action place, params object[] prefs) => Load(true, prefs, place);

    static void Load(bool wipe, object[] kv, Action place = null)
    {
        // The Timer outlives scene loads, so it is destroyed here, and the engine runs briefly so
        // that Unity's end-of-frame destroy has happened.
        if (Timer.Instance != null) UnityEngine.Object.Destroy(Timer.Instance.gameObject);
        Engine.Run(0.2f);
        TimerCreater.IsHaveUsed = false;
        if (wipe) PlayerPrefs.DeleteAll();
        // Non-string values are unboxed as int, so a long or float value throws, and an odd count
        // runs past the end of the array.
        for (int i = 0; i < kv.Length; i += 2)
            if (kv[i + 1] is string s) PlayerPrefs.SetString((string)kv[i], s);
            else PlayerPrefs.SetInt((string)kv[i], (int)kv[i + 1]);
        // Opening the shop sets this static value to 0, so a previous test may have left it there.
        Time.timeScale = 1;
        if (place == null) Scene.Load();
        else { Engine.LoadScene(Scene.Build); place(); Engine.Frame(); }
    }

    protected static void Run(params string[] lines)
    {
        // A reply that starts with one of these prefixes fails the test, so a wrong path or a
        // refused command cannot pass unnoticed.
        foreach (var l in lines) Assert.DoesNotMatch("^(no |cannot|unknown|not on)", Commands.Run(l));
    }

    protected static GameObject Go(string path) => Commands.Find(path);
    protected static string Text(string path) => Go(path).GetComponent<Text>().text;
    protected static bool On(string path) { var g = Go(path); return g != null && g.activeInHierarchy; }
    protected static bool Can(string path) => Go(path).GetComponent<Button>().interactable;
    protected static int Int(string key) => PlayerPrefs.GetInt(key, 0);
    protected static float Gold => float.Parse(PlayerPrefs.GetString("Gold", "1000"));
    protected static string Slot(int i) { var t = Plantform.Instance.plantforms_go[i]; return t == null ? null : t.name; }
    protected void Logged(params string[] lines) { foreach (var l in lines) Assert.Contains(l, Logs); }

    // shop entries as letters: b gold button, S StarBtn, l lock, A AdBtn
    protected static string Entries(int n) => string.Join(" ", Enumerable.Range(1, n).Select(i =>
        string.Concat(new[] { "button", "StarBtn", "lockBtn", "AdBtn" }
            .Where(b => On("Canvas/Shop/Content/Entry(Clone)#" + i + "/" + b)).Select(b => b[0]))));
}
