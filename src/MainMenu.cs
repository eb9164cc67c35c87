/*
 * Drives a menu of 3D buttons. On start it caches each button's collider, snaps every button
 * animation to its last frame, sets the music and sound toggle animations to match the
 * AudioManager flags, and registers with the InputManager. Touches arrive through
 * StartRespondToInput, which matches the touched collider against the cached ones. It then plays
 * click feedback and either raises the matching event or flips an audio flag. SetPauseDisplay
 * swaps the main-menu buttons for the resume and end buttons.
 */
using System;
using UnityEngine;

public class MainMenu : MonoBehaviour, IInputResponder {
	
	public GameObject singleplayer;
	public GameObject multiplayer;
	public GameObject languages;
	public GameObject music;
	public GameObject sound;
	public GameObject credits;
	public GameObject resume;
	public GameObject end;	
	
	public InputManager mgr;
	
	public Animation singleAnim;
	public Animation multiAnim;
	public Animation musicAnim;
	public Animation soundAnim;
	public Animation creditsAnim;
	public Animation resumeAnim;
	public Animation endAnim;
	
	public Animation music_on;
	public Animation sound_on;
	
	/// <summary>
	/// These colliders are filled in Start and compared by reference in StartRespondToInput, so
	/// they stay null until Start has run.
	/// </summary>
	private Collider single_col;
	private Collider multi_col;
	private Collider music_col;
	private Collider sound_col;
	private Collider credits_col;
	private Collider resume_col;
	private Collider end_col;
	
	public event Action startSingleplayer;
	public event Action startMultiplayer;
	public event Action showCredits;
	public event Action resumeGame;
	public event Action endGame;
	
	private void Start() {
		single_col = singleplayer.GetComponent<Collider>();
		multi_col = multiplayer.GetComponent<Collider>();
		music_col = music.GetComponent<Collider>();
		sound_col = sound.GetComponent<Collider>();
		credits_col  = credits.GetComponent<Collider>();
		resume_col = resume.GetComponent<Collider>();
		end_col = end.GetComponent<Collider>();
		
		// Setting normalizedTime to 1 before Play puts each button on the final frame of its click
		// clip, so buttons rest in their idle pose instead of animating once on load.
		singleAnim[singleAnim.clip.name].normalizedTime = 1.0f;
		singleAnim.Play();
		multiAnim[multiAnim.clip.name].normalizedTime = 1.0f;
		multiAnim.Play();
		musicAnim[musicAnim.clip.name].normalizedTime = 1.0f;
		musicAnim.Play();
		soundAnim[soundAnim.clip.name].normalizedTime = 1.0f;
		soundAnim.Play();
		creditsAnim[creditsAnim.clip.name].normalizedTime = 1.0f;
		creditsAnim.Play();
		resumeAnim[resumeAnim.clip.name].normalizedTime = 1.0f;
		resumeAnim.Play();
		endAnim[endAnim.clip.name].normalizedTime = 1.0f;
		endAnim.Play();
		
		mgr.AddResponder(this);
		
		// The toggle clips encode state by the end they rest on. Played forward from 1, a clip
		// holds its last frame, which is the enabled pose. Played backward from 0, it holds its
		// first frame, which is the disabled pose.
		if(AudioManager.GetInstance().MusicEnabled) {
			music_on[music_on.clip.name].normalizedTime = 1.0f;
			music_on[music_on.clip.name].speed = 1.0f;
			music_on.Play();
		} else {
			music_on[music_on.clip.name].normalizedTime = 0.0f;
			music_on[music_on.clip.name].speed = -1.0f;
			music_on.Play();
		}
		
		if(AudioManager.GetInstance().SoundEnabled) {
			sound_on[sound_on.clip.name].normalizedTime = 1.0f;
			sound_on[sound_on.clip.name].speed = 1.0f;
			sound_on.Play();
		} else {
			sound_on[sound_on.clip.name].normalizedTime = 0.0f;
			sound_on[sound_on.clip.name].speed = -1.0f;
			sound_on.Play();
		}
		
		// hide extra
		resume.SetActive(false);
		end.SetActive(false);
	}
	
	public void StartRespondToInput(Collider active, Vector3 pos, int id) {
		if(active == single_col) {
			ButtonClickAnim(singleAnim);
			AudioManager.GetInstance().menuInteraction.Play();
			if(startSingleplayer != null) {
				startSingleplayer();
			}
		} else if(active == multi_col) {
			// The multiplayer button only raises its event, with no click animation or menu sound.
			if(startMultiplayer != null) {
				startMultiplayer();
			}
		} else if(active == music_col) {
			ButtonClickAnim(musicAnim);
			AudioManager.GetInstance().menuInteraction.Play();
			if(AudioManager.GetInstance().MusicEnabled) {
				music_on[music_on.clip.name].normalizedTime = 1.0f;
				music_on[music_on.clip.name].speed = -1.0f;
				music_on.Play();
			} else {
				music_on[music_on.clip.name].normalizedTime = 0.0f;
				music_on[music_on.clip.name].speed = 1.0f;
				music_on.Play();
			}
			AudioManager.GetInstance().MusicEnabled = !AudioManager.GetInstance().MusicEnabled;
		} else if(active == sound_col) {
			ButtonClickAnim(soundAnim);
			AudioManager.GetInstance().menuInteraction.Play();
			// Same ordering as the music toggle: the direction is chosen from the old SoundEnabled
			// value, then the value is inverted.
			if(AudioManager.GetInstance().SoundEnabled) {
				sound_on[sound_on.clip.name].normalizedTime = 1.0f;
				sound_on[sound_on.clip.name].speed = -1.0f;
				sound_on.Play();
			} else {
				sound_on[sound_on.clip.name].normalizedTime = 0.0f;
				sound_on[sound_on.clip.name].speed = 1.0f;
				sound_on.Play();
			}
			AudioManager.GetInstance().SoundEnabled = !AudioManager.GetInstance().SoundEnabled;
		} else if(active == credits_col) {
			ButtonClickAnim(creditsAnim);
			AudioManager.GetInstance().menuInteraction.Play();
		 	
		 	if(showCredits != null) {
				showCredits();
			}
		} else if(active == resume_col) {
			ButtonClickAnim(resumeAnim);
			AudioManager.GetInstance().menuInteraction.Play();
			if(resumeGame != null) {
				resumeGame();
			}
		} else if(active == end_col) {
			ButtonClickAnim(endAnim);
			AudioManager.GetInstance().menuInteraction.Play();
			if(endGame != null) {
				endGame();
			}
		}
	}
	
	public void UpdateInteraction(Vector3 delta, int id) {}
	public void EndInteraction(int id) {}
	
	protected void ButtonClickAnim(Animation anim) {
		// Restarting from 0 plays the whole click clip, which ends back on the idle last frame set
		// in Start.
		anim[anim.clip.name].normalizedTime = 0.0f;
		anim.Play();
	}
	
	/// <summary>
	/// A true state shows the pause layout: it hides single, multi, languages and credits, and
	/// shows resume and end. The music and sound buttons keep their visibility in both layouts.
	/// </summary>
	public void SetPauseDisplay(bool state) {
		singleplayer.SetActive(!state);
		multiplayer.SetActive(!state);
		languages.SetActive(!state);
		credits.SetActive(!state);
		
		resume.SetActive(state);
		end.SetActive(state);
	}
}
