using UnityEngine;

[RequireComponent(typeof(Dictionary))]
public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// The chars.
	/// </summary>
	public CharChooser[] chars;
	
	/// <summary>
	/// The message.
	/// </summary>
	public string message = "LOADING";
	
	/// <summary>
	/// The mgr.
	/// </summary>
	public GameCycleManager mgr;
	
	
	/// <summary>
	/// The input.
	/// </summary>
	public InputManager input;
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// message must contain exactly one character per CharChooser.
		if(chars.Length != message.Length)
			Debug.LogError("LoadingScreen::Start() message length not equal number of awailable characters");
		else
		{
			for(int i = 0; i < chars.Length; i++)
			{
				chars[i].Letter = message[i];
			}
		}
		
		// Touch input stays off until the dictionary has loaded.
		input.enabled = false;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Polled every frame. Destroying this object makes Begin run only once.
		if(Dictionary.Loaded == true)
		{
			mgr.Begin();
			input.enabled = true;
			Destroy(gameObject);
		}
	}
}
