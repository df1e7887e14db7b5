// The start's game session: the server stand-in, the scene, the frame loop and the typed taps.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public sealed class Session : IDisposable
{
    /// <summary>
    /// Static is included so tap can call static methods, for which Part gives a null owner.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    readonly GameServer server;

    /// <summary>Starts the server stand-in on 127.0.0.1:port (its store from dataDir/oss when there), points the game at it and builds the scene.</summary>
    public Session(string dataDir, int port = 9220)
    {
        string url = "http://127.0.0.1:" + port;
        string oss = System.IO.Path.Combine(dataDir, "oss");
        server = new GameServer(System.IO.Directory.Exists(oss) ? oss : null);
        server.Start(url + "/");
        // The data path, the game's server address and the file-store address are all set before
        // Scene.Build, so every Awake already sees them.
        Application.persistentDataPath = dataDir;
        typeof(Configuration).GetField("LocalServerAddr", Members).SetValue(Configuration.Instance, url);
        HttpHandler.OssServerUrl = url;
        Scene.Build();
    }

    public void Step(float deltaTime)
    {
        // A long stall advances the game by at most 0.1 s per frame: a 2 s pause becomes one 0.1 s
        // step.
        EngineLoop.Tick(Math.Min(deltaTime, 0.1f));
        View.Sync();
    }

    /// <summary>One typed line: show, tap, press or type; answers what it shows, or the error.</summary>
    public string Run(string line)
    {
        // Splitting into at most three words keeps the text of a type command whole, spaces
        // included. A command missing its target throws and comes back as an error line.
        string[] words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "show": return Show();
                case "tap": return Tap(words[1], words.Length > 2 ? words[2].Split(' ') : new string[0]);
                case "press": Find(words[1]).GetComponent<Button>().onClick.Invoke(); return "";
                case "type": Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : ""; return "";
                case "": return "";
                default: return "unknown: " + line;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps the game's exceptions, so the inner one's message is the one shown.
            return "error: " + (e.InnerException ?? e).Message;
        }
    }

    /// <summary>tap Type.Method [args], tap Type.Collection[i], tap Type.Collection[i].Method.</summary>
    string Tap(string target, string[] args)
    {
        // In "A.B[2].C", group 1 is A, group 2 is B, group 3 is 2 and group 4 is C. Without an
        // index, B is a method on A.
        var match = Regex.Match(target, @"^(\w+)\.(\w+)(?:\[(\d+)\](?:\.(\w+))?)?$");
        if (!match.Success) return "error: tap Type.Method, Type.Collection[i] or Type.Collection[i].Method";
        var type = typeof(MainPage).Assembly.GetTypes().First(t => t.Name == match.Groups[1].Value);
        object owner = Part(type);
        if (!match.Groups[3].Success) return Invoke(type, owner, match.Groups[2].Value, args);
        // The collection is a property exposing an Items sequence, and the index counts along it
        // from 0.
        object rows = type.GetProperty(match.Groups[2].Value, Members).GetValue(owner);
        object row = ((IEnumerable)rows.GetType().GetProperty("Items").GetValue(rows)).Cast<object>().ElementAt(int.Parse(match.Groups[3].Value));
        // A row with any bool property whose name contains Interactab set to false refuses the
        // tap.
        if (row.GetType().GetProperties().Any(p => p.Name.Contains("Interactab") && !(bool)p.GetValue(row))) return "error: not interactable";
        if (match.Groups[4].Success) return Invoke(row.GetType(), row, match.Groups[4].Value, args);
        // An index with no method selects that row through SelectedItem.
        rows.GetType().GetProperty("SelectedItem").SetValue(rows, row);
        return "";
    }

    static string Invoke(Type type, object owner, string name, string[] args)
    {
        // Overloads are told apart only by argument count; the first match, or the first with a
        // params parameter, is taken.
        var method = type.GetMethods(Members).First(m => m.Name == name && (m.GetParameters().Length == args.Length || m.GetParameters().Any(p => p.IsDefined(typeof(ParamArrayAttribute)))));
        var parameters = method.GetParameters();
        // Arguments are converted with the invariant culture, and a params parameter takes the
        // rest, with numbers parsed as int. A missing trailing argument takes the declared
        // default, so "tap A.M 5" on M(int n, bool b = true) calls M(5, true).
        object[] values = parameters.Select((p, i) => p.IsDefined(typeof(ParamArrayAttribute))
            ? args.Skip(i).Select(a => int.TryParse(a, out int n) ? (object)n : a).ToArray()
            : i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        return method.Invoke(method.IsStatic ? null : owner, values)?.ToString() ?? "";
    }

    /// <summary>
    /// Static classes are abstract and sealed, so they get a null owner; otherwise the first such
    /// component, inactive ones included.
    /// </summary>
    static object Part(Type type) => type.IsAbstract && type.IsSealed ? null : Scene.Root.GetComponentsInChildren(type, true).FirstOrDefault();

    static GameObject Find(string path) => Scene.Root.transform.Find(path)?.gameObject ?? throw new ArgumentException("no object " + path);

    /// <summary>The screen as text: each open page with its bound values and rows, then the visible texts.</summary>
    static string Show()
    {
        var text = new StringBuilder();
        foreach (var part in Scene.Root.GetComponentsInChildren<MonoBehaviour>(true).Where(IsPage))
        {
            if (!Scene.Panel(part).gameObject.activeInHierarchy) continue;
            text.Append('[').Append(part.GetType().Name).Append(']').Append(Bound(part)).AppendLine();
            // Every property whose type name starts with Collection is listed row by row, with
            // each row's bound values.
            foreach (var rows in part.GetType().GetProperties(Members).Where(p => p.PropertyType.Name.StartsWith("Collection")))
            {
                int i = 0;
                foreach (var row in (IEnumerable)rows.PropertyType.GetProperty("Items").GetValue(rows.GetValue(part)))
                {
                    text.Append("  ").Append(rows.Name).Append('[').Append(i++).Append(']').Append(Bound(row)).AppendLine();
                }
            }
        }
        // Without the true argument, only texts on active objects are found, and Visible also
        // drops those under a zero x scale.
        foreach (var label in Scene.Root.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text) && Visible(t.transform)))
        {
            text.Append("text ").Append(Path(label.transform)).Append(": ").AppendLine(label.text);
        }
        return text.ToString().TrimEnd();
    }

    /// <summary>
    /// A direct child of the root counts as a page when its panel is a child object. One whose
    /// panel is itself, as MainPage's is, counts only when it is a MonoBehaviourContext.
    /// </summary>
    static bool IsPage(MonoBehaviour part) => part is UIBinding.MonoBehaviourContext || part.transform.parent == Scene.Root.transform && Scene.Panel(part) != part.transform;

    static string Bound(object owner)
    {
        var text = new StringBuilder();
        foreach (var property in owner.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            var type = property.PropertyType;
            // Only readable properties declared in the game's assembly that hold a primitive or a
            // string are shown.
            if (property.GetMethod == null || property.DeclaringType.Assembly != typeof(MainPage).Assembly || !(type.IsPrimitive || type == typeof(string))) continue;
            text.Append(' ').Append(property.Name).Append('=').Append(property.GetValue(owner));
        }
        return text.ToString();
    }

    static bool Visible(Transform node)
    {
        for (; node != null; node = node.parent)
        {
            if (node.localScale.x == 0) return false;
        }
        return true;
    }

    static string Path(Transform node) => node.parent == Scene.Root.transform ? node.name : Path(node.parent) + "/" + node.name;

    public void Dispose() => server.Stop();
}
