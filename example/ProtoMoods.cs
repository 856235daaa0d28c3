// The host's console view of the environment AI's mood: each change is printed, as Unity's console would show it while testing.
using UnityEngine;

public static partial class Game
{
	static void BuildMoodLog() => Add<MoodLog>(Obj("MoodLog"));
}

public class MoodLog : MonoBehaviour
{
	ETypes.EmotionState shown = ETypes.EmotionState.uninterested;

	void Update()
	{
		if (EnvironmentAI.currentAIEmotions == shown) return;
		shown = EnvironmentAI.currentAIEmotions;
		Debug.Log("Mood: " + shown);
	}
}
