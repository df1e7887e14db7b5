global using Xunit;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;

/// <summary>
/// One start of the game as the README's command runs it (server stand-in, scene, frame loop, taps), loaded into a
/// context of its own so that every test starts afresh; time runs faster than the clock.
/// </summary>
public sealed class Game : IDisposable
{
    static readonly string[] Own = { "Host", "Game", "UnityEngine", "GameServer" };
    readonly Context context = new Context();
    readonly object session;
    public string Data { get; }

    public Game(string data = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("game").FullName;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        session = Activator.CreateInstance(context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Session"), Data, port);
    }

    /// <summary>A typed tap, as on the start's standard input; answers what it prints.</summary>
    public string Run(string line) => (string)session.GetType().GetMethod("Run").Invoke(session, new object[] { line });

    public string Show() => Run("show");

    /// <summary>Taps the right answer of the level being played.</summary>
    public string AnswerRight() => Run($"tap MainPage.AnswerBtnCollection[{(int)Get("UserInfo", "NowLevelAnswer") - 1}]");

    /// <summary>A type of the game (or its engine, or the host), such as Type("UserInfo").</summary>
    public Type Type(string name) => context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);

    /// <summary>A static member of the game (or its engine), such as Get("UserInfo", "DiamondCnt").</summary>
    public object Get(string type, string member)
    {
        var owner = Type(type);
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        var field = owner.GetField(member, flags);
        return field != null ? field.GetValue(null) : owner.GetProperty(member, flags).GetValue(null);
    }

    public bool Quit => (bool)Get("UnityEngine.EngineLoop", "QuitRequested");

    /// <summary>Runs the frame loop for this much game time.</summary>
    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f) Step();
    }

    /// <summary>Runs the frame loop in short frames until the condition holds; false when 15 s of clock pass first.</summary>
    public bool Until(Func<bool> condition)
    {
        var end = DateTime.Now.AddSeconds(15);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            Step(0.01f);
        }
        return true;
    }

    /// <summary>Starts and agrees when asked, then waits for the main page on the saved level.</summary>
    public static Game Started(string data = null)
    {
        var game = new Game(data);
        game.Wait(0.2f);
        if (game.Show().Contains("[AgreementPage]")) game.Run("tap AgreementPage.AgreeOnclick");
        Assert.True(game.Until(() => !game.Show().Contains("[GameMgr]") && (bool)game.Get("RequestMusic", "Inst").GetType().GetField("IsLoadDone").GetValue(game.Get("RequestMusic", "Inst"))));
        return game;
    }

    /// <summary>A data folder whose server store (oss) holds the stand-in's own music list and its config as changed.</summary>
    public static string Store(Action<JObject> change)
    {
        string data = Directory.CreateTempSubdirectory("game").FullName, oss = Directory.CreateDirectory(Path.Combine(data, "oss")).FullName, own = Path.Combine(AppContext.BaseDirectory, "oss");
        File.Copy(Path.Combine(own, "music.json"), Path.Combine(oss, "music.json"));
        var config = JObject.Parse(File.ReadAllText(Path.Combine(own, "config.json")));
        change(config);
        File.WriteAllText(Path.Combine(oss, "config.json"), config.ToString());
        return data;
    }

    void Step(float seconds = 0.05f)
    {
        session.GetType().GetMethod("Step").Invoke(session, new object[] { seconds });
        Thread.Sleep(1);
    }

    public void Dispose()
    {
        ((IDisposable)session).Dispose();
        context.Unload();
    }

    sealed class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return Own.Contains(name.Name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
