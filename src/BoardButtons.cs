/*
 * Turns taps on the submit and cancel button colliders into the submitWord and clearWord events,
 * playing each button's press animation, but only while working is true.
 */
using UnityEngine;
using System;

public class BoardButtons : MonoBehaviour, IInputResponder {
    public GameObject submit, cancel;
    public InputManager mgr;
    public bool working;
    public event Action submitWord, clearWord;

    Collider submit_col, cancel_col;
    Animation submitAnim, cancelAnim;

    // Use this for initialization
    void Start()
    {
        submit_col = submit.GetComponent<Collider>();
        cancel_col = cancel.GetComponent<Collider>();

        submitAnim = submit.GetComponent<Animation>();
        // Parked at the clip's end so the button rests in its final pose until pressed.
        submitAnim[submitAnim.clip.name].normalizedTime = 1.0f;
        submitAnim[submitAnim.clip.name].speed = 1.0f;
        submitAnim.Play();

        cancelAnim = cancel.GetComponent<Animation>();
        cancelAnim[cancelAnim.clip.name].normalizedTime = 1.0f;
        cancelAnim[cancelAnim.clip.name].speed = 1.0f;
        cancelAnim.Play();

        // Registers with the InputManager so it receives the IInputResponder calls.
        mgr.AddResponder(this);
    }

    public void StartRespondToInput(Collider active, Vector3 pos, int id)
    {
        if (working)
        {
            if (active == submit_col)
            {
                submitAnim[submitAnim.clip.name].normalizedTime = 0.0f;
                submitAnim.Play();
                // Raised only when there are subscribers, since invoking an empty event would
                // throw.
                if (submitWord != null)
                    submitWord();
            }
            else if (active == cancel_col)
            {
                cancelAnim[cancelAnim.clip.name].normalizedTime = 0.0f;
                cancelAnim.Play();
                if (clearWord != null)
                    clearWord();
            }
        }
    }

    /// <summary>
    /// No drag or release handling is needed; these exist for IInputResponder.
    /// </summary>
    public void UpdateInteraction(Vector3 delta, int id) { }
    public void EndInteraction(int id) { }
}
