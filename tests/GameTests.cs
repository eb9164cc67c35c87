/*
 * Drives the game through Host commands (tap, drag, wait, key) against the scene that GameTest
 * starts, then checks objects, texts, PlayerPrefs and printed lines at each stage: dealing, slots,
 * scoring, cancelling, the end on the paper, pausing, sound copies, ads and analytics. Each test
 * calls Start before any helper, because the helpers search the scene that Start loads. Deal takes
 * a tap and twelve seconds, so later waits are counted from there. The ad test reseeds the random
 * numbers to pick which branch a one-in-two choice takes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Strings the letters together in the order FindObjectsOfType gives them; the pause test
    /// compares two such strings, so it relies on that order being kept across the pause.
    /// </summary>
    static string Dealt() => new string(Letters().Select(l => l.Letter).ToArray());
    static LetterPosition Slot(int i) => GameObject.Find("Slot" + i).GetComponent<LetterPosition>();
    static string Text(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

    [Fact]
    public void StartShowsTheTutorialBreaksTheBoardDealsTwelveLettersThenLowersTheBarrier()
    {
        Start();
        float[] probabilities = Find<LetterSpawner>().letterProbabilities;
        // With every weight cleared and only Q's, at index 'Q' - 'A' = 16, set to 1, each of the
        // twelve dealt letters must be Q.
        Array.Clear(probabilities);
        probabilities['Q' - 'A'] = 1;
        Run("tap PlayButton");
        Assert.True(Find<Tutorial>().GetComponent<Renderer>().enabled);
        // After the tap the play button's body is no longer kinematic, so the physics step moves
        // it; five seconds later it and BoardLeft are gone.
        Assert.False(GameObject.Find("PlayButton").rigidbody.isKinematic);
        Run("wait 5");
        Assert.False(Active("PlayButton") || Active("BoardLeft"));
        Assert.True(Find<BarrierController>().Raised);

        // 5 + 7 = 12 seconds after the tap, the same wait that Deal uses, so the letters have
        // settled and the barrier is down.
        Run("wait 7");
        Assert.Equal("QQQQQQQQQQQQ", Dealt());
        Assert.All(Letters(), l => Assert.True(l.rigidbody.velocity.magnitude < 0.1f && l.transform.position.z < 3));
        Assert.False(Find<BarrierController>().Raised);
        Assert.True(Find<BoardButtons>().working && Active("Score") && Active("PauseButton"));
    }

    [Fact]
    public void TheTutorialsBoxTogglesAndIsSavedAndATapHidesIt()
    {
        Start();
        Run("tap PlayButton", "tap DoNotShow");
        Tutorial tutorial = Find<Tutorial>();
        Assert.True(tutorial.donotshowr.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial_shown"));
        // Each DoNotShow tap flips the box and the saved value between 1 and 0.
        Run("tap DoNotShow");
        Assert.False(tutorial.donotshowr.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial_shown"));
        Run("tap DoNotShow", "tap Tutorial");
        Assert.False(tutorial.GetComponent<Renderer>().enabled || tutorial.GetComponent<Collider>().enabled || tutorial.donotshow.enabled);

        // The second Start keeps the in-memory PlayerPrefs, where the third toggle left
        // tutorial_shown at 1, so this time the tutorial stays hidden.
        Start();
        Run("tap PlayButton");
        Assert.False(Find<Tutorial>().GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void ASlotTakesTheFirstLetterPullsItInAndPushesAnotherBack()
    {
        Start();
        Deal();
        CharChooser[] letters = Letters();
        Run("drag " + Point(letters[0]) + " Slot3", "wait 1");
        Assert.True(Slot(3).Occupied);
        Assert.Equal(letters[0].Letter, Slot(3).Letter);
        Assert.InRange(letters[0].transform.position.z, 4.3f, 4.5f);

        // Slot3 is already taken, so the second letter is pushed back below z 2.85 while the first
        // stays in the slot.
        Run("drag " + Point(letters[1]) + " Slot3", "wait 3");
        Assert.InRange(letters[0].transform.position.z, 4.3f, 4.5f);
        Assert.True(letters[1].transform.position.z < 2.85f);

        Run("drag " + Point(letters[0]) + " 0,-3", "wait 1");
        Assert.False(Slot(3).Occupied);
    }

    [Fact]
    public void SubmitScoresTheSlotsWordOrThePenaltyThenDealsAgain()
    {
        Start();
        Deal();
        string word = Spellable();
        Spell(word);
        Run("tap SubmitButton");
        Assert.Equal(word, Find<CompletedWord>().GetSubmittedWords().Single());
        Assert.Equal(word.Length + " pt.", Text("Score"));
        Assert.Equal(word.Length + " pt.", Text("ScoreExtra"));
        Assert.True(Find<BarrierController>().Raised);

        Run("wait 7");
        Assert.Equal(12, Letters().Length);
        Assert.True(Find<BoardButtons>().working);
        Assert.Equal(string.Empty, Text("ScoreExtra"));
        // The slots are empty after the new deal, so this submit costs 20: a 5-letter word first
        // gives 5 pt., then 5 - 20 = -15 pt.
        Run("tap SubmitButton");
        Assert.Equal(word.Length - 20 + " pt.", Text("Score"));
        Assert.Equal("-20 pt.", Text("ScoreExtra"));
    }

    [Fact]
    public void CancelThrowsTheSlotsLettersOutAndFreesTheSlots()
    {
        Start();
        Deal();
        Spell(Spellable());
        Assert.True(Slot(0).Occupied && Slot(1).Occupied);
        Run("tap CancelButton", "wait 2");
        Assert.DoesNotContain(Find<CompletedWord>().positions, p => p.Occupied);
        Assert.All(Letters(), l => Assert.True(l.transform.position.z < 2.85f));
    }

    [Fact]
    public void TheFifthWordEndsTheGameOnThePaperAndRaisesTheDeviceBestOnlyWhenBeaten()
    {
        Start();
        PlayerPrefs.SetInt("highscore", 10);
        Deal();
        string word = Spellable();
        Spell(word);
        // The first submit scores the spelled word; the next four find empty slots and each costs
        // 20.
        for (int i = 0; i < 5; i++)
            Run("tap SubmitButton", "wait 7");
        // For a 3-letter word the paper reads the word with 3 pt., four lines of -20 pt. and a
        // total of 3 - 80 = -77; carriage returns are stripped so that line endings do not matter.
        Assert.Equal("<material=1>" + word + ": " + word.Length + " pt." + string.Concat(Enumerable.Repeat("\n: -20 pt.", 4)) +
            "\n------------------------------\nTotal: " + (word.Length - 80) + "pt.</material>", Paper.Replace("\r", ""));
        // Spellable words have at most twelve letters, so the total is at most 12 - 80 = -68,
        // below 10, and the saved best stays unchanged.
        Assert.Equal(10, PlayerPrefs.GetInt("highscore"));
        Assert.False(Active("PlayButton"));
        Run("tap Paper", "wait 1");
        Assert.True(Active("PlayButton"));

        PlayerPrefs.SetInt("highscore", -1000);
        Deal();
        for (int i = 0; i < 5; i++)
            Run("tap SubmitButton", "wait 7");
        // Five empty submits give 5 × -20 = -100, which beats -1000 and is saved.
        Assert.Equal(-100, PlayerPrefs.GetInt("highscore"));
        // A further submit after the end brings no new letters back, and the play button stays
        // shown.
        Run("tap SubmitButton", "wait 7");
        Assert.True(Active("PlayButton"));
        Assert.Empty(Letters());
    }

    [Fact]
    public void PauseShowsResumeAndEndResumeReturnsAndEndGivesTheNextGameAllItsStages()
    {
        Start();
        Deal();
        string dealt = Dealt();
        Run("tap PauseButton", "wait 1");
        Assert.True(Active("ResumeButton") && Active("EndButton") && Active("MusicButton"));
        Assert.False(Active("PlayButton") || Active("LanguagesButton") || Active("CreditsButton") || Active("PauseButton"));
        Assert.Empty(Letters());
        Run("tap ResumeButton", "wait 6");
        Assert.Equal(dealt, Dealt());
        Assert.True(Active("PauseButton") && Find<BoardButtons>().working);
        Assert.False(Active("ResumeButton") || Active("MusicButton"));

        // One game is ended from the pause menu. The next game still needs its five words: after
        // four, the pause button remains. Its total of -100 shows that the ended game's score did
        // not carry over.
        Run("tap SubmitButton", "wait 7", "tap PauseButton", "wait 1", "tap EndButton", "wait 6");
        Assert.True(Active("PlayButton"));
        Assert.False(Active("ResumeButton") || Active("EndButton"));
        Deal();
        for (int i = 0; i < 4; i++)
            Run("tap SubmitButton", "wait 7");
        Assert.True(Active("PauseButton"));
        Run("tap SubmitButton");
        Assert.Contains("Total: -100pt.", Paper);
    }

    [Fact]
    public void FastHitsPlayACopyOfTheSoundThatIsRemovedAfterItsClipAndNoneWhileSoundIsOff()
    {
        Start();
        // After 5.1 seconds a fast hit has already made a copy of the table sound; the copy is
        // still there 0.2 seconds later and gone after another 0.3.
        Run("tap PlayButton", "wait 5.1");
        Assert.Contains("TableCollisionSound(Clone) plays TableCollisionSound at volume 1", output.ToString());
        GameObject copy = GameObject.Find("TableCollisionSound(Clone)");
        Run("wait 0.2");
        Assert.True(copy != null);
        Run("wait 0.3");
        Assert.True(copy == null);
        Run("wait 7");
        CharChooser[] letters = Letters();
        Run("drag " + Point(letters[4]) + " -10,-0.5");
        Assert.Contains("LetterCollisionSound(Clone) plays LetterCollisionSound at volume 1", output.ToString());

        Start();
        // Output is cleared so that only this game's prints are searched; SoundButton is tapped
        // before play to turn sound off.
        output.GetStringBuilder().Clear();
        Run("tap SoundButton", "tap PlayButton", "wait 12");
        Run("drag " + Point(Letters()[4]) + " -10,-0.5");
        Assert.DoesNotContain("(Clone) plays", output.ToString());
    }

    /// <summary>Seeds the engine's random numbers so that the next value is above one half, or not.</summary>
    static void SeedNextAboveHalf(bool above)
    {
        int seed = 0;
        // Tries seeds 0, 1, 2 and so on, reseeding and drawing one value each time, until the
        // first value lies on the wanted side of one half; with above false, a seed whose first
        // value is 0.7 is skipped.
        for (UnityEngine.Random.seed = seed; UnityEngine.Random.value > 0.5f != above; UnityEngine.Random.seed = ++seed) { }
        // The loop used up the value, so the seed is set again and the game draws that same value
        // next.
        UnityEngine.Random.seed = seed;
    }

    [Fact]
    public void OneGameStartOrEndInTwoShowsAnInterstitialWhenCachedElseMoreAppsAndEscapeGoesToTheSdk()
    {
        Start();
        Run("key Escape");
        // Escape with no game running goes straight to the ad SDK's back handler.
        Assert.EndsWith("chartboost: back pressed\n", output.ToString().Replace("\r", ""));

        // A first value not above one half makes the deal show nothing.
        SeedNextAboveHalf(false);
        Deal();
        Assert.DoesNotContain("show", output.ToString());
        Run("tap PauseButton", "wait 1", "tap EndButton", "wait 6");

        AdService.cached = true;
        SeedNextAboveHalf(true);
        Deal();
        // With an interstitial cached and the draw above one half, the deal shows it, asks for
        // another, and the failed load clears cached.
        Assert.Contains("chartboost: show interstitial\nchartboost: cache interstitial\nfailed to load interstitial", output.ToString().Replace("\r", ""));
        Assert.False(AdService.cached);
        for (int i = 0; i < 4; i++)
            Run("tap SubmitButton", "wait 7");
        // At the game's end, with no interstitial cached, a draw above one half shows the
        // more-apps page instead.
        SeedNextAboveHalf(true);
        Run("tap SubmitButton");
        Assert.EndsWith("chartboost: show more apps\nchartboost: cache more apps\nfailed to cache more apps\n", output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void AGameStartsSinglePlayerStartAndEndReachTheAnalyticsSdk()
    {
        Start();
        // Start alone, before any tap, already sends game_started.
        Assert.Contains("flurry: event game_started", output.ToString());
        Deal();
        Assert.Contains("flurry: timed event singleplayer", output.ToString());
        Run("tap PauseButton", "wait 1", "tap EndButton");
        Assert.Contains("flurry: end timed event singleplayer", output.ToString());
    }
}
