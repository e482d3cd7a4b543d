// The start of the game on .NET: applies the options, sets up the scene, then plays commands, one a line, into it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shared state for the commands below: Configure must run before Execute, because Find, Tap, Swipe
/// and Dump all search under scene.
/// </summary>
public static class Program
{
    public static GameObject scene;
    /// <summary>
    /// Set by the quit command or by Application.quitting, and reset by Configure. Main's read loop
    /// and Frames both check it, so a run stops even in the middle of a wait.
    /// </summary>
    static bool quit;

    public static int Main(string[] args)
    {
        TextReader input;
        try
        {
            // A bad option fails with a caught exception and exit code 2. A non-numeric size or
            // angle gives FormatException, an option with no value after it gives
            // IndexOutOfRangeException, an unknown platform gives ArgumentException, and a missing
            // camera image gives FileNotFoundException, which is an IOException. The scene is
            // built before the script file is opened, so a missing script also fails here.
            string script = Configure(args);
            input = script == null ? Console.In : new StreamReader(script);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is IOException)
        {
            Console.Error.WriteLine("usage: [--screen WxH] [--data DIR] [--camera FILE[:ANGLE]] [--platform NAME] [--refuse-login] [SCRIPT] (" + e.Message + ")");
            return 2;
        }
        string line;
        while (!quit && (line = input.ReadLine()) != null) Execute(line);
        return 0;
    }

