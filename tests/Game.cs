using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way example/ does: a fresh engine, the server stand-in on this machine, the
/// Logo scene. Each start also clears the game's static state, as a new process would.
/// </summary>
public static class Game
{
    public static GameServer.Server Server;
    public static string DataDir;

    public static void Start(string playerId = null, bool sameData = false, bool requireUpdate = false)
    {
        if (!sameData || DataDir == null)
        {
            DataDir = Directory.CreateTempSubdirectory("bubblepop").FullName;
        }

        Environment.SetEnvironmentVariable("BUBBLEPOP_DATA", DataDir);
        Environment.SetEnvironmentVariable("BUBBLEPOP_PLAYER_ID", playerId);
        EngineHost.Reset();
        ClearStatics();
        Server?.Stop();
        Server = new GameServer.Server(Path.Combine(DataDir, "GameServer.json"));
        Server.RequireUpdate = requireUpdate;
        Server.Start();
        ProtocolManager.BaseServerURL = Server.BaseUrl;
        EngineHost.LoadScene("Logo");
        EngineHost.Run(3);
    }

    /// <summary>
    /// The game's static fields as a new process has them, taken before any start.
    /// </summary>
    static readonly Dictionary<FieldInfo, object> FirstStatics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition && t.Namespace != "UnityEngine" && t.Namespace != "GameServer")
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    static void ClearStatics()
    {
        foreach (var pair in FirstStatics)
        {
            pair.Key.SetValue(null, pair.Value);
        }

        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            for (var b = type.BaseType; b != null && !type.IsGenericTypeDefinition; b = b.BaseType)
            {
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(SingletonGameObject<>))
                {
                    b.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }

        UserInfo.Release();
    }

    /// <summary>
    /// What the game and its stand-ins print while the action runs.
    /// </summary>
    public static string Printed(Action action)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return output.ToString();
    }

    /// <summary>
    /// Whether the sound manager is playing the named clip (any clip when none is named).
    /// </summary>
    public static bool Playing(string clip = null)
    {
        return SingletonGameObject<SoundManager>.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && (clip == null || s.clip.name == clip));
    }

    public static T Top<T>() where T : UIBase
    {
        return SingletonGameObject<UIManager>.Instance.GetCurUI() as T;
    }

    public static T Find<T>(string path) where T : Component
    {
        return EngineHost.AllObjects.Where(o => o.activeInHierarchy && FullPath(o.transform).EndsWith(path))
            .Select(o => o.GetComponent<T>()).LastOrDefault(c => c != null);
    }

    public static string Label(string path)
    {
        return Find<UILabel>(path).text;
    }

    /// <summary>
    /// Touches the active button as the start's click does, then runs one frame.
    /// </summary>
    public static void Click(string path)
    {
        var button = Find<UIButton>(path);
        Assert.True(button != null && button.isEnabled, "no enabled button " + path);
        EngineHost.RunGuarded(() => EventDelegate.Execute(button.onClick));
        EngineHost.Step();
    }

    public static void Tap()
    {
        Input.PressMouse();
        EngineHost.Step();
    }

    static string FullPath(Transform t)
    {
        return t.parent == null ? t.name : FullPath(t.parent) + "/" + t.name;
    }
}
