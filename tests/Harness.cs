using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game from its start (example/'s Host and command runner) against a fresh server
/// stand-in on free ports, as a person would run it. The game's statics go back to their first
/// values, since each run is a new start of the game in the same process.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly ServerHost Server;
    readonly StringWriter output = new StringWriter();
    readonly Commands commands;
    readonly string folder = Directory.CreateTempSubdirectory("okey").FullName;

    /// <summary>A start with a login kept from an earlier run, unless it is the first start.</summary>
    public Play(bool firstStart = false)
    {
        ResetGameStatics();
        Server = ServerHost.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.HttpPort);
        PlayerPrefs.FilePath = Path.Combine(folder, "prefs.json");
        if (!firstStart)
            PlayerPrefs.SetInt("LastLoginState", (int)LoginState.GUEST);
        EngineHost.RealSleepPerFrameMs = 2;
        commands = new Commands(output);
        Host.Start();
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
            commands.Run(line);
        return output.ToString();
    }

    public string Show() => Run("show");

    public string Scene => EngineHost.LoadedSceneName;

    /// <summary>Runs frames until the condition holds, or fails after that many real seconds.</summary>
    public void WaitUntil(Func<bool> condition, double seconds = 30)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out; screen:\n" + Show());
            EngineHost.RunSeconds(0.2f);
        }
    }

    public void WaitForText(string text, double seconds = 30) => WaitUntil(() => Show().Contains(text), seconds);

    public T Find<T>() where T : Component
        => EngineHost.AllObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);

    public void Login(string user, string password)
    {
        Run("set Login.username.text " + user, "set Login.password.text " + password, "call Login.LoginPressed");
        WaitUntil(() => Scene == "MainMenu");
    }

    /// <summary>Logs in as that user, with an account of password secret1 unless it has one, or as a guest (null).</summary>
    public void Login(string user)
    {
        if (user != null)
        {
            Accounts.Add(WebApi.NewAccount(user, "secret1", false));
            Login(user, "secret1");
            return;
        }
        Run("call Login.GuestLoginPressed");
        WaitUntil(() => Scene == "MainMenu");
    }

    /// <summary>From MainMenu, plays now and waits at the table.</summary>
    public void PlayNow()
    {
        Run("call MainMenu.OnHemenOynaPressed");
        WaitUntil(() => Scene == "Game" && BoardManager.instance != null && Constants.tableData != null);
    }

    /// <summary>From MainMenu, goes to the room's tables.</summary>
    public void GoToTables()
    {
        Run("call MainMenu.GoRoomSelection");
        WaitUntil(() => Scene == "TablesMenu" && GameManager.Instance.IsPlayerInRoom());
    }

    public void Dispose()
    {
        try { GameManager.Instance?.DisconnectFromServer(false); } catch { }
        EngineHost.Reset();
        Server.Dispose();
        try { Directory.Delete(folder, true); } catch { }
    }

    static Dictionary<FieldInfo, object> firstValues;

    static void ResetGameStatics()
    {
        var fields = typeof(MenuPanel).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (FieldInfo f in fields)
            {
                RuntimeHelpers.RunClassConstructor(f.DeclaringType.TypeHandle);
                firstValues[f] = f.GetValue(null);
            }
            return;
        }
        foreach (var pair in firstValues)
        {
            object value = pair.Value;
            Type type = pair.Key.FieldType;
            if (value != null && !type.IsValueType && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
                value = Activator.CreateInstance(value.GetType());
            pair.Key.SetValue(null, value);
        }
    }
}
