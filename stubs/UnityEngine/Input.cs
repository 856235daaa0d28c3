// Stand-in for the Unity engine (UnityEngine): Input and KeyCode. The host sets the keys held in
// each frame; Down/Up come from the change against the previous frame. No gamepad is attached.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        LeftShift, RightShift, Tab, Backslash, Minus, Equals, Backspace, Space, Return, Escape,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
        Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
        Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19,
    }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

        /// <summary>Called by EngineHost.SetHeldKeys: the keys held from the next frame on.</summary>
        internal static void SetHeld(IEnumerable<KeyCode> keys) { pending = new HashSet<KeyCode>(keys.Select(One)); }
        /// <summary>Called by the frame loop at the start of each frame (derives Down/Up from the change).</summary>
        internal static void NewFrame() { previous = held; held = new HashSet<KeyCode>(pending); }

        public static bool GetKey(KeyCode key) => held.Contains(One(key));
        public static bool GetKeyDown(KeyCode key) => held.Contains(One(key)) && !previous.Contains(One(key));
        public static bool GetKeyUp(KeyCode key) => !held.Contains(One(key)) && previous.Contains(One(key));
        public static bool anyKey => held.Count > 0;

        /// <summary>"Horizontal" and "Vertical" from the arrows and WASD; every other axis (the gamepad's) reads 0.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        /// <summary>The one gamepad is joystick 1: Joystick1ButtonN and JoystickButtonN are the same button.</summary>
        static KeyCode One(KeyCode k) => k >= KeyCode.Joystick1Button0 ? k - (KeyCode.Joystick1Button0 - KeyCode.JoystickButton0) : k;

        static float Dir(KeyCode arrow, KeyCode letter) => held.Contains(arrow) || held.Contains(letter) ? 1f : 0f;
    }
}
