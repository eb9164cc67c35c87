/*
 * Scores the word formed by the letters in the board's positions against the loaded word list and
 * remembers every submitted word until Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CompletedWord : MonoBehaviour
{
    public LetterPosition[] positions;
    public ScoreController score;

    public int invalidWordPenalty = -20;
    public float ejectionSpeed = 15.0f;

    StringBuilder sb;
    List<string> words;

    // Use this for initialization
    void Start()
    {
        sb = new StringBuilder(positions.Length);
        words = new List<string>();
    }

    public void CalculateScore()
    {
        sb.Remove(0, sb.Length);

        // Empty positions are skipped, so letters close up: 'C', empty, 'T' reads "CT".
        for (int i = 0; i < positions.Length; i++)
            if (positions[i].Occupied)
                sb.Append(positions[i].Letter);

        string word = sb.ToString();

        // Recorded whether or not it is a real word.
        words.Add(word);

        if (Dictionary.Dict.ContainsKey(word))
        {
            int score = Dictionary.Dict[word];
            this.score.Score += score;
            this.score.SetScoreExtra(score);
        }
        else
        {
            // Unknown words add invalidWordPenalty, which at its default of -20 lowers the score
            // by 20; Dictionary must have finished loading, as Dict stays null until then.
            score.Score += invalidWordPenalty;
            score.SetScoreExtra(invalidWordPenalty);
        }
    }

    public void EjectLetters()
    {
        for (int i = 0; i < positions.Length; i++)
            positions[i].EjectLetter(ejectionSpeed);
    }

    public string[] GetSubmittedWords()
    {
        return words.ToArray();
    }

    public void Reset()
    {
        words.Clear();
    }
}
