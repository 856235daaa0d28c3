// Stand-in for the Unity engine (UnityEngine): Input and KeyCode.
// SKELETON: filled in by its owner.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0 }

    public static class Input
    {
        /// <summary>Called by EngineHost.SetHeldKeys: the keys held from the next frame on.</summary>
        internal static void SetHeld(IEnumerable<KeyCode> keys) { }
        /// <summary>Called by the frame loop at the start of each frame (derives Down/Up from the change).</summary>
        internal static void NewFrame() { }
    }
}
