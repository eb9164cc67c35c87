/*
 * Shows one character on a quad by moving its material's texture offset to that character's cell
 * in a grid atlas.
 */
using UnityEngine;

public class CharChooser : MonoBehaviour {
	public Renderer letter;
	public int letterSizex, letterSizey, gap, xLetters, yLetters;
	public char startLetter, spaceLetter;

	char c;
    public char Letter
    {
        get { return c; }
        set
        {
            c = value;
            CalculateTextureOffsets();
        }
    }
	int w, h;
	
	void CalculateTextureOffsets()
	{
		int index = c - startLetter;
		
		// Column then row; for example with xLetters 8, 'K' is index 10, so x 2 and y 1.
		int x = index % xLetters, y = index / xLetters;
		
		if (y >= yLetters)
			Debug.LogError(string.Format("character '{0}' out of range of the atlas", c));
		
		letter.material.mainTextureOffset = new Vector2((letterSizex + gap) * x / (float)w, (letterSizey + gap) * y / (float)h);
	}

	// Use this for initialization
	void Awake () {
		w = letter.material.mainTexture.width;
		h = letter.material.mainTexture.height;

		// Overrides the inspector values: 'A' is cell 0, so '[', the character after 'Z', is cell
		// 26.
		c = 'A';
		startLetter = 'A';
		spaceLetter = '[';

		CalculateTextureOffsets();
	}
}
