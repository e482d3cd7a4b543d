using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game as the player starts it: static state reset, LANG set, persistentDataPath in a
/// temporary folder that is removed afterwards, and the log kept.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly List<string> log = new List<string>();
    public readonly string data = Directory.CreateTempSubdirectory("barber-test").FullName;

    // The static fields of the game, the stand-ins and the player as they were first.
    static List<(FieldInfo field, object value)> initial;

    /// <summary>camera, such as "120x160:90", is a front camera delivering an image of that size at that angle.</summary>
    public Game(string lang = "en_GB.UTF-8", string camera = null, params string[] options)
    {
        initial ??= new[] { typeof(GameManager), typeof(Camera), typeof(Program) }.SelectMany(t => t.Assembly.GetTypes())
            .Where(t => !t.IsGenericTypeDefinition).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
        foreach (var (field, value) in initial)
            field.SetValue(null, value is System.Collections.IEnumerable && !(value is Array || value is string) ? Activator.CreateInstance(value.GetType()) : value);
        Environment.SetEnvironmentVariable("LANG", lang);
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
        if (camera != null)
        {
            int[] n = camera.Split('x', ':').Select(int.Parse).ToArray();
            options = options.Concat(new[] { "--camera", Image(n[0], n[1]) + ":" + n[2] }).ToArray();
        }
        Program.Configure(new[] { "--data", data }.Concat(options).ToArray());
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Execute(c);
    }

    public GameObject this[string name] => Program.Find(name);

    public bool Logged(string text) => log.Any(l => l.Contains(text));

    public NavigationManager.ePages Page => NavigationManager.sInst.currentPage;

    /// <summary>Title, start, then help closed over the capture page, whose camera is turned on.</summary>
    public void ToCapture() => Do("wait 1", "tap StartGame", "wait 1.5", "tap PopHelpPage", "wait 1");

    /// <summary>On from the capture page: photo, then the avatar selection on the barber page.</summary>
    public void ToAvatars() { ToCapture(); Do("tap TakePicture", "wait 1"); }

    public void ToBarbering() { ToAvatars(); Do("tap SelectAvatar", "wait 1"); }

    public Tuft[] Tufts => HairManager.sInst.hairpiece.GetComponentsInChildren<Tuft>();

    /// <summary>Taps a tool, then drags it across the whole head at world height y, in screen pixels.</summary>
    public void Stroke(string tool, float y)
    {
        Camera cam = CameraManager.sInst.camera3D;
        Vector3 a = cam.WorldToScreenPoint(new Vector3(-1.2f, y)), b = cam.WorldToScreenPoint(new Vector3(1.2f, y));
        Do("tap " + tool, FormattableString.Invariant($"drag {a.x} {a.y} {b.x} {b.y}"));
    }

    /// <summary>Writes a PNG whose pixel (x, y) has red x and green y, to tell where each pixel went.</summary>
    public string Image(int width, int height)
    {
        var tex = new Texture2D(width, height);
        tex.SetPixels32(Enumerable.Range(0, width * height).Select(i => new Color32((byte)(i % width), (byte)(i / width), 0, 255)).ToArray());
        string path = Path.Combine(data, "image" + width + "x" + height + ".png");
        File.WriteAllBytes(path, tex.EncodeToPNG());
        return path;
    }

    public void Dispose() => Directory.Delete(data, true);
}
