/*
 * Shows a paper sheet that animates in and out, displays word-wrapped text or a live name prompt,
 * and reports taps through events. SetVisible plays the show clip forward and only arms taps 0.1 s
 * later, through DelaydAction. ShowNameInput opens a keyboard, and Update copies its text into the
 * display each frame. A tap elsewhere on the armed sheet stores the typed name, closes the
 * keyboard and raises done.
 */
using System;
using System.Text;
using UnityEngine;

public class PaperDisplay : MonoBehaviour, IInputResponder {
	public InputManager imgr;
	public TextMesh text;
	public Collider nameDetector;
	public Collider submitDetector;
	
	private bool _active;
	private FakeTouchScreenKeyboard kbd;
	private string inputFormat;
	
	public event Action done;
	public event Action nameEdit;
	public event Action submitHighscore;
	
	public int lineWidth = 12;
	public int numLines = 12;
	
	private void Start() {
		imgr.AddResponder(this);
		_active = false;
		// Playing backward from 0 leaves the sheet resting on its hidden first frame.
		animation[animation.clip.name].speed = -1.0f;
		animation[animation.clip.name].normalizedTime = 0.0f;
		animation.Play();
        kbd = null;
        inputFormat = "{0}";
        nameDetector.enabled = false;
        submitDetector.enabled = false;
	}
	
	public void SetVisible(bool state) {
		if(state != _active) {
			if(state) {
				animation[animation.clip.name].speed = 1.0f;
				animation[animation.clip.name].normalizedTime = 0.0f;
				animation.Play();
				// Until DelaydAction runs, taps outside the two detectors do nothing.
				Invoke("DelaydAction", 0.1f);
			} else {
				_active = false;
				animation[animation.clip.name].speed = -1.0f;
				animation[animation.clip.name].normalizedTime = 1.0f;
				animation.Play();
			}
		}
	}
	
	public void FormatText(string txt) {
		StringBuilder sb = new StringBuilder();
		
		sb.Append("<material=1>");
		
		// i counts characters on the current line, including one space per word, and a newline
		// follows any word that pushes it past lineWidth. With lineWidth 12, "hello big world"
		// reaches 6, then 10, then 16, so the newline comes after "world". A single word longer
		// than lineWidth still stays on one line.
		int i = 0;
		string[] txt_l = txt.Split(' ');
		for(int j = 0;j < txt_l.Length;++j) {
			sb.Append(txt_l[j]);
			i += txt_l[j].Length + 1;
			if(i > lineWidth) {
				i = 0;
				sb.Append('\n');
			} else {
				sb.Append(' ');
			}
		}
		
		sb.Append("</material>");
		
		text.text = sb.ToString();
	}
	
	public void ShowNameInput(string fmt) {
        inputFormat = fmt;
        // The keyboard is prefilled with the last saved name. inputFormat should contain {0} for
        // the typed text to appear.
        kbd = FakeTouchScreenKeyboard.Open(PlayerPrefs.GetString("name"), TouchScreenKeyboardType.Default, false, false, false, true, "Your name");
        text.text = string.Format(inputFormat, kbd.text);
	}
	
	private void DelaydAction() {
		_active = true;
	}
	
	public void StartRespondToInput(Collider active, Vector3 pos, int id) {
		if(active == nameDetector) {
			if(nameEdit != null) {
				nameEdit();
			}
		} else if(active == submitDetector) {
			if(submitHighscore != null) {
				submitHighscore();
			}
		} else if(_active) {
            if(kbd != null) {
                // Empty input keeps the previously saved name.
                if(kbd.text != string.Empty) {
                    PlayerPrefs.SetString("name", kbd.text);
                    PlayerPrefs.Save();
                }
                kbd = null;
            }
			if(done != null) {
				done();
			}
		}
	}
	
	public void UpdateInteraction(Vector3 pos, int id) {}
	public void EndInteraction(int id) {}
	
	private void Update() {
        if(kbd != null) {
            text.text = string.Format(inputFormat, kbd.text);
        }
	}
}
