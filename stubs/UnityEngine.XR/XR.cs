// Stand-in for the Unity engine's XR part (UnityEngine.XR): no headset is loaded here.
namespace UnityEngine.XR
{
    public enum XRNode { }

    public static class XRSettings
    {
        /// <summary>"" : no XR device is loaded.</summary>
        public static string loadedDeviceName => "";
    }

    public static class InputTracking
    {
        /// <summary>Recentring a headset: there is none, so nothing happens.</summary>
        public static void Recenter() { }
    }
}
