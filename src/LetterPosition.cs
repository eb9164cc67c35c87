using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LetterPosition : MonoBehaviour
{
	
	/// <summary>
	/// The letter.
	/// </summary>
	private CharChooser letter;
	
	
	/// <summary>
	/// The force.
	/// </summary>
	public float force = 10f;
	
	
	/// <summary>
	/// The repel force.
	/// </summary>
	public float repelForce = 10f;
	
	
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerEnter(Collider other)
	{
		// The first letter to enter claims the slot, and later letters are pushed out.
		if(letter == null)
		{
			letter = other.GetComponent<CharChooser>();
		}
	}
	
	/// <summary>
	/// Raises the trigger exit event.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerExit(Collider other)
	{
		if(letter != null && letter.gameObject == other.gameObject)
		{
			letter = null;
		}
	}
	
	
	/// <summary>
	/// Raises the trigger stay event.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerStay(Collider other)
	{
		if(letter != null && letter.gameObject == other.gameObject)
		{
			// The claimed letter is pulled along forward and any other letter is pushed back. The
			// factor fixedDeltaTime * 30 keeps the force per step roughly frame-rate independent.
			letter.rigidbody.AddForce(force * Vector3.forward * Time.fixedDeltaTime * 30);
		}
		else if(other.CompareTag("letter") == true)
		{
			other.rigidbody.AddForce(-repelForce * Vector3.forward * Time.fixedDeltaTime * 30);
		}
	}
	
	
	/// <summary>
	/// Letter value property
	/// </summary>
	public char Letter
	{
		get 
		{ 
			if(letter != null)
				return letter.Letter; 
			else 
				return ' ';
		}
	}
    
	
	/// <summary>
	/// Occupation property
	/// </summary>
	public bool Occupied
	{
		get {
			return letter != null;
		}
		// The setter can only clear the slot. Setting it to true does nothing.
		set {
			if(value == false)
				letter = null;
		}
	}
	
	
	/// <summary>
	/// Ejects the letter.
	/// </summary>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	public void EjectLetter(float speed)
	{
		if(letter != null)
		{
			// Sends the letter out against the slot's forward direction.
			letter.rigidbody.velocity = -speed * transform.forward;
		}
	}
}
