/*
 * Base for the game's xUnit tests: each test drives the engine with text commands sent to Host and
 * reads back what Host prints to the console. Screen and LogSince return only the output written
 * during their own call, so assertions see the latest frame and not earlier ones. Level, Unlock
 * and ToHall chain commands into fixed starting points, and ToHall needs Unlock's door to be open
 * first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays in a data folder of its own, with the log captured.
public abstract class Play : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Environment.SetEnvironmentVariable("DIARY_DATA", data);
        Console.SetOut(log);
        Engine.Reset();
    }

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Directory.Delete(data, true);
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
    }

    protected string Screen() => LogSince(Host.Screen);

    protected string LogSince(Action act)
    {
        // The writer only grows, so cutting at the length taken before the action drops all
        // earlier output.
        int from = log.ToString().Length;
        act();
        return log.ToString().Substring(from);
    }

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static Button SlotButton(string name) => Engine.Active().Select(g => g.GetComponent<Button>()).First(b => b != null && b.name == name);
    protected static DiaryObj Card(string name) => Get<DiaryObj>(name);

    /// <summary>
    /// Spacing is the one float setting; every other value is cast to int.
    /// </summary>
    protected static void Prefs(params (string key, float value)[] prefs)
    {
        foreach (var (key, value) in prefs)
            if (key == "Spacing") PlayerPrefs.SetFloat(key, value);
            else PlayerPrefs.SetInt(key, (int)value);
        PlayerPrefs.Save();
    }

    // The level as the menu's new game leaves it, its first page typed out.
    protected void Level()
    {
        Host.Start();
        SceneManager.LoadScene(global::Level.Name);
        Do("wait 3");
    }

    protected void Unlock() => Do("drag CH_Luis T_Drawer", "wait 1", "drag CH_Luis T_Key", "wait 1", "drag T_Key T_Door", "wait 1");
    protected void ToHall() { Unlock(); Do("drag CH_Luis S_Hall", "wait 3"); }
}
