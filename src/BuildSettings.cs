using UnityEngine;

/// <summary>
/// The options of this build, set in the inspector of "BUILD_SETTINGS".
/// </summary>
public class BuildSettings : MonoBehaviour {

	public static bool buildSettingsCreated;

	public bool censored;
	public bool exhibitionMode;
	public bool debugTextFile;

	void Awake() {
		buildSettingsCreated = true;
	}
}
