// Stand-in for UnityEngine (Unity engine): Input; keys, buttons, axes, mouse and touches are set by the host or a test.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        sealed class Presses<T>
        {
            readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();
            readonly List<T> queued = new List<T>(), releasing = new List<T>();

            public void Press(T key) => queued.Add(key);
            public bool Held(T key) => held.Contains(key);
            public bool Down(T key) => down.Contains(key);
            public bool Up(T key) => up.Contains(key);

            public void NextFrame()
            {
                down.Clear();
                up.Clear();
                foreach (T key in releasing)
                {
                    held.Remove(key);
                    up.Add(key);
                }
                releasing.Clear();
                foreach (T key in queued)
                {
                    down.Add(key);
                    held.Add(key);
                    releasing.Add(key);
                }
                queued.Clear();
            }
        }

        static Presses<KeyCode> keys = new Presses<KeyCode>();
        static Presses<string> buttons = new Presses<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Dictionary<string, KeyCode> keyNames;

        // Settable by the host and tests (stand-in only).
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];

        // Stand-in only: the key is down (and held) during the next Step and up during the one after.
        public static void PressKey(KeyCode key) => keys.Press(key);

        public static bool GetKeyDown(KeyCode key) => keys.Down(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        internal static void NextFrame()
        {
            keys.NextFrame();
            buttons.NextFrame();
        }

        internal static void Reset()
        {
            keys = new Presses<KeyCode>();
            buttons = new Presses<string>();
            axes.Clear();
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }

        // Unity's key names: "a", "1", "space", "left shift", "up", "mouse 0", "[1]" ...
        static KeyCode KeyFromName(string name)
        {
            if (keyNames == null)
            {
                keyNames = new Dictionary<string, KeyCode>();
                foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                {
                    string n = k.ToString();
                    if (n.StartsWith("Alpha"))
                    {
                        n = n.Substring(5);
                    }
                    else if (n.StartsWith("Keypad") && n.Length == 7)
                    {
                        n = "[" + n.Substring(6) + "]";
                    }
                    else if (n.EndsWith("Arrow"))
                    {
                        n = n.Substring(0, n.Length - 5);
                    }
                    else if (n.StartsWith("Mouse"))
                    {
                        n = "Mouse " + n.Substring(5);
                    }
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < n.Length; i++)
                    {
                        if (i > 0 && char.IsUpper(n[i]) && char.IsLower(n[i - 1]))
                        {
                            sb.Append(' ');
                        }
                        sb.Append(char.ToLowerInvariant(n[i]));
                    }
                    keyNames[sb.ToString().Replace("control", "ctrl")] = k;
                }
            }
            if (!keyNames.TryGetValue(name, out KeyCode key))
            {
                throw new ArgumentException("Input Key named: " + name + " is unknown");
            }
            return key;
        }
    }

    public struct Touch
    {
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        Quote = 39,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Semicolon = 59,
        Backslash = 92,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329,
        Menu = 319,
    }
}
