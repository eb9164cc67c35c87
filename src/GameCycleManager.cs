using UnityEngine;
using System.Collections.Generic;

public class GameCycleManager : MonoBehaviour
{
	public const string HIGHSCORE = "highscore";
	
	public const string NAME = "name";
	
	/// <summary>
	/// The game menu.
	/// </summary>
	public MainMenu mainMenu;
	
	
	/// <summary>
	/// Scoreboard controller.
	/// </summary>
	public ScoreController score;
	
	
	/// <summary>
	/// The barrier controller.
	/// </summary>
	public BarrierController barrier;
	
	
	/// <summary>
	/// The disassembler.
	/// </summary>
	public Disasembler disassembler;
	
	
	/// <summary>
	/// The start game.
	/// </summary>
	public AnimationClip startGame;
	
	
	/// <summary>
	/// The back block.
	/// </summary>
	public Collider backBlock;	
	
	
	/// <summary>
	/// The spawner.
	/// </summary>
	public LetterSpawner spawner;
	
	
	/// <summary>
	/// The word.
	/// </summary>
	public CompletedWord word;
	
	
	/// <summary>
	/// The pause.
	/// </summary>
	public PauseButton pause;
	
	
	/// <summary>
	/// The paper.
	/// </summary>
	public PaperDisplay paper;
	
	
	/// <summary>
	/// The number of stages per game.
	/// </summary>
	public int numStages = 5;
	
	
	/// <summary>
	/// The logo indicator.
	/// </summary>
	public Animation logoIndicator;
	
	/// <summary>
	/// The logo animation duration per stage.
	/// </summary>
	private float dt;
	
	
	/// <summary>
	/// The timestamp.
	/// </summary>
	private float timestamp;
	
	/// <summary>
	/// The current stage.
	/// </summary>
	private int currstage;
	
	
	/// <summary>
	/// The logo animating.
	/// </summary>
	private bool logoAnimating;
	
	
	/// <summary>
	/// The boardButtons.
	/// </summary>
	public BoardButtons boardButtons;
	
	/// <summary>
	/// The highscores manager.
	/// </summary>
	public HighScoreController highScores;
	
	/// <summary>
	/// The tut.
	/// </summary>
	public Tutorial tut;
	
	/// <summary>
	/// Are we in game currently?
	/// </summary>
	private bool ingame;
	
	/// <summary>
	/// Are we in the name editing mode?
	/// </summary>
	private bool nameEditing;
	
