/*
 * Collects typed text from a physical keyboard behind an API shaped like Unity's
 * TouchScreenKeyboard: Open returns an object whose text grows as keys are pressed and whose done
 * turns true on Return or keypad Enter. A single instance lives on its own GameObject that
 * survives scene loads; every Open reuses it, replacing the text and restarting capture. Update
 * polls keys once per frame while capturing, appends characters in the fixed order of its checks,
 * then applies Backspace and finally Enter.
 */
using UnityEngine;
using System.Text;
using System;

public class FakeTouchScreenKeyboard : MonoBehaviour {

    /// <summary>
    /// Holds the text being edited; Open replaces it on each call.
    /// </summary>
    StringBuilder txt;

    /// <summary>
    /// True from Open until Return or Enter is pressed; while false, Update ignores the keyboard.
    /// </summary>
    bool capturing;

    /// <summary>
    /// Shared by every caller; the same object is handed back by each Open.
    /// </summary>
    static FakeTouchScreenKeyboard instance;

    /// <summary>
    /// Takes the same parameter list as TouchScreenKeyboard.Open, with defaults, but only text
    /// affects the result.
    /// </summary>
    public static FakeTouchScreenKeyboard Open(string text, 
        TouchScreenKeyboardType type=TouchScreenKeyboardType.Default, 
        bool autocorrect=false, 
        bool multiline=false,
        bool secure=false, 
        bool alert=false, 
        string placeholder="")
    {
        // Created on first use on a new GameObject; DontDestroyOnLoad on the component keeps that
        // GameObject across scene changes.
        if (instance == null)
        {
            GameObject go = new GameObject("FakeTouchScreenKeyboardInstance", typeof(FakeTouchScreenKeyboard));
            instance = go.GetComponent<FakeTouchScreenKeyboard>();
            DontDestroyOnLoad(instance);
        }

        // Starts from the given text, so typing appends to it; a caller still holding the object
        // from an earlier Open sees its text replaced.
        instance.txt = new StringBuilder(text);
        instance.capturing = true;

        return instance;
    }

    /// <summary>
    /// Builds a new string from the buffer on every read.
    /// </summary>
    public string text
    {
        get { return txt.ToString(); }
    }

    /// <summary>
    /// Stays true after Return until Open is called again.
    /// </summary>
    public bool done
    {
        get { return !capturing; }
    }
    
    // Update is called once per frame
	void Update () {
        // Each check below uses GetKeyDown, true only in the frame a key goes down, so holding a
        // key adds one character, not a repeat.
        if (capturing)
        {
            // GetKey is true for as long as Shift is held, so Shift pressed in an earlier frame
            // still gives a capital.
            bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

            // The checks are separate ifs, so keys going down in the same frame are all appended,
            // in A-to-Z order rather than press order: A and B together give "ab", or "AB" with
            // Shift.
            if (Input.GetKeyDown(KeyCode.A))
            {
                if (shift)
                    txt.Append('A');
                else
                    txt.Append('a');
            }
            if (Input.GetKeyDown(KeyCode.B))
            {
                if (shift)
                    txt.Append('B');
                else
                    txt.Append('b');
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                if (shift)
                    txt.Append('C');
                else
                    txt.Append('c');
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                if (shift)
                    txt.Append('D');
                else
                    txt.Append('d');
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (shift)
                    txt.Append('E');
                else
                    txt.Append('e');
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                if (shift)
                    txt.Append('F');
                else
                    txt.Append('f');
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                if (shift)
                    txt.Append('G');
                else
                    txt.Append('g');
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
                if (shift)
                    txt.Append('H');
                else
                    txt.Append('h');
            }
            // Caps Lock is never read; the case of every letter depends only on Shift.
            if (Input.GetKeyDown(KeyCode.I))
            {
                if (shift)
                    txt.Append('I');
                else
                    txt.Append('i');
            }
            if (Input.GetKeyDown(KeyCode.J))
            {
                if (shift)
                    txt.Append('J');
                else
                    txt.Append('j');
            }
            if (Input.GetKeyDown(KeyCode.K))
            {
                if (shift)
                    txt.Append('K');
                else
                    txt.Append('k');
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                if (shift)
                    txt.Append('L');
                else
                    txt.Append('l');
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                if (shift)
                    txt.Append('M');
                else
                    txt.Append('m');
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                if (shift)
                    txt.Append('N');
                else
                    txt.Append('n');
            }
            if (Input.GetKeyDown(KeyCode.O))
            {
                if (shift)
                    txt.Append('O');
                else
                    txt.Append('o');
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                if (shift)
                    txt.Append('P');
                else
                    txt.Append('p');
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                if (shift)
                    txt.Append('Q');
                else
                    txt.Append('q');
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                if (shift)
                    txt.Append('R');
                else
                    txt.Append('r');
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                if (shift)
                    txt.Append('S');
                else
                    txt.Append('s');
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                if (shift)
                    txt.Append('T');
                else
                    txt.Append('t');
            }
            if (Input.GetKeyDown(KeyCode.U))
            {
                if (shift)
                    txt.Append('U');
                else
                    txt.Append('u');
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                if (shift)
                    txt.Append('V');
                else
                    txt.Append('v');
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                if (shift)
                    txt.Append('W');
                else
                    txt.Append('w');
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                if (shift)
                    txt.Append('X');
                else
                    txt.Append('x');
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                if (shift)
                    txt.Append('Y');
                else
                    txt.Append('y');
            }
            // Z ends the letters; Shift affects only the letters and the four keys that follow.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                if (shift)
                    txt.Append('Z');
                else
                    txt.Append('z');
            }


            // Shifted pairs are fixed in code: BackQuote gives '`', or '~' with Shift.
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                if (shift)
                    txt.Append('~');
                else
                    txt.Append('`');
            }
            // Brackets give '[' or ']' and, with Shift, braces.
            if (Input.GetKeyDown(KeyCode.LeftBracket))
            {
                if (shift)
                    txt.Append('{');
                else
                    txt.Append('[');
            }
            if (Input.GetKeyDown(KeyCode.RightBracket))
            {
                if (shift)
                    txt.Append('}');
                else
                    txt.Append(']');
            }
            // The literal '\\' is a single backslash.
            if (Input.GetKeyDown(KeyCode.Backslash))
            {
                if (shift)
                    txt.Append('|');
                else
                    txt.Append('\\');
            }


