using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Whether an Oculus Rift is the loaded headset, and whether it is on the player's head.
/// </summary>
public class RiftManager {

	public static bool isOculusRift = XRSettings.loadedDeviceName == "Oculus";
	public static bool isMounted;
}
