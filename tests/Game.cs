// Test helper: one run of the console host in this process, with its own prefs folder, driven by the
// host's commands. Random numbers are seeded so that a run lays the same roads every time.
using System.Diagnostics;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    public readonly string Dir;
    public readonly Session Session;
    public string Screen;

    public Game(string dir = null)
    {
        // With no folder given, each Game starts on fresh prefs; passing an earlier Dir reopens
        // its prefs as a restart would.
        Dir = dir ?? Directory.CreateTempSubdirectory("runbiked").FullName;
        Environment.SetEnvironmentVariable("PREFS_DIR", Dir);
        // Seeded per Game, so each test lays the same roads whatever ran before it.
        UnityEngine.Random.seed = 7;
        Application.platform = RuntimePlatform.WindowsEditor;
        Purchases.Instance.RefreshStoreDetails();
        Session = new Session();
        Screen = Session.Report(null);
    }

    // Runs the commands; returns all they reported, and keeps the last report in Screen.
    public string Do(params string[] commands)
    {
        string all = "";
        foreach (string command in commands)
        {
            Screen = Session.Run(command);
            // A report naming an exception fails the test at the command that caused it.
            Assert.DoesNotContain("exception", Screen);
            all += Screen;
        }
        return all;
    }

    public string Text(string name)
    {
        string line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith("  " + name + ": "));
        // The prefix is two spaces, the name, a colon and a space, four characters besides the
        // name: "  Score: 12" with "Score" gives "12". Null when no line has the name.
        return line == null ? null : line.Substring(name.Length + 4);
    }

    public static T Get<T>()
    {
        return Engine.SceneObjects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static GameObject Active(string prefix)
    {
        // Only an object that is active in the hierarchy and has a collider counts as on a road.
        return Engine.SceneObjects().FirstOrDefault(o => o.name.StartsWith(prefix) && o.activeInHierarchy && o.collider != null);
    }

    // Runs on until an object whose name starts with the prefix is on a road; returns its name.
    public string WaitFor(string prefix, int seconds = 60)
    {
        // Each step waits half a second, so the loop runs up to seconds * 2 times. If nothing
        // came, Active returns null and reading its name throws.
        for (int i = 0; i < seconds * 2 && Active(prefix) == null; i++)
        {
            Do("wait 0.5");
        }
        return Active(prefix).name;
    }

    // Lays straight roads only, so that a run needs no steering to go on.
    public static GameController StraightRoads()
    {
        GameController gc = Get<GameController>();
        // All five environments share this one array.
        gc.m_env1Roads = gc.m_env2Roads = gc.m_env3Roads = gc.m_env4Roads = gc.m_env5Roads = new[] { RoadType.kType1 };
        return gc;
    }

    public static object Field(object target, string name)
    {
        // GetField returns null for an unknown name, so a misspelt field throws here.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public string Prefs()
    {
        return File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.txt"));
    }

    public string Play()
    {
        // The first second lets loading finish, which takes about 30 frames. The last two let the
        // run get going.
        return Do("wait 1", "tap PlayButton", "wait 2");
    }

    // Starts the host as its own program, as a player does, and types the commands.
    public static string Start(string dir, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Session).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PREFS_DIR"] = dir;
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        // Output is read to the end before waiting for exit, so a full output pipe cannot stall
        // the host.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
