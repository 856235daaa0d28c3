using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Drawing: a closed hand moving draws; two seconds after letting go EnvironmentAI picks a drawing emotion and DrawingFeedback shows the judgments.
// Left hand (WASD) moves 1/12 a frame, right hand (J/L/I/K) 1/24, both inside a 1 x 1 square around their start.
public class DrawingTests
{
	static readonly string[] Feedback = { "drawingLength", "timeLength", "curviness", "confidence", "repetitiveness", "size", "speed" };

	static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

	/// <summary>Holds the keys for that many frames, then stops for the pause.</summary>
	static void Stroke(int frames, int pause, params KeyCode[] keys) { Play.Hold(keys); Frames(frames); Play.Release(keys); Frames(pause); }

	/// <summary>A player from the start, instructions hidden.</summary>
	static void Begin()
	{
		Play.Start();
		Play.Wait(1);
		Play.Tap(KeyCode.LeftShift);
	}

	static string Mood() => Play.Find<EnvironmentAI>("ProceduralGrid").CurrentState.name.Substring("State_".Length);

	static string Shown()
	{
		GameObject holder = GameObject.Find("DrawingFeedbackHolder");
		if (holder == null) return "hidden";
		return string.Join(" ", Feedback.Select(f =>
		{
			Renderer r = GameObject.Find("Feedback_" + f).GetComponent<Renderer>();
			return r.enabled ? r.material.mainTexture.name.Substring(("feedback_" + f).Length) : "-";
		}));
	}

	/// <summary>Eight short right-hand strokes left and right after a long pause: hesitant, small, slow,
	/// short in length and time, straight (2 directions in 8 lines) and repetitive (each direction 4 times).</summary>
	static void HesitantScribble()
	{
		Play.Hold(KeyCode.RightShift);
		Play.Wait(1);
		for (int i = 0; i < 8; i++) Stroke(5, 1, i % 2 == 0 ? KeyCode.J : KeyCode.L);
		Play.Release(KeyCode.RightShift);
		Play.Wait(2.5f);
	}

