/*
 * Returns the game to a fresh start: on load it resets the static fields that other classes keep,
 * and any key press reloads the proto scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartMultiplayer : MonoBehaviour
{
    void Start()
    {
        ResetStaticVariables();
    }

    void Update()
    {
        if (Input.anyKey)
        {
            ReloadGame();
        }
    }

    /// <summary>
    /// Static fields survive LoadScene, so without this, flags such as finishedGenerating and
    /// createdRoom would keep their values from the last session.
    /// </summary>
    private void ResetStaticVariables()
    {
        MultiplayerScript.createdRoom = false;
        BuildSettings.buildSettingsCreated = false;
        EnvObjCamActions.playerInsideBuilding = false;
        EnvObjCamActions.playerSeeingPlantView = false;
        EnvObjCamActions.currentBuildingTile = 0;
        XBox360.initialized = false;
        SendEnvironmentInfo.newAIState = false;
        PlayerManager.newestPlayerID = 0;
        SaveLoad.hasSavedGame = false;
        SaveLoad.finishedLoading = false;
        RiftManager.isMounted = false;
        RiftManager.isOculusRift = false;
        MessageDispatcher.instance = null;
        GameManager.instance = null;
        GenerateTerrain.instance = null;
        GenerateTerrain.finishedGenerating = false;
        GenerateTerrain.randomStateProvidedByServer = false;
        FrogHole.frogHoleEnterable = false;
        EnvironmentAI.currentAIEmotions = ETypes.EmotionState.none;
    }

    private void ReloadGame()
    {
        SceneManager.LoadScene("proto");
    }
}
