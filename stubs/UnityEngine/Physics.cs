// Stand-in for the Unity engine (UnityEngine): physics.
// SKELETON: filled in by its owner.
namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Called by the frame loop first in each frame: falling bodies, OnCollisionEnter.</summary>
        internal static void Step() { }
    }
}
