using UnityEngine;
using System;
using System.Collections;

public class LetterSpawner : MonoBehaviour {
	
	/// <summary>
	/// The fireing ended.
	/// </summary>
	public event System.Action fireingEnded;
	
	/// <summary>
	/// The rate.
	/// </summary>
	public float rate = 2f;
	
	/// <summary>
	/// The end delay.
	/// </summary>
	public float endDelay = 0.5f;
	/// <summary>
	/// The spread angle.
	/// </summary>
	public float spreadAngle;
	
	/// <summary>
	/// The minimum velocity.
	/// </summary>
	public float minVelocity;
	
	/// <summary>
	/// The max velocity.
	/// </summary>
	public float maxVelocity;
	
	/// <summary>
	/// The number of letters.
	/// </summary>
	public int numLetters = 12;
		
	/// <summary>
	/// The letter probabilities.
	/// </summary>
	public float[] letterProbabilities;
		
	/// <summary>
	/// The letter prefab.
	/// </summary>
	public LetterDriver letterPrefab;
	
	
	/// <summary>
	/// The cache.
	/// </summary>
	private LetterDriver[] cache;
	
	
	/// <summary>
	/// The imgr.
	/// </summary>
	public InputManager imgr;
	
	/// <summary>
	/// The word.
	/// </summary>
	public CompletedWord word;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		// Letters are created once and reused, so numLetters must not change after Start.
		cache = new LetterDriver[numLetters];
		for(int i = 0; i < numLetters; i++)
		{
			cache[i] = Instantiate(letterPrefab) as LetterDriver;
			cache[i].transform.position = transform.position;
			cache[i].gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Fire this instance.
	/// </summary>
	public void Fire()
	{
		StartCoroutine(FireLetters());
	}
	
	/// <summary>
	/// Fires the letters.
	/// </summary>
	/// <returns>
	/// The letters.
	/// </returns>
	IEnumerator FireLetters()
	{
		float dt = 1f/rate;
		float dv = maxVelocity - minVelocity;
		// Speeds drop by dv per letter starting from maxVelocity. For example, min 5, max 17 and
		// 12 letters give dv 1 and speeds 17 down to 6.
		dv /= numLetters;
		
		
		//this is build to obtain only 5 different angles
		//for example:
		//
		//       *
		//   *   *  *
		//   *   *  *
		// *   *   * *
		//
		float[] lp = new float[letterProbabilities.Length];
		for(int i = 0; i < letterProbabilities.Length; i++)
			lp[i] = letterProbabilities[i];
		
		float ang = spreadAngle * 0.5f;
		float a = -ang;
		// Example: spreadAngle 60 and 12 letters give ang 30 and da 12.5. The angle wraps back to
		// -ang once it exceeds ang.
		float da = ang * 5 / numLetters; 
		Quaternion q = Quaternion.AngleAxis(a, Vector3.up);
		
		for(int i = 0; i < numLetters; i++)
		{
			Vector3 v = q * Vector3.forward;
			
			a += da;
			if(a > ang)
				a = -ang;
			q = Quaternion.AngleAxis(a, Vector3.up);
			
			v *= maxVelocity - dv * i;
			cache[i].gameObject.SetActive(true);
			cache[i].rigidbody.velocity = v;
			CharChooser ch = cache[i].GetComponent<CharChooser>();
			
			// Roulette pick: rnd is reduced by each probability until it falls inside one. If lp
			// sums to less than rnd, no letter is assigned and the letter keeps its previous one.
			float rnd = UnityEngine.Random.value;
			for(int j = 0; j < lp.Length; j++)
			{
				if(rnd < lp[j])
				{
					// Index j maps to 'A' + j, so lp holds at most 26 useful entries.
					ch.Letter = (char)('A' + j);
					//recalculate other probabilities
					float nf = (lp[j] - lp[j] * lp[j]) / (lp.Length - 1);
					for(int k = 0; k < lp.Length; k++)
					{
						if(k != j)
							lp[k] += nf;
					}
					lp[j] *= lp[j];
					break;
				}
				rnd -= lp[j];
			}
			
			// Each launched letter starts receiving touches. Reset removes it again.
			imgr.AddResponder(cache[i]);
			yield return new WaitForSeconds(dt);
		}
		
		
		yield return new WaitForSeconds(endDelay);
		if(fireingEnded != null)
			fireingEnded();
	}
	
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		// Stops an ongoing launch so no letter fires after the reset.
		StopAllCoroutines();
		for(int i = 0; i < numLetters; i++)
		{
			cache[i].transform.position = transform.position;
			cache[i].transform.rotation = Quaternion.identity;
			imgr.RemoveResponder(cache[i]);
			cache[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < word.positions.Length; i++)
		{
			word.positions[i].Occupied = false;
		}
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		StopAllCoroutines();
		for(int i = 0; i < numLetters; i++)
		{
			cache[i].gameObject.SetActive(false);
		}		
	}
	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		// Shows the letters but does not restart a launch stopped by Hide.
		for(int i = 0; i < numLetters; i++)
		{
			cache[i].gameObject.SetActive(true);
		}		
	}
	
	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		
		float ang = spreadAngle * 0.5f;
		float a = -ang;
		float da = ang * 5 / numLetters; 
		Quaternion q = Quaternion.AngleAxis(a, Vector3.up);
		
		for(int i = 0; i < numLetters; i++)
		{
			Gizmos.DrawRay(transform.position, q * Vector3.forward * 10);
			a += da;
			if(a > ang)
				a = -ang;
			q = Quaternion.AngleAxis(a, Vector3.up);
		}
		
		Gizmos.color = Color.magenta;
		// The magenta rays mark the edges of the spread.
		Gizmos.DrawRay(transform.position, new Vector3( Mathf.Sin(ang * Mathf.PI/180), 0f, Mathf.Cos(ang * Mathf.PI/180) ) * 10);
		Gizmos.DrawRay(transform.position, new Vector3( - Mathf.Sin(ang * Mathf.PI/180), 0f, Mathf.Cos(ang * Mathf.PI/180) ) * 10);
	}
}
