/*
 * Declares the touch-responder contract used by every input-driven component here, and a tutorial
 * overlay that implements it. The overlay starts hidden, and ShowTutorial reveals it only while
 * the tutorial_shown preference is 0. Tapping the overlay hides it again. Tapping the do-not-show
 * box toggles that preference and its checkmark renderer.
 */
using UnityEngine;

public interface IInputResponder {
	/// <summary>
	/// active is the collider the touch began on; the responders here compare it by reference with
	/// their own colliders.
	/// </summary>
	void StartRespondToInput(Collider active, Vector3 pos, int id);
	void UpdateInteraction(Vector3 pos, int id);
	void EndInteraction(int id);
}

public class Tutorial : MonoBehaviour, IInputResponder {
	private const string TUT_SHOWN_KEY = "tutorial_shown";
	
	public InputManager mgr;
	public Collider donotshow;
	public Renderer donotshowr;
	
	private Renderer graphics;
	private Collider sensor;
	private bool dns = false;
	
	// Use this for initialization
	private void Start () {
		graphics = GetComponent<Renderer>();
		sensor = GetComponent<Collider>();
		
		graphics.enabled = false;
		sensor.enabled = false;
		donotshow.enabled = false;
		donotshowr.enabled = false;
		
		mgr.AddResponder(this);
		// dns mirrors the stored preference, so the checkmark matches it when the overlay appears.
		dns = PlayerPrefs.GetInt(TUT_SHOWN_KEY,0) != 0;
	}
	
	public void ShowTutorial() {
		if(PlayerPrefs.GetInt(TUT_SHOWN_KEY,0) == 0) {
			graphics.enabled = true;
			sensor.enabled = true;
			donotshow.enabled = true;
			donotshowr.enabled = dns;
		}
	}
	
	public void StartRespondToInput(Collider active, Vector3 pos, int id) {
		if(active == donotshow) {
			dns = !dns;
			donotshowr.enabled = dns;
			// Saving 1 makes every later ShowTutorial call do nothing, including in later
			// sessions; toggling back to 0 enables it again.
			PlayerPrefs.SetInt(TUT_SHOWN_KEY, dns ? 1 : 0);
			PlayerPrefs.Save();
		} else if(active == sensor) {
			// Disabling the sensor and the do-not-show collider as well keeps the hidden overlay
			// from receiving further taps.
			graphics.enabled = false;
			sensor.enabled = false;
			donotshow.enabled = false;
			donotshowr.enabled = false;
		}
	}
	public void UpdateInteraction(Vector3 pos, int id) {}
	public void EndInteraction(int id) {}
}
