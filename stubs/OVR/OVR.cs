// Stand-in for the Oculus utilities (OVRInput, OVRHaptics, OVRHapticsClip, OVRManager): no Oculus
// device is attached, so the sticks read zero and haptics and recentring do nothing.
using UnityEngine;

public static class OVRInput
{
    public enum Axis2D { None, SecondaryThumbstick }
    public static void Update() { }
    public static Vector2 Get(Axis2D axis) => new Vector2(0, 0);
}

public static class OVRHaptics
{
    public static void Process() { }
}

public class OVRHapticsClip
{
    public OVRHapticsClip(byte[] samples, int samplesCount) { }
}

public class OVRDisplay
{
    public void RecenterPose() { }
}

public class OVRManager : MonoBehaviour
{
    public static OVRDisplay display { get; } = new OVRDisplay();
}
