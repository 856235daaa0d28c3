// The host's console view of DrawingFeedback: the seven displays' values when they show, and when the holder hides.
using UnityEngine;

public static partial class Game
{
	static void BuildDrawingLog() => Add<DrawingLog>(Obj("DrawingLog"));
}

public class DrawingLog : MonoBehaviour
{
	GameObject holder;
	string shown = "";

	void Start() { holder = GameObject.Find("DrawingFeedbackHolder"); }

	void Update()
	{
		string now = "";
		if (!holder.activeSelf) now = shown == "" ? "" : " hidden";
		else foreach (Transform display in holder.transform)
		{
			Renderer r = display.GetComponent<Renderer>();
			if (r.enabled) now += " " + display.name.Substring("Feedback_".Length) + " " + int.Parse(r.material.mainTexture.name.Substring(r.material.mainTexture.name.Length - 2));
		}
		if (now == shown) return;
		shown = now;
		if (now != "") Debug.Log("Drawing feedback:" + now);
	}
}
