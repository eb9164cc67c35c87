using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class InputManager : MonoBehaviour
{
	/// <summary>
	/// The layer mask.
	/// </summary>
	public LayerMask layerMask;
	
	
	/// <summary>
	/// The responders.
	/// </summary>
	private LinkedList<IInputResponder> responders;
	
	
	/// <summary>
	/// The cam.
	/// </summary>
	private Camera cam;
	
	
	/// <summary>
	/// The start position.
	/// </summary>
	private Vector3 startposition;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		responders = new LinkedList<IInputResponder>();
		cam = GetComponent<Camera>();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{	
		// Each touch is handled separately. fingerId lets every responder follow only its own
		// finger.
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			Vector3 v = new Vector3(t.position.x, t.position.y);
			switch(t.phase)
			{
			case TouchPhase.Began:
				Ray r = cam.ScreenPointToRay(v);
				RaycastHit hit;
				// The raycast happens only when a touch begins, limited to 100 units and
				// layerMask. Moved and Ended are broadcast to every responder, and each one
				// filters by finger id.
				if(Physics.Raycast(r, out hit, 100f, layerMask.value) == true)
				{
					LinkedListNode<IInputResponder> nd = responders.First;
					while(nd != null)
					{
						nd.Value.StartRespondToInput(hit.collider, v, t.fingerId);
						nd = nd.Next;
					}
				}
				break;
			case TouchPhase.Moved:
				{
					LinkedListNode<IInputResponder> nd = responders.First;
					while(nd != null)
					{
						nd.Value.UpdateInteraction(new Vector3(t.position.x, t.position.y), t.fingerId);
						nd = nd.Next;
					}
				}
				break;
			// Canceled is treated as Ended, so a letter drops its drag when the system cancels the
			// touch.
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				LinkedListNode<IInputResponder> nd2 = responders.First;
				while(nd2 != null)
				{
					nd2.Value.EndInteraction(t.fingerId);
					nd2 = nd2.Next;
				}
				break;
			}
		}		
	}
	
	/// <summary>
	/// Adds the responder.
	/// </summary>
	/// <param name='r'>
	/// The responder.
	/// </param>
	public void AddResponder(IInputResponder r)
	{
		responders.AddLast(r);
	}
	
	
	/// <summary>
	/// Removes the responder.
	/// </summary>
	/// <param name='r'>
	/// The responder.
	/// </param>
	public void RemoveResponder(IInputResponder r)
	{
		// Removing a responder that was never added has no effect.
		responders.Remove(r);
	}
}
