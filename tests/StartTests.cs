/*
 * Covers startup: the loading screen spelling LOADING, loading the word list and handing off to
 * the game cycle and input. It then checks that the music and sound toggles set volumes, play
 * their animations and persist to the PlayerPrefs file, so a fresh scene with a new AudioManager
 * starts muted. Last, the word-list deserialization binder must reject a type outside its allowed
 * set.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LoadSpellsLoadingReadsTheWordListThenBeginsAndSwitchesInputOn()
    {
        Scene.Load(null);
        LoadingScreen screen = Find<LoadingScreen>();
        // Host.Load runs the loading sequence through, after which the loading objects are
        // inactive.
        Host.Load();

        Assert.Equal("LOADING", new string(screen.chars.Select(c => c.Letter).ToArray()));
        Assert.False(Active("LoadingScreen") || Active("LoadingChar0"));
        Assert.True(Dictionary.Loaded);
        Assert.Equal(4, Dictionary.Dict["WORD"]);
        Assert.True(Find<GameCycleManager>().animation.IsPlaying("GameCycleManager"));
        Assert.Equal(0f, Find<GameCycleManager>().logoIndicator["Logo"].speed);
        Assert.True(Find<InputManager>().enabled);
    }

    [Fact]
    public void MusicAndSoundTogglesSetTheVolumesAnimateAndHoldInTheNextScene()
    {
        Start();
        Run("tap MusicButton", "tap SoundButton");
        AudioManager audio = AudioManager.GetInstance();
        Assert.Equal(0f, audio.music.volume);
        Assert.Equal(0f, audio.letterCollision.volume + audio.tableCollision.volume + audio.menuInteraction.volume);
        AnimationState toggle = GameObject.Find("MusicOn").GetComponent<Animation>()["MusicOn"];
        // A speed of -1 plays the toggle animation backwards, toward the off state.
        Assert.Equal(-1f, toggle.speed);
        Assert.Contains("music-volume\tint\t0", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));

        // Starting again builds a new scene, so the muted state must come from the saved prefs.
        Start();
        Assert.NotSame(audio, AudioManager.GetInstance());
        Assert.False(AudioManager.GetInstance().MusicEnabled || AudioManager.GetInstance().SoundEnabled);
        Assert.Equal(0f, AudioManager.GetInstance().music.volume);
        Run("tap MusicButton");
        Assert.Equal(1f, AudioManager.GetInstance().music.volume);
        Assert.Equal(1f, GameObject.Find("MusicOn").GetComponent<Animation>()["MusicOn"].speed);
    }

    [Fact]
    public void TheWordListBinderRefusesATypeOutsideItsSet()
    {
        var formatter = new BinaryFormatter();
        // The binder is a private nested type, so it is created by reflection.
        formatter.Binder = (SerializationBinder)System.Activator.CreateInstance(typeof(Dictionary).GetNestedType("DictionaryBinder", System.Reflection.BindingFlags.NonPublic));
        var stream = new MemoryStream();
        // A List<double> lies outside the binder's set, so deserializing it must throw.
        formatter.Serialize(stream, new List<double> { 1 });
        stream.Position = 0;
        Assert.Throws<SerializationException>(() => formatter.Deserialize(stream));
    }
}
