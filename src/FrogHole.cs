/*
 * Keeps a hole hidden below ground under the player's start point. When a telegram reports the
 * scotoma at maximum size, it raises the hole facing the player; at minimum size, it drops the
 * hole back. The first full rise unfreezes the Animator, plays a sound and waits one clip length
 * before opening the hole, while later rises open it at once. Opening tags the object, enables its
 * EnvironmentAsset and sets a static flag, and the hole closes once the environment mood stops
 * being transcendent.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class FrogHole : VariableExtension, IMessageable
{
    private Vector3 originalLocation;

    public float distanceBelowGround = -10f;
    public float distanceAboveGround = 10f;
    public float riseSpeed = 5f;
    [SerializeField]
    private float minDistFromPlayer = 5f;
    /// <summary>
    /// True until the first complete rise has played the clip; CheckAnim clears it, and from then
    /// on rises skip the animation and sound.
    /// </summary>
    private bool unPlayed = true;
    /// <summary>
    /// Holds the running RaiseHole instance so a later telegram can stop exactly that one.
    /// </summary>
    private IEnumerator rising;

    private BuildSettings buildSettings;

    [SerializeField]
    private Animator anim;
    [SerializeField]
    private AnimationClip myClip;
    [SerializeField]
    private bool debugging;
    [SerializeField]
    private bool startRaising;
    [SerializeField]
    private bool startLowering;
    [SerializeField]
    private AudioSource myAudioSource;
    [SerializeField]
    private GameObject myModel;
    [SerializeField]
    private EnvironmentAsset myEnvironmentAsset;

    public Transform playerCam;

    /// <summary>
    /// Static, so every FrogHole instance writes the same flag.
    /// </summary>
    public static bool frogHoleEnterable;

void Start()
{
    StartCoroutine(InitializePlace());
    if (debugging) StartCoroutine (Debugging());
			// The Animator stays frozen until the first full rise sets its speed to 1.
			anim.speed = 0f;
}
void Awake(){
     buildSettings = GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>();
}
IEnumerator Debugging(){
    // Debug mode speeds the rise tenfold: with the defaults the hole climbs 20 units in 0.4 s
    // instead of 4 s.
    riseSpeed *=10;
    myModel.gameObject.layer = 0;
    foreach (Transform child in myModel.gameObject.GetComponentInChildren<Transform>(true)){
        child.gameObject.layer = 0;  
    }
    while (_continue){
        if (startRaising){
            StopCoroutine(LowerHole());
            StartCoroutine(RaiseHole());
            startRaising = false;
        }
        if (startLowering){
            StopCoroutine(RaiseHole());
            StartCoroutine(LowerHole());
            startLowering = false;
        }
        yield return null;
    }
}
IEnumerator InitializePlace(){
    while (!GenerateTerrain.finishedGenerating){
        yield return new WaitForSeconds(.05f);
    }
    // Only the horizontal position of PlayerCenter is kept; y becomes distanceBelowGround, e.g.
    // -10, so the hole starts hidden and LowerHole returns here.
    originalLocation = GameObject.Find("PlayerCenter").transform.position;
    originalLocation.y = distanceBelowGround;
    transform.position = originalLocation;
    yield return null;
}

    public void OnMessage(MessageDispatcher.Telegram telegram)
    {
        switch (telegram.scotomaState)
        {
            case ETypes.ScotomaState.maxSize:
				// Opposite coroutine is stopped before starting the new one, and a rise still running
				// is stopped, so only one RaiseHole loop runs at a time.
				StopCoroutine(LowerHole());
				if (rising != null) StopCoroutine(rising);
				StartCoroutine(rising = RaiseHole());
                break;
            case ETypes.ScotomaState.minSize:
				if (rising != null) StopCoroutine(rising);
				StartCoroutine(LowerHole());
                break;
            default:
                break;
        }
    }

private void LookAtPlayer(){

    gameObject.transform.LookAt(playerCam);

    Vector3 rotation = transform.eulerAngles;
    // Pitch and roll are zeroed so the hole turns only about the vertical axis; its local up then
    // matches world up, which the local Translate in the rise loop relies on.
    rotation.x = rotation.z = 0;
    gameObject.transform.eulerAngles = rotation;
}

IEnumerator RaiseHole(){
    LookAtPlayer();

    Vector3 playerPos = playerCam.position;
    // Heights are flattened so only horizontal distance counts, since the hidden hole sits far
    // below the player.
    playerPos.y = 0;
    Vector3 myPos = transform.position;
    myPos.y = 0;
    float dist = Vector3.Distance (myPos, playerPos);
    // Closer than minDistFromPlayer moves the hole back from the player it faces by the shortfall;
    // dist 3 with min 5 moves it 2 units.
    if (dist < minDistFromPlayer){
        float distFarther = minDistFromPlayer - dist;
        Debug.Log("Froghole is too close to player, scooting back " + dist + " units" + " from " + transform.position + ".");
        // Translate defaults to local space, where back points away from the player.
        Vector3 direction = -Vector3.forward;
        direction *= distFarther;
        gameObject.transform.Translate(direction);
        Debug.Log("Now Froghole is at " + transform.position);
        LookAtPlayer();
    } else{
        print("Froghole is sufficiently far from player at " + dist + " units.");
    }

    if (buildSettings.debugTextFile && Application.platform != RuntimePlatform.Android){
        File.AppendAllText("debug_moods.txt", "frogHole began raising\n");
    }
    
	// Moves up each frame until world y reaches distanceAboveGround; from -10 to 10 at speed 5
	// this takes about 4 seconds.
	while (gameObject.transform.position.y < distanceAboveGround){
	    transform.Translate(0, riseSpeed * Time.deltaTime, 0);
		yield return null;
	}

	if (unPlayed){
		anim.speed = 1f;
		myAudioSource.Play();
		StartCoroutine(CheckAnim());
        if (buildSettings.debugTextFile && Application.platform != RuntimePlatform.Android){
            File.AppendAllText("debug_moods.txt", "frogHole raised completely\n");
        }
	} else{
		// Already played once, so the hole opens as soon as it is fully up.
		MakeHoleEnterable();
	}
    yield return null;
}
IEnumerator LowerHole(){
	// Lowering is an instant jump back to the hidden start point, not an animated descent.
	transform.position = originalLocation;
	MakeHoleClosed();
	yield return null;
}
IEnumerator CheckAnim(){
	// Waits one clip length so the hole opens only after the first-rise animation finishes.
	yield return new WaitForSeconds(myClip.length);
	unPlayed = false;
	MakeHoleEnterable();
	yield return null;
}
void MakeHoleEnterable(){
	myAudioSource.Stop();
	gameObject.tag = "envScatter";
	myEnvironmentAsset.enabled = true;
	frogHoleEnterable = true;
	StartCoroutine (CheckEnvironmentMood());
}
void MakeHoleClosed(){
	gameObject.tag = "Untagged";
	myEnvironmentAsset.enabled = false;
	frogHoleEnterable = false;
}
IEnumerator CheckEnvironmentMood(){
	// Checked before the first yield, so if the mood is not transcendent at opening, the hole
	// closes again in the same frame.
	while (EnvironmentAI.currentAIEmotions == ETypes.EmotionState.transcendent){
		yield return null;
	}
	MakeHoleClosed();
	yield return null;
}
}
