// Stand-in for the Unity engine: touches and keys, as the host sets them for one frame; a key is
// held from the frame it goes down until the frame it goes up.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public enum KeyCode
    {
        None, Backspace, Return, Escape, Space, KeypadEnter, LeftShift, RightShift,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadMultiply, KeypadPlus, KeypadMinus, KeypadPeriod, KeypadDivide,
        BackQuote, LeftBracket, RightBracket, Backslash, Exclaim, DoubleQuote, Hash, Dollar, Ampersand, Quote,
        LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash, Colon, Semicolon,
        Less, Equals, Greater, Question, At, Caret, Underscore
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>The host's call: the touches and the keys that go down or up in the next frame.</summary>
        public static void SetFrame(Touch[] touches, KeyCode[] down, KeyCode[] up)
        {
            Input.touches = touches;
            Input.down = new HashSet<KeyCode>(down);
            Input.up = new HashSet<KeyCode>(up);
            held.UnionWith(down);
            held.ExceptWith(up);
        }

        internal static void Clear() => SetFrame(new Touch[0], new KeyCode[0], new KeyCode[0]);
    }

    public enum TouchScreenKeyboardType { Default }
}