    /// <summary>Applies the options, then builds the scene; returns the script named, if any.</summary>
    public static string Configure(params string[] args)
    {
        string script = null;
        // Defaults to the folder "data" under the working directory; --data replaces it.
        Application.persistentDataPath = Path.GetFullPath("data");
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--screen":
                    // "720x1280" sets width 720 and height 1280; a value with no 'x' leaves
                    // size[1] out of range.
                    string[] size = args[++i].Split('x');
                    Screen.width = int.Parse(size[0]);
                    Screen.height = int.Parse(size[1]);
                    break;
                case "--data":
                    Application.persistentDataPath = Path.GetFullPath(args[++i]);
                    break;
                case "--camera":
                    // "face.png:90" gives a front camera that shows face.png turned 90; with no
                    // ':' the angle is 0.
                    string[] camera = args[++i].Split(':');
                    if (!File.Exists(camera[0])) throw new FileNotFoundException("no camera image " + camera[0]);
                    WebCamTexture.devices = new[] { new WebCamDevice { name = "FrontCamera", isFrontFacing = true, imageFile = Path.GetFullPath(camera[0]), rotationAngle = camera.Length > 1 ? int.Parse(camera[1]) : 0 } };
                    break;
                case "--platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(args[++i]);
                    break;
                case "--refuse-login":
                    Prime31.Utils.refuseLogin = true;
                    break;
                // Any other argument is the script to read; when there are several, the last one
                // wins.
                default:
                    script = args[i];
                    break;
            }
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        // Reset before Build, so a quit left over from an earlier Configure does not stop this
        // run.
        quit = false;
        Application.quitting += () => quit = true;
        scene = Scene.Build();
        return script;
    }

    /// <summary>Carries out one command; one it cannot carry out prints a line and the run goes on.</summary>
    public static void Execute(string line)
    {
        // Splits into at most three words, so the third keeps its spaces: "type name hello world"
        // gives "type", "name", "hello world". Blank lines and lines that start with # are skipped
        // without echo.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "tap": Tap(words[1]); break;
                case "drag":
                    // Splits the line again in full, because the three-way split would leave "30
                    // 40" as one word. "drag 10 20 30 40" drags from (10,20) to (30,40); fewer
                    // than four numbers ends in "cannot carry out".
                    float[] n = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(Number).ToArray();
                    Drag(new Vector3(n[0], n[1]), new Vector3(n[2], n[3]));
                    break;
                case "swipe": Swipe(words[1], Number(words[2])); break;
                case "type":
                    GameObject field = Find(words[1]);
                    // Sets the text to the rest of the line, or to "" when nothing follows. An
                    // object with no UIInput throws NullReferenceException, which is caught below.
                    if (field) field.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : "";
                    break;
                case "key":
                    // The press is followed by one frame so that scripts can see it.
                    UnityEngine.Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                    Frames(1);
                    break;
                // Counts 60 frames a second: "wait 0.5" runs 30 frames and "wait 2" runs 120.
                case "wait": Frames((int)Math.Round(Number(words[1]) * 60)); break;
                case "dump": Dump(Find(words[1]), ""); break;
                case "quit": quit = true; break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            // Only these exception types are reported here; any other type, including one thrown
            // by game code while frames run, ends the run.
            Console.WriteLine("cannot carry out: " + line.Trim());
        }
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same under any machine locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !quit; i++) Engine.Frame();
    }

    /// <summary>
    /// Depth-first with each object before its children, inactive ones included; Find therefore
    /// takes the first match in tree order.
    /// </summary>
    static IEnumerable<GameObject> All(Transform t) => new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(All));

    /// <summary>The active object of that name, else an inactive one.</summary>
    public static GameObject Find(string name)
    {
        var matches = All(scene.transform).Where(g => g.name == name).ToList();
        // When several objects share a name, the first active one wins; otherwise the first
        // inactive one is returned, so callers still check activeInHierarchy.
        GameObject go = matches.FirstOrDefault(g => g.activeInHierarchy) ?? matches.FirstOrDefault();
        if (go is null) Console.WriteLine("no object named " + name);
        return go;
    }

    static void Tap(string name)
    {
        GameObject go = Find(name);
        if (go is null) return;
        var box = go.GetComponent<BoxCollider>();
        var button = go.GetComponent<UIButton>();
        // Refuses an inactive object or one whose BoxCollider is off. An object with no collider
        // at all still gets tapped.
        if (!go.activeInHierarchy || (box && !box.enabled))
        {
            Console.WriteLine(name + " is not tapped: " + (go.activeInHierarchy ? "its collider is off" : "it is inactive"));
            return;
        }
        // A disabled button is only reported: OnClick is still sent, and the UIButton ignores it
        // while other receivers, such as UIPlayTween, still run.
        if (button && !button.enabled) Console.WriteLine(name + " is locked: its button is disabled");
        go.SendMessage("OnClick");
        Frames(1);
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        UnityEngine.Input.mouseHeld = true;
        // Holds the mouse over 31 frames, from the start point to the end point inclusive. From
        // (0,0) to (300,0) it moves 10 pixels a frame, then releases and runs one more frame.
        for (int i = 0; i <= 30; i++)
        {
            UnityEngine.Input.mousePosition = from + (to - from) * (i / 30f);
            Frames(1);
        }
        UnityEngine.Input.mouseHeld = false;
        Frames(1);
    }

    static void Swipe(string name, float dx)
    {
        GameObject go = Find(name);
        if (go is null) return;
        var drag = go.GetComponent<UIDragScrollView>();
        // Takes the scroll view named by UIDragScrollView when one is set, otherwise the nearest
        // one on the object or its parents.
        UIScrollView view = drag && drag.scrollView ? drag.scrollView : go.GetComponentInParent<UIScrollView>();
        if (!view || !go.activeInHierarchy || !view.enabled)
        {
            Console.WriteLine(name + " is not swiped: no active scroll view that is on");
            return;
        }
        // Thirty drags of dx/30 move the view by dx pixels in all: "swipe X 300" gives 30 steps of
        // 10. Press(false) then recenters it where a UICenterOnChild is on.
        view.Press(true);
        for (int i = 0; i < 30; i++)
        {
            view.Drag(new Vector2(dx / 30, 0));
            Frames(1);
        }
        view.Press(false);
        Frames(1);
    }

    /// <summary>
    /// Shows the texture's name, or "image" when it has none, then its size; no texture gives
    /// "none".
    /// </summary>
    static string Describe(Texture t) => t ? (t.name.Length > 0 ? t.name : "image") + " " + t.width + "x" + t.height : "none";

    static void Dump(GameObject go, string indent)
    {
        if (go is null) return;
        // Null returns without output, since Find has already printed the missing name. Each level
        // of children is indented two more spaces.
        string line = indent + go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position;
        var renderer = go.GetComponent<Renderer>();
        if (renderer) line += " colour " + renderer.material.color + " texture " + Describe(renderer.material.mainTexture);
        var texture = go.GetComponent<UITexture>();
        if (texture) line += " texture " + Describe(texture.mainTexture);
        var label = go.GetComponent<UILabel>();
        if (label) line += " text \"" + label.text + "\"";
        // Both collider kinds derive from Behaviour here, so one filter reports whether each is on
        // or off.
        foreach (var c in go.GetComponents<Behaviour>().Where(c => c is BoxCollider || c is CircleCollider2D))
            line += " collider " + (c.enabled ? "on" : "off");
        foreach (var s in go.GetComponents<AudioSource>().Where(s => s.isPlaying)) line += " playing " + s.clip.name;
        Console.WriteLine(line);
        foreach (Transform child in go.transform) Dump(child.gameObject, indent + "  ");
    }
}