	[Fact]
	public void DrawingIsJudgedChangesTheMoodAndShowsFeedback()
	{
		Begin();
		Stroke(30, 2, KeyCode.A, KeyCode.S);	// the open hand to the lower left corner: no drawing
		Play.Wait(3);
		Assert.Equal("- - - - - - -", Shown());

		// One fast diagonal stroke toward the opposite corner with the hand closed.
		Play.Hold(KeyCode.LeftShift);
		Frames(2);
		Stroke(10, 2, KeyCode.W, KeyCode.D);
		Play.Release(KeyCode.LeftShift);
		Play.Wait(1.8f);
		Assert.Equal("- - - - - - -", Shown());
		Assert.NotEqual("rapt", Mood());
		Play.Wait(0.3f);
		// Large lines (9/12 across and up: squared 1.125) come first in the priority order: rapt, and the mounds rise.
		Assert.Equal("rapt", Mood());
		float mounds = GameObject.Find("MoundHolder").transform.position.y;
		// length average 2, time short 0, curviness average 2, not hesitant 0, one direction once: unique 0, large 1, fast 1.
		Assert.Equal("02 00 02 00 00 01 01", Shown());
		Play.Wait(1);
		Assert.True(GameObject.Find("MoundHolder").transform.position.y > mounds);
		Play.Wait(1.1f);
		Assert.Equal("hidden", Shown());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PriorityOrderThenRandomLeftoversThenReset()
	{
		Begin();
		List<string> moods = new List<string>();
		for (int i = 0; i < 13; i++)
		{
			HesitantScribble();
			moods.Add(Mood());
			Assert.NotEqual("hidden", Shown());	// shown again for every drawing
			if (i == 0) Assert.Equal("00 00 00 01 01 00 00", Shown());	// short, short, straight, hesitant, repetitive, small, slow
		}
		// The same drawing walks down the priority order through what it matches, one emotion each time.
		Assert.Equal(new[] { "intrigued", "tenderness", "mindful", "curious", "itchy", "hypnotized", "mesmerized" }, moods.Take(7));
		// Then a random unvisited one each time, until all 13 are visited.
		Assert.Equal(new[] { "baffled", "confused", "delighted", "fulfilled", "impatient", "rapt" }, moods.Skip(7).OrderBy(m => m));
		// With all visited, the next drawing only resets them, and the one after starts the order again.
		HesitantScribble();
		Assert.Equal(moods[12], Mood());
		HesitantScribble();
		Assert.Equal("intrigued", Mood());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TooShortDrawingChangesNothing()
	{
		Begin();
		// Lengths are squared: a stroke of 5/12 (0.17 squared) is under a fifth of averageTotalLineLength's minimum (0.2).
		Play.Hold(KeyCode.LeftShift);
		Frames(2);
		Stroke(6, 2, KeyCode.D);
		Play.Release(KeyCode.LeftShift);
		Play.Wait(3);
		Assert.Equal("- - - - - - -", Shown());
		string[] drawingMoods = { "baffled", "confused", "curious", "delighted", "fulfilled", "hypnotized", "impatient", "intrigued", "itchy", "mesmerized", "mindful", "rapt", "tenderness" };
		Assert.DoesNotContain(Mood(), drawingMoods);
		// One more frame, 6/12 (0.25 squared), is judged.
		Play.Hold(KeyCode.LeftShift);
		Frames(2);
		Stroke(7, 2, KeyCode.A);
		Play.Release(KeyCode.LeftShift);
		Play.Wait(3);
		Assert.Contains(Mood(), drawingMoods);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FulfilledLeftWithinASecondLeavesTheMonumentHidden()
	{
		PlayerScript p = Play.Start();
		GameObject monument = GameObject.Find("MonumentHolder").transform.Find("Monument").gameObject;
		p.environmentAI.ChangeState(GameObject.Find("State_fulfilled"));
		Play.Wait(0.5f);
		Assert.True(monument.activeSelf);
		p.environmentAI.ChangeState(GameObject.Find("State_uninterested"));
		Play.Wait(12);
		Assert.False(monument.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LineRules()
	{
		Begin();
		DrawingObserver observer = Play.Find<DrawingObserver>("DrawingObserver");
		Stroke(30, 2, KeyCode.A, KeyCode.S);	// the open hand to the lower left corner
		Play.Hold(KeyCode.LeftShift);
		Frames(10);
		Stroke(3, 1, KeyCode.D);	// a one-frame stop ends a line
		Stroke(3, 3, KeyCode.D);	// the same direction as the last kept one: not a repeat
		Stroke(3, 2, KeyCode.W);	// a new direction
		Stroke(3, 2, KeyCode.D);	// back to the first direction: a repeat
		Play.Release(KeyCode.LeftShift);
		Frames(3);
		DrawingObserver.HandData hand = observer.lastDrawing.leftHand;
		Assert.Equal(4, hand.lines.Count);
		// Each line is 2 moves of 1/12 (the opening frame's move is before its start), stored squared.
		foreach (DrawingObserver.Line line in hand.lines) Assert.Equal(1 / 36f, line.length, 5);
		Assert.Equal(4 / 36f, observer.lastDrawing.totalLength, 5);
		Assert.Equal((1 / 36f) / (3 / 60f), hand.lines[0].speed, 3);
		// Pauses: from the start of the drawing to the first line, then the stops between lines.
		Assert.Equal(new[] { 10, 1, 3, 2 }, hand.pauseLengths.Select(p => (int)System.Math.Round(p * 60)));
		Assert.Equal(new[] { Vector3.right, Vector3.up }, hand.directionVectors);
		Assert.Equal(new[] { 2, 1 }, hand.directionRepetitions);
		Assert.Empty(observer.lastDrawing.rightHand.lines);

		// Both hands draw; the left one let go ends its line then, while the right one goes on.
		Play.Hold(KeyCode.LeftShift, KeyCode.RightShift);
		Frames(2);
		Play.Hold(KeyCode.A, KeyCode.J);
		Frames(4);
		Play.Release(KeyCode.LeftShift);
		Frames(6);
		Play.Release(KeyCode.RightShift, KeyCode.A, KeyCode.J);
		Frames(3);
		DrawingObserver.Line left = observer.lastDrawing.leftHand.lines.Single(), right = observer.lastDrawing.rightHand.lines.Single();
		Assert.Equal(6, (int)System.Math.Round((right.timeFinished - left.timeFinished) * 60));
		Assert.Empty(EngineHost.Exceptions);
	}
}
