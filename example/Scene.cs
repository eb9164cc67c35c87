// The game's scene, built in code as the engine would load it: the objects with the scripts from
// src/ and their public fields set. The camera looks down on the table, so an object's screen
// point is its (x, z). Art is blank.
using UnityEngine;

public static class Scene
{
    /// <summary>Loads the scene; a highscoreURL, when given, points the leaderboard at it.</summary>
    public static void Load(string highscoreURL) => Engine.LoadScene(() => Build(highscoreURL));

    static GameObject Obj(string name, float x, float z, float y = 0.5f, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, z);
        g.transform.parent = parent;
        return g;
    }

    static Collider Box(GameObject g, float x, float y, float z, bool trigger = false)
    {
        Collider c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return c;
    }

    static Animation Anim(GameObject g, float length = 1f)
    {
        Animation a = g.AddComponent<Animation>();
        a.clip = Clip(a, g.name, length);
        return a;
    }

    static AnimationClip Clip(Animation a, string name, float length)
    {
        var clip = new AnimationClip { name = name, length = length };
        a.AddClip(clip, name);
        return clip;
    }

    /// <summary>A blank texture the size of the letter atlas: 8 x 4 cells of 64 pixels.</summary>
    static Renderer Blank(GameObject g)
    {
        Renderer r = g.AddComponent<Renderer>();
        r.material = new Material { mainTexture = new Texture2D(512, 256) };
        return r;
    }

    static CharChooser Letter(GameObject g)
    {
        CharChooser c = g.AddComponent<CharChooser>();
        c.letter = Blank(g);
        c.letterSizex = c.letterSizey = 64;
        c.xLetters = 8;
        c.yLetters = 4;
        return c;
    }

    static AudioSource Sound(string name, float length)
    {
        AudioSource s = Obj(name, 0, -20).AddComponent<AudioSource>();
        s.clip = new AudioClip { name = name, length = length };
        return s;
    }

    /// <summary>A menu button or board piece: a collider, a click animation, and a body that the disassembler frees.</summary>
    static GameObject Piece(string name, float x, float z, float width, float depth, out Animation click)
    {
        GameObject g = Obj(name, x, z);
        Box(g, width, 1, depth);
        click = Anim(g);
        g.AddComponent<Rigidbody>();
        return g;
    }

    static void Build(string highscoreURL)
    {
        GameObject cam = Obj("Main Camera", 0, 0, 50);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        InputManager input = cam.AddComponent<InputManager>();
        input.layerMask = -1;

        AudioManager audio = Obj("AudioManager", 0, -20).AddComponent<AudioManager>();
        audio.letterCollision = Sound("LetterCollisionSound", 0.3f);
        audio.tableCollision = Sound("TableCollisionSound", 0.4f);
        audio.menuInteraction = Sound("MenuSound", 0.2f);
        audio.music = Sound("Music", 120f);

        // The menu, left of the table, and the board's side pieces.
        MainMenu menu = Obj("MainMenu", -14, -20).AddComponent<MainMenu>();
        menu.mgr = input;
        menu.singleplayer = Piece("PlayButton", -14, 6, 3, 1.5f, out menu.singleAnim);
        menu.multiplayer = Piece("MultiplayerButton", -14, 4, 3, 1.5f, out menu.multiAnim);
        menu.languages = Piece("LanguagesButton", -14, 2, 3, 1.5f, out _);
        menu.music = Piece("MusicButton", -14, 0, 3, 1.5f, out menu.musicAnim);
        menu.sound = Piece("SoundButton", -14, -2, 3, 1.5f, out menu.soundAnim);
        menu.credits = Piece("CreditsButton", -14, -4, 3, 1.5f, out menu.creditsAnim);
        menu.resume = Piece("ResumeButton", -14, 8, 3, 1.5f, out menu.resumeAnim);
        menu.end = Piece("EndButton", -14, -6, 3, 1.5f, out menu.endAnim);
        menu.music_on = Anim(Obj("MusicOn", -12, 0, 0.5f, menu.music.transform));
        menu.sound_on = Anim(Obj("SoundOn", -12, -2, 0.5f, menu.sound.transform));
        GameObject left = Piece("BoardLeft", -9, -2, 1, 16, out _), right = Piece("BoardRight", 9, -2, 1, 16, out _);
        left.AddComponent<MenuAudioInteraction>();
        right.AddComponent<MenuAudioInteraction>();

        Disasembler disassembler = Obj("Disassembler", 0, -20).AddComponent<Disasembler>();
        disassembler.elements = new[] { menu.singleplayer, menu.multiplayer, menu.languages, menu.music, menu.sound, menu.credits, left, right };
        disassembler.pauseBtn = menu.resume;
        disassembler.endBtn = menu.end;
        disassembler.pauseOffPosition = new Vector3(-30, 0.5f, 8);
        disassembler.endOffPosiition = new Vector3(-30, 0.5f, -6);
        disassembler.spatula = Anim(Obj("Spatula", 0, -12)).gameObject;

        // The table: letters are fired from the spawner towards the row of slots, which the back
        // block closes behind.
        Box(Obj("Ground", 0, 0, -0.5f), 60, 1.4f, 40).gameObject.tag = "ground";
        BarrierController barrier = Obj("Barrier", 0, 2.5f).AddComponent<BarrierController>();
        Anim(barrier.gameObject);
        Collider backBlock = Box(Obj("BackBlock", 0, 5.1f), 16, 1, 0.5f);

        CompletedWord word = Obj("Word", 0, -20).AddComponent<CompletedWord>();
        word.positions = new LetterPosition[12];
        for (int i = 0; i < word.positions.Length; i++)
        {
            GameObject slot = Obj("Slot" + i, -6.6f + 1.2f * i, 4);
            Box(slot, 1.2f, 0.4f, 1.5f, true);
            word.positions[i] = slot.AddComponent<LetterPosition>();
        }
        GameObject orientation = Obj("Orientation", 0, 4, 0.3f);
        Box(orientation, 14.4f, 0.2f, 1.5f, true);
        orientation.AddComponent<OrientationEnforcer>();

        ScoreController score = Obj("Score", 0, 8).AddComponent<ScoreController>();
        score.text = score.gameObject.AddComponent<TextMesh>();
        score.extra = Obj("ScoreExtra", 0, 9, 0.5f, score.transform).AddComponent<TextMesh>();
        word.score = score;

        BoardButtons buttons = Obj("BoardButtons", 0, -20).AddComponent<BoardButtons>();
        buttons.mgr = input;
        buttons.submit = Obj("SubmitButton", -4, 7);
        buttons.cancel = Obj("CancelButton", 4, 7);
        foreach (GameObject b in new[] { buttons.submit, buttons.cancel })
        {
            Box(b, 3, 1, 1.5f);
            Anim(b);
        }
        GameObject pauseButton = Obj("PauseButton", 8, 7);
        Box(pauseButton, 1.5f, 1, 1.5f);
        PauseButton pause = pauseButton.AddComponent<PauseButton>();
        pause.imgr = input;

        LetterSpawner spawner = Obj("LetterSpawner", 0, -8).AddComponent<LetterSpawner>();
        spawner.spreadAngle = 60;
        spawner.minVelocity = 12;
        spawner.maxVelocity = 36;
        spawner.imgr = input;
        spawner.word = word;
        // English letter frequencies, A to Z, in percent.
        spawner.letterProbabilities = new[] { 8.17f, 1.49f, 2.78f, 4.25f, 12.70f, 2.23f, 2.02f, 6.09f, 6.97f, 0.15f, 0.77f, 4.03f, 2.41f,
            6.75f, 7.51f, 1.93f, 0.10f, 5.99f, 6.33f, 9.06f, 2.76f, 0.98f, 2.36f, 0.15f, 1.97f, 0.07f };
        for (int i = 0; i < spawner.letterProbabilities.Length; i++)
            spawner.letterProbabilities[i] /= 100.02f;
        GameObject letter = Obj("Letter", 0, -8);
        letter.SetActive(false);
        letter.tag = "letter";
        Letter(letter);
        letter.AddComponent<Rigidbody>().drag = 4;
        Box(letter, 0.8f, 0.8f, 0.8f);
        spawner.letterPrefab = letter.AddComponent<LetterDriver>();
        spawner.letterPrefab.driveForce = 2000;

        // The paper, right of the table, with the name and "Submit Score" lines above it.
        GameObject paper = Obj("Paper", 16, 0);
        Box(paper, 8, 0.2f, 12);
        Anim(paper);
        PaperDisplay display = paper.AddComponent<PaperDisplay>();
        display.imgr = input;
        display.text = paper.AddComponent<TextMesh>();
        display.nameDetector = Box(Obj("PaperName", 16, 5, 1), 7, 0.2f, 1.5f);
        display.submitDetector = Box(Obj("PaperSubmit", 16, -5, 1), 7, 0.2f, 1.5f);

        HighScoreController highScores = Obj("HighScores", 0, -20).AddComponent<HighScoreController>();
        if (highscoreURL != null)
            highScores.highscoreURL = highscoreURL;

        GameObject tutorial = Obj("Tutorial", 16, 13);
        Blank(tutorial);
        Box(tutorial, 8, 0.2f, 5);
        GameObject doNotShow = Obj("DoNotShow", 19, 11.5f, 1);
        Tutorial tut = tutorial.AddComponent<Tutorial>();
        tut.mgr = input;
        tut.donotshow = Box(doNotShow, 1, 0.2f, 1);
        tut.donotshowr = Blank(doNotShow);

        Obj("AdService", 0, -20).AddComponent<AdService>();

        GameObject cycle = Obj("GameCycleManager", 0, -20);
        Animation cycleAnim = Anim(cycle);
        GameCycleManager mgr = cycle.AddComponent<GameCycleManager>();
        mgr.startGame = Clip(cycleAnim, "StartGame", 1);
        mgr.logoIndicator = Anim(Obj("Logo", 0, 12), 2);
        mgr.mainMenu = menu;
        mgr.score = score;
        mgr.barrier = barrier;
        mgr.disassembler = disassembler;
        mgr.backBlock = backBlock;
        mgr.spawner = spawner;
        mgr.word = word;
        mgr.pause = pause;
        mgr.paper = display;
        mgr.boardButtons = buttons;
        mgr.highScores = highScores;
        mgr.tut = tut;

        GameObject loading = Obj("LoadingScreen", 0, -16);
        loading.AddComponent<Dictionary>().dictionary = "words.bin";
        LoadingScreen screen = loading.AddComponent<LoadingScreen>();
        screen.mgr = mgr;
        screen.input = input;
        screen.chars = new CharChooser[screen.message.Length];
        for (int i = 0; i < screen.chars.Length; i++)
            screen.chars[i] = Letter(Obj("LoadingChar" + i, -3 + i, -16, 0.5f, loading.transform));
    }
}
