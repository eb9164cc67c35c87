// The start: does the engine's part of loading the scene and running frames, then plays the game
// from commands read on standard input, one a line.
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>The first argument, when given, is the leaderboard's address.</summary>
    public static void Main(string[] args)
    {
        Scene.Load(args.Length > 0 ? args[0] : null);
        Host.Load();
        Console.Write(Host.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Host.Execute(line));
    }
}

public static class Host
{
    /// <summary>Runs frames until the loading screen is gone: the word list loads on its own thread.</summary>
    public static void Load()
    {
        for (int i = 0; i < 6000 && GameObject.Find("LoadingScreen") != null; i++)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// tap T, drag T1 T2, type TEXT, key K, wait S, show; a target T is an object's name or a
    /// screen point x,y. Returns what the command prints.
    /// </summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "tap":
                Vector2 point = Point(arg);
                Touch(point, TouchPhase.Began);
                Touch(point, TouchPhase.Ended);
                break;
            case "drag":
                string[] targets = arg.Split(' ');
                Vector2 from = Point(targets[0]), to = Point(targets[1]);
                Touch(from, TouchPhase.Began);
                // The finger speeds up and slows down again, over about a second.
                for (float i = 1; i <= 50; i++)
                {
                    float t = i / 50 * (i / 50) * (3 - 2 * i / 50);
                    Touch(new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t), TouchPhase.Moved);
                }
                Touch(to, TouchPhase.Ended);
                break;
            case "type":
                // As a typist does: Shift goes down a frame before a capital and comes up with it.
                foreach (char c in arg)
                {
                    KeyCode[] keys = char.IsUpper(c) ? new[] { KeyCode.LeftShift, Key(c) } : new[] { Key(c) };
                    foreach (KeyCode k in keys)
                        Keys(new[] { k }, new KeyCode[0]);
                    Keys(new KeyCode[0], keys);
                }
                break;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(arg);
                Keys(new[] { key }, new KeyCode[0]);
                Keys(new KeyCode[0], new[] { key });
                break;
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "show":
                return Show();
            default:
                return "unknown command: " + line + "\n";
        }
        return string.Empty;
    }

    /// <summary>Each active object, one a line: its name, its screen point, and its text, letter, renderer and collider where it has them.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##},{2:0.##}", g.name, g.transform.position.x, g.transform.position.z));
            if (g.GetComponent<TextMesh>() is TextMesh text)
                sb.Append(" text=\"" + text.text.Replace("\n", "\\n") + "\"");
            if (g.GetComponent<CharChooser>() is CharChooser letter)
                sb.Append(" letter=" + letter.Letter);
            if (g.GetComponent<Renderer>() is Renderer renderer)
                sb.Append(renderer.enabled ? " renderer=on" : " renderer=off");
            if (g.GetComponent<Collider>() is Collider collider)
                sb.Append(collider.enabled ? " collider=on" : " collider=off");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    static Vector2 Point(string target)
    {
        string[] xy = target.Split(',');
        if (xy.Length == 2)
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        Vector3 p = GameObject.Find(target).transform.position;
        return new Vector2(p.x, p.z);
    }

    static KeyCode Key(char c) =>
        char.IsAsciiLetter(c) ? KeyCode.A + (char.ToUpperInvariant(c) - 'A') : char.IsAsciiDigit(c) ? KeyCode.Alpha0 + (c - '0') : c == ' ' ? KeyCode.Space : KeyCode.None;

    static void Touch(Vector2 position, TouchPhase phase)
    {
        UnityEngine.Input.SetFrame(new[] { new Touch { position = position, phase = phase } }, new KeyCode[0], new KeyCode[0]);
        Engine.Frame();
    }

    static void Keys(KeyCode[] down, KeyCode[] up)
    {
        UnityEngine.Input.SetFrame(new Touch[0], down, up);
        Engine.Frame();
    }
}
