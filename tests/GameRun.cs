// Test helper: starts the game the way example/ does, in a fresh state as a new launch of the app
// would have it, and drives it with the typed commands of shared/design.md.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun
{
    readonly StringWriter output = new StringWriter();

    /// <summary>Launches the app; prepare (stand-ins' data, PlayerPrefs of earlier launches) runs before the splash loads.</summary>
    public GameRun(Action prepare = null, bool wait = true)
    {
        NewProcess();
        UnityEngine.Random.InitState(20170101);   // the same tunnel and rolls on every test launch
        Host.Output = output;
        Program.Register();
        if (prepare != null) prepare();
        Host.LoadScene(VelnoLia.TunnelRush.SplashScene.Name);
        if (wait) Do("wait 4");
    }

    /// <summary>A launch with the power-up tutorial already done (it pauses the first run).</summary>
    public static GameRun Launch(Action prepare = null)
    {
        return new GameRun(() => { PlayerPrefs.SetInt("TutoPowerUps", 1); if (prepare != null) prepare(); });
    }

    /// <summary>Play, then Start: a run begins.</summary>
    public void Play() { Do("tap PlayButton", "wait 1", "tap StartButton", "wait 1.5"); }

    /// <summary>Flies on (two minutes at most) until the restart menu shows after a crash.</summary>
    public void WaitForRestartMenu()
    {
        for (int i = 0; i < 120 && Line("RestartButton") == null; i++) Do("wait 1");
        Assert.NotNull(Line("RestartButton"));
    }

    /// <summary>A relaunch keeps PlayerPrefs, as the phone does: they are saved on quit and read back.</summary>
    public static GameRun Relaunch(Action prepare = null)
    {
        string file = Path.GetTempFileName();
        Host.PlayerPrefsPath = file;
        Host.Execute("quit");
        return new GameRun(() => { Host.PlayerPrefsPath = file; if (prepare != null) prepare(); });
    }

    /// <summary>Runs typed commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string c in commands) Host.Execute(c);
        return output.ToString().Substring(from);
    }

    public string Show() { return Host.Show(); }
    public string Printed { get { return output.ToString(); } }

    /// <summary>A line of the screen: the object's name and what follows it, e.g. "GoldText \"250\"".</summary>
    public string Line(string name)
    {
        return Show().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " ") || l == name);
    }

    /// <summary>The screen line just below the named one (a button's label or price).</summary>
    public string Under(string name)
    {
        var lines = Show().Split('\n').Select(l => l.Trim()).ToList();
        int i = lines.FindIndex(l => l.StartsWith(name + " ") || l == name);
        return i < 0 ? null : lines[i + 1];
    }

    /// <summary>A file of the repository (the example data in stubs/).</summary>
    public static string RepoFile(string path)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "README.md"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, path);
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>
    /// Every launch of the app is a new process: the engine is reset and the game's static fields
    /// go back to their initial values (static initializers run again).
    /// </summary>
    static void NewProcess()
    {
        Host.Reset();
        Host.PlayerPrefsPath = null;
        foreach (Type type in typeof(VelnoLia.TunnelRush.GameManager).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            foreach (FieldInfo f in fields)
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            if (type.TypeInitializer == null) continue;
            // ConstructorInfo.Invoke no longer re-runs a type initializer that has run (.NET 7+); a call
            // from IL does. Readonly fields keep their first objects: compiled code may hold those.
            var kept = fields.Where(f => f.IsInitOnly).Select(f => new { f, value = f.GetValue(null) }).ToList();
            Emit(il => il.Emit(OpCodes.Call, type.TypeInitializer), null);
            foreach (var k in kept)
                Emit(il => { il.Emit(OpCodes.Ldarg_0); il.Emit(OpCodes.Unbox_Any, k.f.FieldType); il.Emit(OpCodes.Stsfld, k.f); }, k.value);
        }
    }

    static void Emit(Action<ILGenerator> body, object arg)
    {
        var method = new DynamicMethod("reinit", null, new[] { typeof(object) }, typeof(GameRun).Module, true);
        ILGenerator il = method.GetILGenerator();
        body(il);
        il.Emit(OpCodes.Ret);
        method.Invoke(null, new[] { arg });
    }
}
