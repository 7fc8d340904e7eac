using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps its state in statics and PlayerPrefs, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program as the start does, signed in, on save keys of its own
/// (SaveLoadManager.save_version), and drives it with the start's typed commands.
/// </summary>
public abstract class GameTest
{
    static int version = 1000;

    static GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.Combine(Path.GetTempPath(), "tap-racing-tests-" + Guid.NewGuid() + ".json"));
    }

    protected GameTest()
    {
        SaveLoadManager.save_version = version++;
        Settings.sounds = Settings.music = Settings.effects = Settings.vibration = true;
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "tester");
        Launch();
    }

    /// <summary>
    /// A new run of the program: the scene is built again and PlayerPrefs read from its file.
    /// </summary>
    protected static void Launch()
    {
        Host.Reset();
        Program.Start();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// What the commands print.
    /// </summary>
    protected static string Output(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Run(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static T Get<T>()
    {
        return Host.Tree(null, false).Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    protected static bool Shown(string path)
    {
        return Program.Find(path) != null;
    }

    protected static string Text(string path)
    {
        return Program.Find(path).GetComponent<Text>().text;
    }

    protected static int Coins
    {
        get { return Get<CoinsTest>().coins; }
        set { Get<CoinsTest>().coins = value; }
    }

    /// <summary>
    /// Joins a race on the chosen track and taps through lobby, countdown, race and results.
    /// </summary>
    protected static void Race(int taps_per_second)
    {
        Run("GameManager.TrackChooseScreen", "click race_button", "tap " + taps_per_second + " 18");
    }

    /// <summary>
    /// Buys the car on show through the accept window.
    /// </summary>
    protected static void BuyCar()
    {
        Run("click buy_button", "click accept_button");
    }
}
