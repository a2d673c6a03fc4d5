// Test helper: starts the game as the example does, on a temporary PlayerPrefs file, and drives it with the
// player's commands. A restart is a new program: the game's statics start again, the saved file stays.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    /// <summary>
    /// A unique file per Play, so no two tests share progress.
    /// </summary>
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "stagegame-" + Guid.NewGuid() + ".json");
    public Host Host;

    // saved progress first (ObscuredPrefs keys as GameManager names them; true is 1), then the program starts
    public Play(params (string key, int value)[] saved)
    {
        // Set before any write, so the saved values land in this file.
        PlayerPrefs.Path = Prefs;
        // Written through ObscuredPrefs, so the game reads them as its own saves.
        foreach (var (key, value) in saved) CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(key, value);
        Restart();
    }

    public Play Restart()
    {
        // Resets the statics of the game's assembly and of global-namespace types in
        // SupersonicEvents' assembly.
        foreach (Type t in typeof(GameManager).Assembly.GetTypes().Concat(typeof(SupersonicEvents).Assembly.GetTypes().Where(t => t.Namespace == null)))
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && !f.IsLiteral && !t.ContainsGenericParameters) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Static initializers are re-run for the game's assembly only, so its field
            // initializers hold again.
            if (t.Assembly == typeof(GameManager).Assembly) t.TypeInitializer?.Invoke(null, null);
        }
        // Makes the next start sign in again.
        Social.localUser.authenticated = false;
        Engine.Output = null;
        // The new Host reads the same prefs file.
        Host = new Host(Prefs);
        return this;
    }

    // runs the commands; gives what the last one printed
    public string Do(params string[] commands)
    {
        string last = null;
        // What earlier commands print is dropped.
        foreach (string c in commands) last = Host.Do(c);
        return last;
    }

    public string Show() => Host.Do("show");
    public bool Logged(string text) => Engine.Lines.Any(l => l.Contains(text));

    // from the start of the program to the map, and from the map into the picked stage
    public Play ToMap() { Do("wait 6"); return this; }
    /// <summary>
    /// Four seconds let the stage finish sliding in.
    /// </summary>
    public Play ToStage() { Do("press StartButton", "wait 4"); return this; }
    public Play Step(string buttons, float wait = 0.5f)
    {
        // The wait follows every press; 0 chains the presses.
        foreach (string b in buttons.Split(' ')) Do("press " + b, "wait " + wait);
        return this;
    }
    public T Get<T>(string name) where T : class => Engine.Find(name).GetComponent<T>();

    public void Dispose()
    {
        // Read before Reset clears the lines; asserted last, so the file is deleted even when the
        // test fails.
        string exception = Engine.Lines.FirstOrDefault(l => l.StartsWith("Exception"));
        Engine.Reset();
        File.Delete(Prefs);
        Assert.Null(exception);
    }
}
