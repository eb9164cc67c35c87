/*
 * Plays a collision sound at this object's position when it hits a letter- or ground-tagged
 * collider faster than collisionForceTreshold, choosing the clip by tag; it stays silent while
 * sound is disabled.
 */
using UnityEngine;

public class MenuAudioInteraction : MonoBehaviour {
	public float collisionForceTreshold = 10.0f;
	
	private void OnCollisionEnter(Collision col) {
		if(!AudioManager.GetInstance().SoundEnabled) {
			return;
		}
		if(col.collider.CompareTag("letter")) {
			if(col.relativeVelocity.magnitude > collisionForceTreshold) {
				AudioManager.GetInstance().PlayLetterCollision(transform.position);
			}
		} else if(col.collider.CompareTag("ground")) {
			if(col.relativeVelocity.magnitude > collisionForceTreshold) {
				AudioManager.GetInstance().PlayTableCollision(transform.position);
			}
		}
	}
}
