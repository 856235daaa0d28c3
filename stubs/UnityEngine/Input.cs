// Stand-in for the Unity engine (UnityEngine): Input and KeyCode. The host sets the keys held in
// each frame; Down/Up come from the change against the previous frame. No gamepad is attached.
using System.Collections.Generic;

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
    }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

        /// <summary>Called by EngineHost.SetHeldKeys: the keys held from the next frame on.</summary>
        internal static void SetHeld(IEnumerable<KeyCode> keys) { pending = new HashSet<KeyCode>(keys); }
        /// <summary>Called by the frame loop at the start of each frame (derives Down/Up from the change).</summary>
        internal static void NewFrame() { previous = held; held = new HashSet<KeyCode>(pending); }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);
        public static bool anyKey => held.Count > 0;

        /// <summary>"Horizontal" and "Vertical" from the arrows and WASD; every other axis (the gamepad's) reads 0.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        static float Dir(KeyCode arrow, KeyCode letter) => held.Contains(arrow) || held.Contains(letter) ? 1f : 0f;
    }
}
