// The host's part (Unity's player): builds a scene, runs frames of 1/60 s and reads typed
// commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame lasts 1/60 s, about 0.0167 s.
    /// </summary>
    public const float Frame = 1f / 60f;

    /// <summary>The local stand-in server's address; the STUB_SERVER setting changes it.</summary>
    public static string Server => Environment.GetEnvironmentVariable("STUB_SERVER") ?? "http://127.0.0.1:8765";

    /// <summary>
    /// The keys are the names --scene accepts. Any other name makes Load throw KeyNotFoundException
    /// before the command loop starts, outside its catch.
    /// </summary>
    public static readonly Dictionary<string, Func<GameObject>> Scenes = new Dictionary<string, Func<GameObject>>
    {
        { "Game", GameScene.Build },
        { "TestPhysics", HarnessScenes.TestPhysics },
        { "TestServerRequest", HarnessScenes.TestServerRequest },
        { "TestUIFunction", HarnessScenes.TestUIFunction },
        { "FPS", HarnessScenes.FPS },
        { "Benchmark03", HarnessScenes.Benchmark03 },
    };

    public static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "--scene");
        // The scene name is the word after --scene. If --scene is missing or is the last argument,
        // "Game" is loaded; for example, args {"--scene"} gives at 0, and at + 1 = 1 is not below
        // the length 1.
        string scene = at >= 0 && at + 1 < args.Length ? args[at + 1] : "Game";
        Load(scene);
        string line;
        // Reading stops at end of input or at a line that is "quit" once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Blank lines and lines starting with # are skipped without an echo.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            // Echoing before running puts any error message right after its command.
            Console.WriteLine("> " + line.Trim());
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                // A game method invoked by reflection has its exception wrapped in
                // TargetInvocationException, so the inner message is shown instead. The loop then
                // goes on with the next line.
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
        return 0;
    }

    /// <summary>Points the settings at this machine, builds the scene, wakes it and runs one frame.</summary>
    public static void Load(string scene)
    {
        // The address is set before the scene is built, so code that reads it while waking sees
        // this machine's server.
        URLBuilder.ipInfo = Server + "/country";
        var root = Scenes[scene]();
        root.SetActive(true);
        Wait(Frame);
    }

    public static void Wait(float seconds)
    {
        // The count is max(1, round(seconds × 60)). So wait 0.5 runs 30 frames, and wait 0 or wait
        // 0.005 (0.3 rounds to 0) still runs one.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)); i++)
        {
            EngineLoop.RunFrame(Frame);
            // Gives a request to the local server real time to answer while frames run.
            System.Threading.Thread.Sleep(1);
        }
    }

    public static void Run(string line)
    {
        string[] words = Split(line);
        switch (words[0])
        {
            case "click":
            {
                var (target, member) = Find(words[1]);
                // The method is picked by name and by a parameter count equal to the words after
                // the path. If none matches, First throws; among overloads with the same count,
                // the first one GetMethods returns wins.
                var method = target.GetType().GetMethods().First(m => m.Name == member && m.GetParameters().Length == words.Length - 2);
                var parameters = method.GetParameters();
                // Word i + 2 maps onto parameter i, each converted to that parameter's type.
                var values = parameters.Select((p, i) => Convert(words[i + 2], p.ParameterType)).ToArray();
                method.Invoke(target, values);
                break;
            }
            case "type":
            {
                var (target, member) = Find(words[1]);
                var field = SceneKit.Field(target.GetType(), member);
                ((InputField)field.GetValue(target)).text = string.Join(" ", words.Skip(2));
                break;
            }
            case "open":
            {
                // A panel opens as a menu button opens it; a popup shows on top (UISystem.ShowPopup).
                Type view = GameType(words[1]);
                // A view assignable to UIPopup goes through ShowPopup<T>, anything else through
                // OpenPanel<T>; both are invoked as static methods with no arguments.
                typeof(UISystem).GetMethod(typeof(UIPopup).IsAssignableFrom(view) ? "ShowPopup" : "OpenPanel").MakeGenericMethod(view).Invoke(null, null);
                // In the Game scene only the four menu panels have such a button, so for any other
                // view this loop clicks nothing.
                foreach (var button in UnityEngine.Object.FindObjectsOfType<Analytics_ButtonClick>())
                    if (button.action == words[1]) button.Click();
                break;
            }
            case "tap":
                // The press is posted, then one frame runs so the game can read it.
                Input.PostMouseButtonDown(0);
                Wait(Frame);
                break;
            case "back":
                Input.PostKeyDown(KeyCode.Escape);
                Wait(Frame);
                break;
            case "wait":
                // InvariantCulture makes "0.5" parse the same in every locale.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                SceneKit.Show(Console.Out);
                break;
            default:
                Console.WriteLine("commands: click TYPE[#N].METHOD [ARG...], type TYPE[#N].FIELD TEXT, open PANEL, tap, back, wait SECONDS, show, quit");
                break;
        }
    }

    static string[] Split(string line) =>
        Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();

    static Type GameType(string name) =>
        typeof(UIPanel).Assembly.GetTypes().FirstOrDefault(t => t.Name == name) ?? throw new ArgumentException("no type " + name);

    /// <summary>TYPE[#N].MEMBER: the Nth (from 0) active component of TYPE, and the member's name.</summary>
    static (object, string) Find(string path)
    {
        // For example, "PopupPause#1.Close" gives type PopupPause, index 1 and member Close;
        // without #N the index is 0.
        var m = Regex.Match(path, @"^(\w+)(?:#(\d+))?\.(\w+)$");
        if (!m.Success) throw new ArgumentException("expected TYPE[#N].MEMBER");
        // FindObjectsOfType<T> is invoked through reflection because T is known only at run time.
        var all = (Array)typeof(UnityEngine.Object).GetMethod("FindObjectsOfType").MakeGenericMethod(GameType(m.Groups[1].Value)).Invoke(null, null);
        int n = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
        // An index past the number of found components throws here instead of reading outside the
        // array.
        if (n >= all.Length) throw new ArgumentException("no active " + m.Groups[1].Value + "#" + n);
        return (all.GetValue(n), m.Groups[3].Value);
    }

    static object Convert(string word, Type type)
    {
        // An enum argument is parsed from its member name or number as written.
        if (type.IsEnum) return Enum.Parse(type, word);
        // A callback argument logs its word when the game calls it.
        if (type == typeof(Action)) return (Action)(() => Console.WriteLine("[callback] " + word));
        // Other types go through ChangeType with InvariantCulture, for example "1.5" to float.
        // Text that does not convert throws, and Main reports it.
        return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }
}
