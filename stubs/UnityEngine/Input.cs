// Stand-in for the Unity engine (UnityEngine): Input and KeyCode.
// SKELETON: filled in by its owner.
namespace UnityEngine
{
    public enum KeyCode { None = 0 }
}
