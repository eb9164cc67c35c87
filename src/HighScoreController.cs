using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class HighScoreController : MonoBehaviour {
	
	/// <summary>
	/// Used as a comparer to sort scores from highest to lowest, with null records placed last.
	/// </summary>
	private class ScoreRecord : IComparer<ScoreRecord>
	{
		public string name;
		public int score;
		
		public ScoreRecord(string n, int s){name = n; score = s;}
		
		public int Compare (ScoreRecord one, ScoreRecord two)
		{
			if(one == null)
			{
				if(two == null)
					return 0;
				return 1;
			}
			else if(two == null)
			{
				return -1;
			}
			// A positive result when two scored higher puts two first.
			return two.score - one.score;
		}
		
	}
	
	/// <summary>
	/// The highscore URL.
	/// </summary>
	public string highscoreURL = "http://leaderboards.example/wordpuzzle.php";
	
	/// <summary>
	/// The get command.
	/// </summary>
	public string getCommand = string.Empty;
	
	/// <summary>
	/// The upload command.
	/// </summary>
	public string sendCommand = "?upload";
	
	/// <summary>
	/// The name of the send identifier name.
	/// </summary>
	public string sendIdName = "id";
	
	/// <summary>
	/// The name of the send name.
	/// </summary>
	public string sendNameName = "name";
	
	/// <summary>
	/// The name of the send score.
	/// </summary>
	public string sendScoreName = "score";
	
	/// <summary>
	/// The operation completed.
	/// </summary>
	private bool operationCompleted;
	
	/// <summary>
	/// The scores.
	/// </summary>
	private List<ScoreRecord> scores;
	
	/// <summary>
	/// Occurs when completed.
	/// </summary>
	public event System.Action completed;
	
	/// <summary>
	/// Occurs when error.
	/// </summary>
	public event System.Action<string> error;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// True means no request is pending.
		operationCompleted = true;
		scores = new List<ScoreRecord>(6);
	}
	
	/// <summary>
	/// Gets the high scores.
	/// </summary>
	public void GetHighScores()
	{
		operationCompleted = false;
		StartCoroutine(DoGetScores());
	}
	
	
	/// <summary>
	/// Sends the high score.
	/// </summary>
	public void SendHighScore()
	{
		operationCompleted = false;
		StartCoroutine(DoSendScore());
	}
	
	
	/// <summary>
	/// Is operation completed
	/// </summary>
	public bool isCompleted()
	{
		return operationCompleted;
	}
	
	
	/// <summary>
	/// Gets the scores to display.
	/// </summary>
	/// <returns>
	/// The scores to display.
	/// </returns>
	public string GetScoresToDisplay()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("<material=0>[{0}]</material><material=1>\n\n", PlayerPrefs.GetString("name", "<Your name>"));
		sb.AppendLine("High Scores:\n------------------------------");
		// The device best score is added only for the duration of the sort, so the player's own
		// entry is ranked among the server entries. It is removed again below, so the list keeps
		// only server data for the next call.
		ScoreRecord rec = new ScoreRecord(PlayerPrefs.GetString("name", "You"), PlayerPrefs.GetInt("highscore"));
		scores.Add(rec);
		// Any element can act as the comparer because Compare uses no instance fields. The list is
		// never empty here, since rec was just added.
		scores.Sort(scores[0]);
		foreach(ScoreRecord r in scores)
		{
			sb.AppendFormat("{0}: {1}\n", r.name, r.score);
		}
		// Pads the text to 7 lines so "Submit Score" stays in a fixed place. For example, 4
		// entries add 3 blank lines, and more than 7 entries add none.
		for(int i = 0; i < 7 - scores.Count; i++)
			sb.AppendLine();
		sb.Append("</material>");
		sb.AppendLine("<material=0>Submit Score</material>");
		
		scores.Remove(rec);
		return sb.ToString();
	}
	
	
	/// <summary>
	/// Does the get scores.
	/// </summary>
	/// <returns>
	/// The get scores.
	/// </returns>
	private IEnumerator DoGetScores()
	{
		string url = highscoreURL + getCommand;
		WWWForm frm = new WWWForm();
		frm.AddField(sendIdName, SystemInfo.deviceUniqueIdentifier);
		WWW www = new WWW(url, frm);
		yield return www;
		
		// An empty error string also counts as success here.
		if(www.error == null || www.error == string.Empty)
		{
			// The list is cleared before parsing, so a malformed reply leaves it partly filled.
			scores.Clear();
			bool err = false;
			// Each line must read "name=score". A line without exactly one '=', or with a
			// non-integer score, stops parsing and reports "Server error". An empty line counts as
			// malformed.
			if(www.text.Length != 0)
			{
				string[] resp = www.text.Split(new char[]{'\n'});
				foreach(string line in resp)
				{
					string[] comps = line.Split(new char[]{'='});
					if(comps.Length != 2)
					{
						err = true;
						break;
					}
					string name = comps[0];
					int score;
					if(!int.TryParse(comps[1], out score))
					{
						err = true;
						break;
					}
					scores.Add(new ScoreRecord(name, score));
				}
			}
			if(err == true)
			{
				if(error != null)
					error("Server error");
			}
			else
			{
				if(completed != null)
					completed();
			}
		}
		else
		{
			if(error != null)
				error(www.error);
		}
		// The flag is set only after the callbacks have run.
		operationCompleted = true;
	}
	
	
	/// <summary>
	/// Does the send score.
	/// </summary>
	/// <returns>
	/// The send score.
	/// </returns>
	private IEnumerator DoSendScore()
	{
		string url = highscoreURL + sendCommand;
        WWWForm form = new WWWForm();
        form.AddField(sendIdName, SystemInfo.deviceUniqueIdentifier);
        form.AddField(sendNameName, PlayerPrefs.GetString("name"));
        // Sends the stored device best, not the score of the last game.
        form.AddField(sendScoreName, PlayerPrefs.GetInt("highscore"));
		WWW www = new WWW(url, form);
		yield return www;
		
		if(www.error == null || www.error == string.Empty)
		{
			if(completed != null)
				completed();
		}
		else
		{
			if(error != null)
				error(www.error);
		}
		operationCompleted = true;
	}	
}
