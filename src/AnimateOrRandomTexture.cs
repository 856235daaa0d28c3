using System;
using UnityEngine;

/// <summary>
/// Cycles textures over time, or shows either one random frame or one frame chosen by a message.
/// </summary>
public class AnimateOrRandomTexture : VariableExtension, IMessageable {
	public string animationTitle;

	public ETypes.EmotionState myEmotionState;
	public Texture[] MyTexture;
	[SerializeField]
	private Range randomChangeInterval;
	private float nextIntervalChange;
	private Renderer MyRenderer;
	public float ChangeInterval = 0.1F;
	public bool OneRandomFrame;
	public bool OneSpecificFrame;

	/// <summary>
	/// Uses this object's renderer, otherwise the parent's.
	/// </summary>
	void Awake() {
		if(GetComponent<Renderer>() != null) {
			MyRenderer = gameObject.GetComponent<Renderer>();
		} else if(transform.parent.gameObject.GetComponent<Renderer>() != null) {
			MyRenderer = transform.parent.gameObject.GetComponent<Renderer>();
		}
	}

	void Start() {
		if(OneRandomFrame) {
			// Chosen once at start, any index from 0 to the last.
			int randomChoice = UnityEngine.Random.Range(0, MyTexture.Length);
			MyRenderer.material.mainTexture = MyTexture[randomChoice];
		}
		if(OneSpecificFrame) {
			MyRenderer.enabled = false;
		}
	}

	void Update() {
		if(MyTexture.Length == 0) {
			
			Debug.Log(gameObject.name + " has an empty " + this.name + ". Disabling.");
			this.enabled = false;
			return;
		}

		if(MyTexture.Length == 0 || OneRandomFrame == true || OneSpecificFrame == true) {	//prevents divide by zero errors
			return;
		}

			// With ChangeInterval 0.1 and 4 textures, Time.time 1.25 gives i = 12, and 12 % 4 = 0.
			int i = (int)(Time.time / ChangeInterval);		//time divided by change interval rounded to an int is used to move through the array in order.
			i %= MyTexture.Length;							//resets i to zero when it runs through whole MyTexture array
			MyRenderer.material.mainTexture = MyTexture[i];	//sets texture to material

		// Runs only when the range maximum is positive. For a range of 0.1 to 0.5, a new interval
		// is drawn each 0.1 to 0.5 s, which also shifts the frame index.
		if(randomChangeInterval.maximum > 0 && Time.time > nextIntervalChange) {
			ChangeInterval = UnityEngine.Random.Range(randomChangeInterval.minimum, randomChangeInterval.maximum);
			nextIntervalChange = Time.time + ChangeInterval;
		}
	}

	public void OnMessage(MessageDispatcher.Telegram telegram) {
		// telegram.value indexes MyTexture directly and shows the renderer hidden in Start.
		if(OneSpecificFrame) {
			MyRenderer.enabled = true;
			MyRenderer.material.mainTexture = MyTexture[telegram.value]; 

		} else {
			Debug.Log(this.gameObject.name + " is not expecting to play one specific frame.");
		}
	}
}
