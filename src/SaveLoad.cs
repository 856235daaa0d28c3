using UnityEngine;

/// <summary>
/// Save state flags. Nothing is saved yet, so they are only reset.
/// </summary>
public class SaveLoad {

	public static bool hasSavedGame;
	public static bool finishedLoading;
}
