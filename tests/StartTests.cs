/*
 * Checks a fresh start: the player is controllable, terrain and room are ready, the messenger
 * exists, and a Shift tap hides the PC instructions shown after a second.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void PlayerStartsAndShiftHidesInstructions()
	{
		PlayerScript player = Play.Start();
		Assert.True(player.isControllable);
		Assert.True(GenerateTerrain.finishedGenerating);
		Assert.True(MultiplayerScript.createdRoom);
		Assert.NotNull(GameObject.Find("GameMessenger"));
		Play.Wait(1);
		Assert.True(GameObject.Find("GameManager").GetComponent<Instructions>().instructionsPC.activeSelf);
		Play.Tap(KeyCode.LeftShift);
		Assert.False(GameObject.Find("GameManager").GetComponent<Instructions>().instructionsPC.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
