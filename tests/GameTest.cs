using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the scene that example/ builds, with PlayerPrefs of its own, and reads what the
/// game prints; it plays through the start's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "wordgame-tests-prefs.txt"));
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.seed = 1;
        Console.SetOut(output);
    }

    public void Dispose() => Console.SetOut(console);

    protected static void Start(string highscoreURL = null)
    {
        Scene.Load(highscoreURL);
        Host.Load();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Equal(string.Empty, Host.Execute(command));
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Single();

    protected static bool Active(string name) => GameObject.Find(name) != null;

    protected static string Point(Component c) => string.Format(CultureInfo.InvariantCulture, "{0},{1}", c.transform.position.x, c.transform.position.z);

    protected static CharChooser[] Letters() => UnityEngine.Object.FindObjectsOfType<CharChooser>().Where(c => c.CompareTag("letter")).ToArray();

    /// <summary>Taps play and waits until the letters are dealt and the barrier is down.</summary>
    protected static void Deal() => Run("tap PlayButton", "wait 12");

    /// <summary>The longest listed word that the dealt letters can spell.</summary>
    protected static string Spellable() =>
        Dictionary.Dict.Keys.Where(w => w.GroupBy(c => c).All(g => Letters().Count(l => l.Letter == g.Key) >= g.Count()))
            .OrderByDescending(w => w.Length).First();

    /// <summary>Drags letters into the first slots, one a slot.</summary>
    protected static void Spell(string word)
    {
        var free = Letters().ToList();
        for (int i = 0; i < word.Length; i++)
        {
            CharChooser letter = free.First(l => l.Letter == word[i]);
            free.Remove(letter);
            Run("drag " + Point(letter) + " Slot" + i);
        }
        Run("wait 1");
    }

    protected static string Paper => GameObject.Find("Paper").GetComponent<TextMesh>().text;
}
