/*
 * Shows the running score as "N pt." and, for extraDisplayLenth seconds, shows a bonus amount in a
 * second text that then clears itself.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour {
    
    public TextMesh text;
    public TextMesh extra;
    public float extraDisplayLenth = 2.0f;
    
    private int score;
    
    private void Start() {
        score = 0;
        text.text = string.Format("{0} pt.", score);
        extra.text = string.Empty;
    }
	
    /// <summary>
    /// Assigning Score also rewrites the main text, so score changes should go through this setter
    /// rather than the field.
    /// </summary>
    public int Score {
        get {
            return score;
        }
        set {
            score = value;
            text.text = string.Format("{0} pt.", score);
        }
    }
    
    public void SetScoreExtra(int s) {
        extra.text = string.Format("{0} pt.", s);
        // HideExtra is scheduled by name, so renaming that method requires updating this string.
        Invoke("HideExtra", extraDisplayLenth);
    }
    
    private void HideExtra() {
        extra.text = string.Empty;
    }
    
}
