using UnityEngine;

public class LetterDriver : MonoBehaviour, IInputResponder
{
	/// <summary>
	/// The drive force.
	/// </summary>
	public float driveForce = 250f;

	/// <summary>
	/// The touch identifier.
	/// </summary>
	private int tid;
	
	/// <summary>
	/// The sensor.
	/// </summary>
	private Collider sensor;
	
	/// <summary>
	/// The body.
	/// </summary>
	private Rigidbody body;
	
	/// <summary>
	/// The damping.
	/// </summary>
	private float freeDamping;
	
	
	/// <summary>
	/// The controled damping.
	/// </summary>
	public float controlDamping = 20f;
	
	/// <summary>
	/// The shake influence.
	/// </summary>
	public float shakeInfluence = 40f;
	
	/// <summary>
	/// The shake treshold.
	/// </summary>
	public float shakeTreshold = 0.7f;
	
	/// <summary>
	/// The average weight.
	/// </summary>
	public float averageWeight = 1.2f;
	
	public float collisionSFXTreshold = 10f;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// -1 means no finger is driving this letter.
		tid = -1;
		sensor = GetComponent<Collider>();
		body = GetComponent<Rigidbody>();
		freeDamping = body.drag;
	}
	
	/// <summary>
	/// Starts the respond to input.
	/// </summary>
	/// <param name='active'>
	/// Active.
	/// </param>
	/// <param name='pos'>
	/// Position.
	/// </param>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void StartRespondToInput(Collider active, Vector3 pos, int id)
	{
		// Only the letter whose collider was hit claims the finger.
		if(active == sensor)
		{
			tid = id;
			// High drag while dragged keeps the letter from overshooting the finger. The free
			// value is restored on release.
			body.drag = controlDamping;
		}
	}

	/// <summary>
	/// Updates the interaction.
	/// </summary>
	/// <param name='pos'>
	/// Position.
	/// </param>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void UpdateInteraction(Vector3 pos, int id)
	{
		if(id == tid)
		{
			// The finger is projected onto a horizontal plane at the letter's height.
			Plane p = new Plane(Vector3.up, transform.position);
			Ray r = Camera.main.ScreenPointToRay(pos);
			float rayDistance;
			p.Raycast(r, out rayDistance);
			
			Vector3 point = r.GetPoint(rayDistance);
			
			// The force grows with the distance to the finger, like a spring. The factor 30 scales
			// deltaTime to roughly a 30 fps frame.
			body.AddForce(Time.deltaTime * 30 * driveForce * (point - transform.position));
		}
	}
	
	/// <summary>
	/// Ends the interaction.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void EndInteraction(int id)
	{
		if(id == tid)
		{
			tid = -1;
			body.drag = freeDamping;
		}
	}
	
	
	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name='col'>
	/// Col.
	/// </param>
	private void OnCollisionEnter(Collision col)
	{
		if(AudioManager.GetInstance().SoundEnabled == true)
		{
			if(col.collider.CompareTag("letter") == true)
			{
				// The sound plays only for impacts faster than the threshold.
				if(col.relativeVelocity.magnitude > collisionSFXTreshold)
				{
					AudioManager.GetInstance().PlayLetterCollision(transform.position);
				}
			}
			else if(col.collider.CompareTag("ground") == true)
			{
				if(col.relativeVelocity.magnitude > collisionSFXTreshold)
				{
					AudioManager.GetInstance().PlayTableCollision(transform.position);
				}
			}
		}
	}
}
