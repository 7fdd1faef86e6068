using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and PlayerPrefs file for each test, the scenes as the example builds
/// them, and the example's own input lines.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    Process server;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:5179");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.version = "1.0.0";
        Services.Store.AnswerPaid = false;
        EngineHost.Reset();
        Scenes.Register();
    }

    public void Dispose()
    {
        server?.Kill();
        server?.WaitForExit();
        EngineHost.Reset();
        File.Delete(prefs);
    }

    /// <summary>Starts behind the gate, at scene "open", and runs until the game's menu is up.</summary>
    protected static void StartGame()
    {
        EngineHost.LoadScene("open");
        EngineHost.Run(3f);
    }

    /// <summary>Starts the game and opens a level from the menu (the first normal level's tutorial closed).</summary>
    protected static void OpenLevel(int level, GameMode mode = GameMode.normal)
    {
        StartGame();
        Input("tap Menu SelectMode " + (int)mode, "tap Menu SelectLevel " + level, "wait 1", "tap MessagePanel Close");
    }

    /// <summary>Typed input lines, as the example program takes them; each runs at least one frame.</summary>
    protected static void Input(params string[] lines)
    {
        foreach (string line in lines)
        {
            EngineHost.Run(Math.Max(Program.Do(line), Program.Frame));
        }
    }

    protected static string Screen => string.Join("\n", EngineHost.VisibleTexts());

    protected static GameObject Find(string name) => EngineHost.Find(name);

    protected static T Get<T>(string name) => EngineHost.Find(name).GetComponent<T>();

    /// <summary>Frames in real time until the condition holds (web requests finish in real time).</summary>
    protected static bool RunUntil(Func<bool> done, int milliseconds = 15000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < milliseconds)
        {
            EngineHost.Step(Program.Frame);
            Thread.Sleep(2);
        }
        return done();
    }

    /// <summary>Starts the server stand-in on this machine (switches file: its own, or the one given).</summary>
    protected void StartServer(string switches = "")
    {
        server = Process.Start(new ProcessStartInfo("dotnet", "GameServer.dll 5179 " + switches)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true
        });
        server.StandardOutput.ReadLine();
    }
}
