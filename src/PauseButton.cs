/*
 * Raises pressed when a touch starts on this object's own collider, after registering with the
 * InputManager in Start.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PauseButton : MonoBehaviour, IInputResponder {
	public InputManager imgr;
	
	public event Action pressed;
	
	private Collider sensor;
	
	private void Start() {
		sensor = GetComponent<Collider>();
		imgr.AddResponder(this);
	}
	
	public void StartRespondToInput(Collider active, Vector3 pos, int id) {
		if(active == sensor) {
			if(pressed != null) {
				pressed();
			}
		}
	}
	public void UpdateInteraction(Vector3 pos, int id) {}
	public void EndInteraction(int id) {}
}