	/// <summary>
	/// Game start.
	/// </summary>
	private void Start()
	{
		boardButtons.working = false;
		
		mainMenu.startSingleplayer += StartGame;
		mainMenu.endGame += EndGame;
		mainMenu.resumeGame += ResumeGame;
		mainMenu.showCredits +=  ShowCredits;
		
		score.gameObject.SetActive(false);
		
		boardButtons.clearWord += ClearWord;
		spawner.fireingEnded += LowerBarrier;
	
		boardButtons.submitWord += SubmitWord;
		
		pause.pressed += DisplayPauseMenu;
		pause.gameObject.SetActive(false);
		
		paper.SetVisible(false);
		paper.done += ShowMainMenu;
		paper.nameEdit += ShowNameEditor;
		paper.submitHighscore += DoSubmitScore;
		
		highScores.completed += CompletedScoresLoad;
		highScores.error += ShowError;
		
		currstage = 0;
		
		// The logo clip length is split evenly across the stages, so each submitted word advances
		// the logo by one share. For example, a 2 s clip with 5 stages gives 0.4 s of playback per
		// word.
		dt = logoIndicator[logoIndicator.clip.name].length;
		dt /= numStages;
		timestamp = Time.time;
		logoAnimating = false;
		
		ingame = false;
		nameEditing = false;
		
		Flurry.LogEvent("game_started");
	}
	
	
	/// <summary>
	/// Makes game ready to play after start
	/// </summary>
	public void Begin()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		animation.Play();
		// Speed 0 freezes the logo on its current frame. It only moves during the dt window that
		// SubmitWord opens.
		logoIndicator[logoIndicator.clip.name].speed = 0f;
		logoIndicator.Play();
	}
	
	
	/// <summary>
	/// Endgame controller method
	/// </summary>
	void EndGame()
	{
		Flurry.EndTimedEvent("singleplayer");
		disassembler.DisassemblePause();
		spawner.Reset();
		currstage = 0;
		// The menu appears only once the disassembly animation has finished. Invoke looks the
		// method up by its name string, so renaming ShowMainMenu silently breaks this call.
		Invoke("ShowMainMenu", disassembler.AnimationLength);
	}
	
	
	/// <summary>
	/// Shows main menu callback
	/// </summary>
	void ShowMainMenu()
	{
		paper.submitDetector.enabled = false;
		
		// If the player has just saved a name in the name editor, go on to the high score list
		// instead of the menu. The flag is cleared first so the next "done" returns to the menu.
		if(nameEditing == true && PlayerPrefs.HasKey(NAME) == true)
		{
			nameEditing = false;
			DisplayHighscores();
			return;
		}
		
		disassembler.Reassemble();
		paper.SetVisible(false);
		
		logoAnimating = false;
		// The logo is rewound only when leaving a game, so returning from the credits keeps its
		// position.
		if(ingame == true)
		{
			ingame = false;
			logoIndicator[logoIndicator.clip.name].normalizedTime = 0f;
			logoIndicator[logoIndicator.clip.name].speed = 0f;
			logoIndicator.Play();
		}
	}
	
	
	/// <summary>
	/// Starts the game
	/// </summary>
	private void StartGame()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Flurry.LogTimedEvent("singleplayer");
		
		if(Random.value > 0.5f)
			AdService.ShowAd();
		
		tut.ShowTutorial();
		disassembler.Disassemble();
		animation[startGame.name].speed = 1f;
		animation[startGame.name].normalizedTime = 0f;
		animation.Play(startGame.name);
		score.Score = 0;
		word.Reset();
		// Letters start firing only after disassembly ends. The string must match StartFireing.
		Invoke("StartFireing", disassembler.AnimationLength);
	}
	
	
	/// <summary>
	/// Lowers the barrier.
	/// </summary>
	void LowerBarrier()
	{
		// This runs from spawner.fireingEnded, after every letter has landed. Only then do
		// dragging, the buttons and pause become active.
		backBlock.enabled = true;
		barrier.Raised = false;
		boardButtons.working = true;
		score.gameObject.SetActive(true);
		pause.gameObject.SetActive(true);			
		ingame = true;
	}
	
	
	/// <summary>
	/// Shows the name editor.
	/// </summary>
	private void ShowNameEditor()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		// Toggling the paper object off and on makes its OnDisable and OnEnable run again before
		// the name input is shown.
		paper.gameObject.SetActive(false);
		paper.gameObject.SetActive(true);
		
		paper.ShowNameInput("<material=1>Your Name:</material>\n" + "<material=0>{0}\n\n\n\n\n\n</material>");
		paper.nameDetector.enabled = false;
		nameEditing = true;
	}
	
	/// <summary>
	/// Submits the word.
	/// </summary>
	void SubmitWord()
	{
		// The word is scored before the stage advances, so currstage counts the words submitted so
		// far.
		word.CalculateScore();
		currstage++;
		// With numStages = 5, words 1 to 4 launch a new set of letters and word 5 ends the game.
		if(currstage < numStages)
		{
			// Reset must come before Fire so the pooled letters restart from the spawner and every
			// slot is released.
			spawner.Reset();
			barrier.Raised = true;
			backBlock.enabled = false;
			boardButtons.working = false;
			pause.gameObject.SetActive(false);
			spawner.Fire();
		}
		else {
			ShowFinalScore();
		}
		// This runs on both intermediate and final stages. It lets the logo play for one dt, and
		// Update freezes it again.
		logoIndicator[logoIndicator.clip.name].speed = 1f;
		logoIndicator.Play();
		timestamp = Time.time + dt;
		logoAnimating = true;
	}
	
	
	/// <summary>
	/// Shows the final score.
	/// </summary>
	private void ShowFinalScore()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		spawner.Reset();
		// Plays the start clip backwards from its end.
		animation[startGame.name].normalizedTime = 1f;
		animation[startGame.name].speed = -1f;
		animation.Play(startGame.name);
		pause.gameObject.SetActive(false);
		score.gameObject.SetActive(false);
		backBlock.enabled = false;
		barrier.Raised = true;			
		boardButtons.working = false;
		string[] words = word.GetSubmittedWords();
		
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("<material=1>");
		for(int i = 0; i < words.Length; i++)
		{
			// A word missing from the dictionary is listed with the penalty value.
			int sc = word.invalidWordPenalty;
			if(Dictionary.Dict.ContainsKey(words[i]))
				sc = Dictionary.Dict[words[i]];
			sb.AppendLine(string.Format("{0}: {1} pt.", words[i], sc));
		}
		sb.AppendLine("------------------------------");
		sb.Append(string.Format("Total: {0}pt.", score.Score));
		// The device best is overwritten only when it is beaten. Save writes it out immediately.
		if(PlayerPrefs.GetInt(HIGHSCORE, 0) < score.Score)
		{
			PlayerPrefs.SetInt(HIGHSCORE, score.Score);
			PlayerPrefs.Save();
		}
		
		sb.Append("</material>");
		
		paper.text.text = sb.ToString();
		paper.nameDetector.enabled = false;
		paper.SetVisible(true);
		// Resetting here means the next StartGame begins at stage 0.
		currstage = 0;
		
		if(Random.value > 0.5f)
			AdService.ShowAd();
	}
	
	
	/// <summary>
	/// Does the submit score.
	/// </summary>
	private void DoSubmitScore()
	{
		paper.text.text = "<material=1>sending...</material>";
		highScores.SendHighScore();
	}
	
	
	/// <summary>
	/// Clears the word.
	/// </summary>
	void ClearWord()
	{
		word.EjectLetters();
	}
	
	
	/// <summary>
	/// Starts the fireing.
	/// </summary>
	void StartFireing()
	{
		spawner.Fire();
	}
	
	
	/// <summary>
	/// Displaies the pause menu.
	/// </summary>
	void DisplayPauseMenu()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		// Runs the start clip backwards, as at game end.
		animation[startGame.name].speed = -1f;
		animation[startGame.name].normalizedTime = 1f;
		animation.Play(startGame.name);
		disassembler.ReassemblePause();
		score.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		barrier.Raised = true;
		backBlock.enabled = false;
		spawner.Hide();
		boardButtons.working = false;
		mainMenu.SetPauseDisplay(true);
	}
	
	
	/// <summary>
	/// Resumes the game.
	/// </summary>
	void ResumeGame()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		animation[startGame.name].speed = 1f;
		animation[startGame.name].normalizedTime = 0f;
		animation.Play(startGame.name);
		disassembler.DisassemblePause();
		// ReturnToGame is called by name after the animation, so the string must match the method.
		Invoke("ReturnToGame", disassembler.AnimationLength);
	}
	
	
	/// <summary>
	/// Returns to the game.
	/// </summary>
	void ReturnToGame()
	{
		score.gameObject.SetActive(true);
		pause.gameObject.SetActive(true);
		barrier.Raised = false;
		backBlock.enabled = true;
		boardButtons.working = true;
		spawner.Show();
	}
	
	
	/// <summary>
	/// Shows the credits.
	/// </summary>
	void ShowCredits()
	{
		disassembler.Disassemble();
		Invoke("DisplayHighscores", disassembler.AnimationLength);
	}
	
	
	/// <summary>
	/// Displaies the highscores.
	/// </summary>
	private void DisplayHighscores()
	{
		paper.text.text = "<material=1>loading...</material>";
		
		// With no stored name, the player must enter one before the list is requested.
		if(PlayerPrefs.HasKey(NAME) == true)
		{
			highScores.GetHighScores();
			paper.submitDetector.enabled = true;
		}
		else
		{
			paper.ShowNameInput("<material=1>Your Name:\n</material>" + "<material=0>{0}\n\n\n\n\n\n</material>");
			paper.nameDetector.enabled = false;
			nameEditing = true;
		}
		
		paper.SetVisible(true);
	}
	
	
	/// <summary>
	/// Callback that is executed after getting the highscore list is accomplished
	/// </summary>
	private void CompletedScoresLoad()
	{
		paper.text.text = highScores.GetScoresToDisplay();
		paper.nameDetector.enabled = true;
	}	
	
	
	/// <summary>
	/// Shows the error.
	/// </summary>
	/// <param name='txt'>
	/// Error text.
	/// </param>
	void ShowError(string txt)
	{
		paper.FormatText(txt);
		paper.SetVisible(true);
	}
	
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// Freezes the logo once its per-stage window has passed.
		if(logoAnimating && timestamp < Time.time)
		{
			logoAnimating = false;
			logoIndicator[logoIndicator.clip.name].speed = 0f;
			logoIndicator.Play();
		}
	}
}