            // These keys each add the symbol named by their KeyCode and do not consult Shift, so
            // Shift with Comma, for example, still adds ','.
            if (Input.GetKeyDown(KeyCode.Exclaim))
                txt.Append('!');
            if (Input.GetKeyDown(KeyCode.DoubleQuote))
                txt.Append('"');
            if (Input.GetKeyDown(KeyCode.Hash))
                txt.Append('#');
            if (Input.GetKeyDown(KeyCode.Dollar))
                txt.Append('$');
            if (Input.GetKeyDown(KeyCode.Ampersand))
                txt.Append('&');
            if (Input.GetKeyDown(KeyCode.Quote))
                txt.Append('\'');
            if (Input.GetKeyDown(KeyCode.LeftParen))
                txt.Append('(');
            if (Input.GetKeyDown(KeyCode.RightParen))
                txt.Append(')');
            // Main and keypad codes are ORed, so pressing both in one frame adds only one '*'.
            if (Input.GetKeyDown(KeyCode.Asterisk) || Input.GetKeyDown(KeyCode.KeypadMultiply))
                txt.Append('*');
            if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
                txt.Append('+');
            if (Input.GetKeyDown(KeyCode.Comma))
                txt.Append(',');
            if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
                txt.Append('-');
            if (Input.GetKeyDown(KeyCode.Period) || Input.GetKeyDown(KeyCode.KeypadPeriod))
                txt.Append('.');
            if (Input.GetKeyDown(KeyCode.Slash) || Input.GetKeyDown(KeyCode.KeypadDivide))
                txt.Append('/');
            if (Input.GetKeyDown(KeyCode.Colon))
                txt.Append(':');
            if (Input.GetKeyDown(KeyCode.Semicolon))
                txt.Append(';');
            if (Input.GetKeyDown(KeyCode.Less))
                txt.Append('<');
            if (Input.GetKeyDown(KeyCode.Equals))
                txt.Append('=');
            if (Input.GetKeyDown(KeyCode.Greater))
                txt.Append('>');
            if (Input.GetKeyDown(KeyCode.Question))
                txt.Append('?');
            if (Input.GetKeyDown(KeyCode.At))
                txt.Append('@');
            if (Input.GetKeyDown(KeyCode.Caret))
                txt.Append('^');
            if (Input.GetKeyDown(KeyCode.Underscore))
                txt.Append('_');
            // Digits come from the number row or keypad and are never shifted.
            if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
                txt.Append('0');
            if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
                txt.Append('1');
            if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
                txt.Append('2');
            if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
                txt.Append('3');
            if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
                txt.Append('4');
            if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
                txt.Append('5');
            if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
                txt.Append('6');
            if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
                txt.Append('7');
            if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
                txt.Append('8');
            if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
                txt.Append('9');
            
            // Runs after all the appends, so a character typed in the same frame is the one
            // removed: with "ab", pressing C and Backspace together leaves "ab". The length check
            // keeps Remove from throwing on an empty buffer.
            if(Input.GetKeyDown(KeyCode.Backspace))
            {
                if (txt.Length > 0)
                    txt.Remove(txt.Length - 1, 1);
            }

            // Checked last, so keys pressed with Return still land in the text; after this Update
            // adds nothing until the next Open.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                capturing = false;
        }
    }
}
