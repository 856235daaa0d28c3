using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RandomDistribution))]
public class EnvironmentAsset : VariableExtension, IMessageable {
	//-- Instance variables for type EnvironmentAsset --//

    #region Instance variables
    public Data myData = new Data();
	[System.Serializable]
	public struct Data
	{
		public Count quantity;
	    public Range size;
	    public VecBool proportional;
	    public VecRange rotateAxis;
		public InTileType inTileType;
		public Count totalTiles;

        public bool placeOnTop;//should this environment object be placed at the top of the terrain. true means top, false means relative to the terrain height it is on
        public float max_slope;//this object should only be placed on terrain with slope less than max_slope. this is set in the project data
        public float standardVertexWidth;

		public bool canBePickedUp;
	}
	[System.Serializable]
	public struct InTileType
	{
		public bool central;
		public bool exterior;
		public bool far;
	}

	private Vector3 originalScale, newScale;
	[SerializeField]GameObject model;

	public Animator anim;

	private ETypes.EmotionState emotionState = ETypes.EmotionState.neutral;
	private ETypes.EmotionState previousState = ETypes.EmotionState.neutral;

	public Range animSpeed;
	private float animBaseSpeed;

	public float pulseAmount = 0.2f;

	public bool scaleUpFromNothing = false;

	public GameObject myCamPos;
	public GameObject myCamPosRift;

	private Material[] originalMaterials;
	[SerializeField]Material contempMaterial, mindfulMaterial, tendernessMaterial, intriguedMaterial;
	[SerializeField]Material highlightMaterial, highlightSelectedMaterial;
	[SerializeField]Material invisibleMaterial;

    [SerializeField] private float destroyDistFromPlayer = 2f; // the distance from the player at which any environment will destroy itself when eaten

    const float speedMultiplier = 2f;

	// Plant Mask
	public Texture plantMask;

	private bool scooting = false;

	public GameObject localPlayer;

	[SerializeField] bool adjustRotationToFaceCenter;
    public GameObject interior;
	public GameObject cameraPosInterior;

	[SerializeField] bool alertOnDestroy = false;
	public int myTileNum;
	public AudioClip plantMaskLoop;

	private bool currentlySelected = false;
	public bool currentlyBeingExplored = false;

	public SkinnedMeshRenderer skinnedMeshRenderer;
	public MeshRenderer staticMeshRenderer;
	[SerializeField] private bool animatedMaterial = true;

	public float scootSpeed = 0.5f;

	[SerializeField] private bool destroyOnIdleTimerEnd = false;
	public bool isInteriorObject = false;

	public bool doesLoop = true;
	public float plantMaskVolume = 1f;

	#endregion

	//-- START: Unity MonoBehaviour Functions --//
	private void Awake()
	{
		if (plantMaskLoop == null) plantMaskLoop = Resources.Load<AudioClip> ("plantLoop00");
	}

	void Start () {
        InitializeAlternateStates();

        // Interior objects stop after their materials are set up, so they get no random transform,
        // no scale-up, no animation speed and no idle-timer registration.
        if (isInteriorObject) return;

        if (interior != null) {
            StartCoroutine(InitializeInterior());
        }

        InitializeObject();

        if (scaleUpFromNothing) {
			StartCoroutine(ScaleUp());
		}

		if (anim != null){
			// A maximum of zero or less leaves the Animator at its own speed, which RemoveHighlight
			// then restores on Android or Rift.
			animBaseSpeed = anim.speed;
			if (animSpeed.maximum > 0) {
				animBaseSpeed = Random.Range (animSpeed.minimum, animSpeed.maximum);
				anim.speed = animBaseSpeed;
			}
		}

        // Module for happy idle timer
        if (GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().exhibitionMode == true)
        {
            if (destroyOnIdleTimerEnd == true)
            {
                GameObject.Find("GameManager").GetComponent<IdleTimerExhibition>().buildingsToDestroyOnReset.Add(gameObject);
            }
        }
	}

    #region Objet Initialization

    /// <summary>
    /// Each axis set as proportional takes the same random size r, and the others roll their own.
    /// Example: size 1 to 3 with only x and y proportional can give (2.2, 2.2, 1.4).
    /// </summary>
    protected void InitializeObject() {
		// Seperate vector comparison for each eventual transform component
		// This allows the GameObject to have scaled, rotated, and moved in any conceivable way

		/* - Size - */
		Vector3 scaleVec = new Vector3();
		float x, y, z, r;
		
		r = Random.Range (myData.size.minimum, myData.size.maximum);
		if (myData.proportional.x) {
			x = r;
		} else {
			x = Random.Range (myData.size.minimum, myData.size.maximum);
		}
		
		if (myData.proportional.y) {
			y = r;
		} else {
			y = Random.Range (myData.size.minimum, myData.size.maximum);
		}

		if (myData.proportional.z) {
			z = r;
		} else {
			z = Random.Range (myData.size.minimum, myData.size.maximum);
		}
		
		scaleVec = new Vector3 (x,y,z);
		gameObject.transform.localScale = scaleVec;
		
		/* - Rotation - */

		float rX = transform.eulerAngles.x;
		float rY = transform.eulerAngles.y;
		float rZ = transform.eulerAngles.z;

		// The rolled angles replace the current rotation entirely, so the euler angles read just
		// above are never used.
		rX = Random.Range (myData.rotateAxis.x.minimum, myData.rotateAxis.x.maximum);
		rY = Random.Range (myData.rotateAxis.y.minimum, myData.rotateAxis.y.maximum);
		rZ = Random.Range (myData.rotateAxis.z.minimum, myData.rotateAxis.z.maximum);

		transform.eulerAngles = new Vector3 (rX, rY, rZ);

		/* Special rotation cases. These do coincide with rotation but are not set in the inspector, rather in code in this script*/
		if (adjustRotationToFaceCenter) {
			Vector3 targetPosition = new Vector3(GenerateTerrain.centerX, transform.position.y, GenerateTerrain.centerZ);
            // LookAt runs after the random rotation and overrides all of it, keeping only the
            // facing toward the terrain center at this object's height.
            transform.LookAt(targetPosition);
    	}
    }

    private void InitializeAlternateStates() {
        // Set the new material references
        if (contempMaterial == null) {
            contempMaterial = Resources.Load("envMat_sand") as Material;
        }
        if (mindfulMaterial == null) {
            mindfulMaterial = Resources.Load("envMat_icy") as Material;
        }
        if (tendernessMaterial == null) {
            tendernessMaterial = Resources.Load("envMat_tan") as Material;
        }
        if (intriguedMaterial == null) {
            intriguedMaterial = Resources.Load("envMat_simplified") as Material;
        }

        if (highlightMaterial == null) highlightMaterial = Resources.Load("envMat_highlight") as Material;
        if (highlightSelectedMaterial == null) highlightSelectedMaterial = Resources.Load("envMat_highlightSelected") as Material;
        if (invisibleMaterial == null) invisibleMaterial = Resources.Load("envMat_invisible") as Material;

        // Set original materials
        if (animatedMaterial) {
            // The renderer picked by animatedMaterial must be assigned before Start, or this
            // throws before the rest of Start runs.
            originalMaterials = skinnedMeshRenderer.materials;
        }
        else {
            originalMaterials = staticMeshRenderer.materials;
        }
    }

	IEnumerator InitializeInterior()
	{
		Interiors myInteriors = interior.GetComponent<Interiors>();
		InteriorRepository interiorRepository = GameObject.Find("InteriorDecorationRepository").GetComponent<InteriorRepository>();

		// apply noObject modifiers
		myInteriors.noUtensils_chance -= 1;
		myInteriors.noMediumSizedObjects_chance -=1;
		myInteriors.noTools_chance -= 1;
		myInteriors.noLargeCornerObjects_chance -=1;
		myInteriors.noSpecialObject_chance -=1;
		myInteriors.noFurnitureSmall_chance -=1;
		myInteriors.noFurnitureLongLow_chance -=1;

		//  try to put one of these in each slot
		PlaceOneObjectOnePlace(interiorRepository.interiorDecorationBox.largeCornerObjects, myInteriors.interiorDecorations.largeCornerSpots, myInteriors.noLargeCornerObjects_chance);
		PlaceOneObjectOnePlace(interiorRepository.interiorDecorationBox.tools, myInteriors.interiorDecorations.toolSpots, myInteriors.noTools_chance);

		//place these randomly in the thise slots. the random chance that no object is decorationLocation can be controlled
		PlaceRandomObjectEachSpot(interiorRepository.interiorDecorationBox.mediumObjects, myInteriors.interiorDecorations.medSpots, myInteriors.noMediumSizedObjects_chance);
		PlaceRandomObjectEachSpot(interiorRepository.interiorDecorationBox.utensils, myInteriors.interiorDecorations.utensilSpots, myInteriors.noUtensils_chance);

		// place the same number of these as the slots that are available
		// only once in each spot
		PlaceEachObjectOneTimeOneSpot(interiorRepository.interiorDecorationBox.furnitureLongLow, myInteriors.interiorDecorations.furnitureLongLowSpots, myInteriors.noFurnitureLongLow_chance);
		PlaceRandomObjectEachSpot(interiorRepository.interiorDecorationBox.furnitureSmall, myInteriors.interiorDecorations.furnitureSmallSpots, myInteriors.noFurnitureSmall_chance);

		PlaceOneObjectOnePlace(interiorRepository.interiorDecorationBox.specialOneOff, myInteriors.interiorDecorations.specialObjectSpots, myInteriors.noSpecialObject_chance);

		// wait 0.1 seconds as the dynamic objects need to be instantiated
		yield return new WaitForSeconds(0.1f);

		//place objects in a dynamically instatiated list
		GameObject[] utensilDynamic = myInteriors.interiorDecorations.utensilSpots_dyn.ToArray();
		PlaceRandomObjectEachSpot(interiorRepository.interiorDecorationBox.utensils, utensilDynamic, myInteriors.noUtensils_chance);

		GameObject[] furnitureSmallDynamic = myInteriors.interiorDecorations.furnitureSmallSpots_dyn.ToArray();
		PlaceRandomObjectEachSpot(interiorRepository.interiorDecorationBox.furnitureSmall, furnitureSmallDynamic, myInteriors.noFurnitureSmall_chance);

		GameObject[] toolSpots_dyn = myInteriors.interiorDecorations.toolSpots_dyn.ToArray();
		PlaceOneObjectOnePlace(interiorRepository.interiorDecorationBox.tools, toolSpots_dyn, myInteriors.noTools_chance);

		GameObject[] medSpots_dyn = myInteriors.interiorDecorations.medSpots_dyn.ToArray();
		PlaceOneObjectOnePlace(interiorRepository.interiorDecorationBox.mediumObjects, medSpots_dyn, myInteriors.noMediumSizedObjects_chance);

		// The interior is hidden once it is decorated, and any decoration placed later still goes
		// under these hidden spots.
		interior.SetActive(false);

		yield return null;
	}
	#endregion

	#region Object Decoration

	// Fill certain spots of a spotLocations array with decoration
	// These functions are taylored to the specific composition of the environment asset factory : PlantModule Prefab


	// Place one object in each of the available decorationLocations
	// if the randomly chosen number is greater than the number of avaialable spots, then the object will not be placed
	public void PlaceOneObjectOnePlace(GameObject[] decorationPrefabs, GameObject[] spotLocations, int noObjectChance)
	{
		// ensure that there is enough chance that an object is not placed
		int chanceRange = spotLocations.Length + noObjectChance;

		// get the random number based on the adjust noObject chance and the number of available spots
		int decorationChance =  Random.Range(0, chanceRange);

		// A roll in [0, spots + noObjectChance) picks a spot only when it falls below the spot
		// count, so at most one object is placed. Example: 3 spots and a chance of 2 places
		// nothing 2 times in 5.
		if (decorationChance < spotLocations.Length)
		{
			//select the spot and decoration
			GameObject myLocation = spotLocations[decorationChance];
			int myDecoration =  Random.Range(0, decorationPrefabs.Length);

			//set the parent of the decoration
			Instantiate(decorationPrefabs[myDecoration], myLocation.transform);
		}
	}

	//place one of the decorationPrefabs in each of the spotLocations
	public void PlaceEachObjectOneTimeOneSpot(GameObject[] decorationPrefabs, GameObject[] spotLocations, int noObjectChance)
	{
		//variable to check if a spot has already been used
		bool[] isUsed = new bool[spotLocations.Length];

		//ensure that there is enough chance that an object is not placed
		int chanceRange = spotLocations.Length + noObjectChance;

		//iterate through each decorated
		// check if they are instantiated in a decorationLocation that is taken
		// if they are, then do not instantiated, but do nothing, preserve the 1:1 ratio object to decorationLocation
		for (int i = 0; i < decorationPrefabs.Length; i++)
		{
			//get the decorationLocation ready
			// chose a random one, and if it is already been taken, then do nothing
			int decorationChance =  Random.Range(0, chanceRange);
			// Each prefab gets at most one roll, so a prefab whose roll lands on a taken spot or
			// on the no-object range is skipped and never retried.
			if (decorationChance < spotLocations.Length)
			{
				if(isUsed[decorationChance] == false)
				{
					// if the decorationLocation has already been taken, then just move on. Do not instantiated, thus preserving the 1:1 ratio
					isUsed[decorationChance] = true;

					//get the spot and Prefab
					GameObject myLocation = spotLocations[decorationChance];
					Instantiate(decorationPrefabs[i], myLocation.transform);
				}
			}
		}
	}

	// Same as above, but allow there to be multiple objects in one location
	// Hence why decorationLocation is changed
	public void PlaceRandomObjectEachSpot(GameObject[] decorationPrefabs, GameObject[] spotLocations, int noObjectChance)
	{
		// ensure that there is enough chance that an object is not placed
		int chanceRange = decorationPrefabs.Length + noObjectChance;

		// go through each available location
		for (int i = 0; i < spotLocations.Length; i++)
		{
			//get the random number based on the adjust noObject chance and the number of available decorationPrefabs
			int decorationChance =  Random.Range(0, chanceRange);

			//place the decoration if it is valid
			if (decorationChance < decorationPrefabs.Length)
			{
				int decorationLocation = i;

				GameObject myLocation = spotLocations[decorationLocation];
				Instantiate(decorationPrefabs[decorationChance], myLocation.transform);
			}
		}
	}
  
	#endregion

	#region Visual and Text Change Methods

	public void Highlight(GameObject go)
	{
        // While selected, the gaze highlight is ignored so that the invisible material set by
        // Selected stays in place.
        if (this.currentlySelected == true) return;

		localPlayer = go;
		// The scooting flag keeps a second gaze from starting a parallel drift coroutine.
		if (!scooting) StartCoroutine(CheckScoot());

		// On Android or Rift the animation pauses while gazed at, and RemoveHighlight restores the
		// speed set in Start.
		if (Application.platform == RuntimePlatform.Android || RiftManager.isOculusRift) {
			if (anim != null) anim.speed = 0.0F;
		}

		if (gameObject.tag == "interiorObject") { return;
		} else MaterialChange(highlightSelectedMaterial);
	}
	public void RemoveHighlight()
	{
		ReturnToLastMaterial();
		if (Application.platform == RuntimePlatform.Android || RiftManager.isOculusRift) {
			if (anim != null) anim.speed = animBaseSpeed;
		}
	}
	public void HighlightableOn()
	{
		if (gameObject.tag == "interiorObject") { return;
		} else MaterialChange(highlightMaterial);
	}
	public void HighlightableOff()
	{
		ReturnToLastMaterial();
	}
	public void Selected()
	{
        MaterialChange(invisibleMaterial);
        print(gameObject + " was selected");

        currentlySelected = true;
	}
	public void Deselected()
	{
		ReturnToLastMaterial();

        currentlySelected = false;
    }

	/// <summary>
	/// Restores the material of the current mood, or the original materials when the mood has none
	/// of its own.
	/// </summary>
	private void ReturnToLastMaterial()
	{
		if (emotionState == ETypes.EmotionState.contemplative){
			MaterialChange(contempMaterial);
		}
		else if (emotionState == ETypes.EmotionState.mindful){
			MaterialChange(mindfulMaterial);
		}
		else if (emotionState == ETypes.EmotionState.tenderness){
			MaterialChange(tendernessMaterial);
		}
		else if (emotionState == ETypes.EmotionState.intrigued){
			MaterialChange(intriguedMaterial);
		}
		else {
			if (originalMaterials == null){
				Debug.Log("No original materials found on "+gameObject.name);
			}else{
				if (animatedMaterial) skinnedMeshRenderer.materials = originalMaterials;
				else staticMeshRenderer.materials = originalMaterials;
			}
		}
	}
	IEnumerator CheckScoot()
	{
		GameObject playerBreatheIn = localPlayer.transform.Find("PlayerSoundsNetworked").Find("BreatheIn").gameObject;
		GameObject playerBreatheOut = localPlayer.transform.Find("PlayerSoundsNetworked").Find("BreatheOut").gameObject;

		AudioSource inBreath = playerBreatheIn.GetComponent<AudioSource>();
		AudioSource outBreath = playerBreatheOut.GetComponent<AudioSource>();

		// Drift only starts if a breath is already playing when the gaze begins. Otherwise the
		// coroutine ends at once and waits for the next Highlight.
		if (inBreath.isPlaying || outBreath.isPlaying) {

			if (!EnvObjCamActions.playerInsideBuilding) {
				scooting = true;
				
				Transform playerCam = GameObject.Find ("PlayerCam").transform;

				// An in-breath pulls the object toward the player along the camera's z axis, and
				// an out-breath pushes it back.
				while (inBreath.isPlaying) {
					if (EnvObjCamActions.playerSeeingPlantView) {
						Debug.Log(this.gameObject.name + " movement halted");
					}
					else {
						transform.Translate (0, 0, -scootSpeed * Time.deltaTime * speedMultiplier, playerCam);

						Vector2 groundPositionOfEnvObject = new Vector2(transform.position.x, transform.position.z);					
						Vector2 groundPositionOfPlayer = new Vector2(localPlayer.transform.position.x, localPlayer.transform.position.z);

						if (Vector2.SqrMagnitude(groundPositionOfEnvObject - groundPositionOfPlayer) < destroyDistFromPlayer * destroyDistFromPlayer)
						{
							Debug.Log("Eating " + this.gameObject.name);

							GameObject.Find ("PlayerEatsEnvObject").GetComponent<AudioCollection>().RandomizeClip();

							// tag must not equal gazeCreation in order for the environment asset
							// to destroy itself when an object enters its destroy buffer
							//
							// tag is changed the agent.checkType, which is the last thing to occur in 
							// building or placing an environmet agent
							if (gameObject.tag != "gazeCreation") 
							{
								// Destroy takes effect at the end of the frame, so the loop can
								// run once more for this frame before the object is gone.
								Destroy (this.gameObject);
							}
						}
					}
					yield return null;
				}

				while (outBreath.isPlaying) {
					if (EnvObjCamActions.playerSeeingPlantView || EnvObjCamActions.playerInsideBuilding) {
						Debug.Log(this.gameObject.name + " movement halted");
					}
					else {
						transform.Translate (0, 0, scootSpeed * Time.deltaTime * speedMultiplier, playerCam);
					}
					yield return null;
				}
			}
		}


		scooting = false;
		yield return null;
	}

	#endregion
	
	#region Emotion Interaction
	
	public void OnMessage(MessageDispatcher.Telegram telegram)
	{
		ChangeState(telegram.emotionState);
	}
	public void ChangeState(ETypes.EmotionState es)
	{
		// EnterState always runs, even when the mood is unchanged, so the same state can be
		// entered again, for example to restart SelfDestruct.
		previousState = emotionState;
		emotionState = es;
		// ExitState restores the original materials before EnterState, so a mood without its own
		// material falls back to the original look.
		if(previousState != emotionState) ExitState();
		EnterState();
	}

	#endregion
	
	#region Visual Materials
	
	/// <summary>
	/// Every material slot on the renderer gets the same material. The static renderer is checked
	/// for null but the skinned one is not.
	/// </summary>
	void MaterialChange(Material newMaterial)
	{
		if (animatedMaterial)
		{
			Material[] modelMaterials = skinnedMeshRenderer.materials;
			
			for (int z = 0; z < modelMaterials.Length; z++)
			{
				modelMaterials[z] = newMaterial;
			}
			
			skinnedMeshRenderer.materials = modelMaterials;
		}
		else
		{
			if (staticMeshRenderer != null)
			{
				Material[] modelMaterials = staticMeshRenderer.materials;

				for (int z = 0; z < modelMaterials.Length; z++)
				{
					modelMaterials[z] = newMaterial;
				}

				staticMeshRenderer.materials = modelMaterials;
			}
		}
	}
	
	#endregion

	#region Amination Methods

	IEnumerator ScaleUp()
	{
		Vector3 originalScale = transform.localScale;
		Vector3 newScale = new Vector3();

		newScale.x = EnvironmentAI.objectFinalDestructSize;
		// Shrinks to objectFinalDestructSize on x and keeps the proportions by dividing y and z by
		// the same ratio. Example: scale (4, 2, 4) with a final size of 0.5 gives ratio 8 and a
		// start scale of (0.5, 0.25, 0.5).
		float ratio = originalScale.x/newScale.x;
		newScale.y = originalScale.y/ratio;
		newScale.z = originalScale.z/ratio;

		transform.localScale = newScale;

		float objectGrowSpeed = EnvironmentAI.objectDestructSpeed;

		// Growth is measured on x alone and each axis gains the same amount per frame, so y and z
		// end off their original proportions and may overshoot or fall short of them.
		while (transform.localScale.x < originalScale.x)
		{
			Vector3 changeScale = transform.localScale;
			changeScale.x += objectGrowSpeed * Time.deltaTime;
			changeScale.y += objectGrowSpeed * Time.deltaTime;
			changeScale.z += objectGrowSpeed * Time.deltaTime;
			transform.localScale = changeScale;
			yield return null;
		}
	}

	IEnumerator SelfDestruct()
	{
		// Instantiate sound
		Instantiate (Resources.Load ("Self-destructSound"));

		// Each axis loses the same amount per frame, so a flatter axis reaches zero or below
		// before x reaches objectFinalDestructSize.
		while (transform.localScale.x > EnvironmentAI.objectFinalDestructSize)
		{
			Vector3 changeScale = transform.localScale;
			changeScale.x -= EnvironmentAI.objectDestructSpeed * Time.deltaTime;
			changeScale.y -= EnvironmentAI.objectDestructSpeed * Time.deltaTime;
			changeScale.z -= EnvironmentAI.objectDestructSpeed * Time.deltaTime;
			transform.localScale = changeScale;
			yield return null;
		}

		Destroy (this.gameObject);
		yield return null;
	}
	
	#endregion
	
	#region Enter and Exit States
	
	private void EnterState()
	{
		switch (emotionState)
		{
			case ETypes.EmotionState.uninterested:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.interested:
				if (anim != null){
					anim.SetBool("Interested", true);
				}
				break;
			case ETypes.EmotionState.overstimulated:
				if (anim != null){
					anim.SetBool("Overstimulated", true);
				}
				break;
			case ETypes.EmotionState.bored:
				if (anim != null){
					anim.SetBool("Bored", true);
				}
				break;
			case ETypes.EmotionState.contemplative:
				MaterialChange(contempMaterial);
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.transcendent:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.hell:
				if (anim != null){
					anim.SetBool("Bored", true);
				}
				break;
			case ETypes.EmotionState.baffled:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.confused:
				if (anim != null){
					anim.SetBool("Overstimulated", true);
				}
				break;
			case ETypes.EmotionState.curious:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.delighted:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.fulfilled:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.hypnotized:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.impatient:
				if (anim != null){
					anim.SetBool("Bored", true);
				}
				break;
			case ETypes.EmotionState.intrigued:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				MaterialChange(intriguedMaterial);
				break;
			case ETypes.EmotionState.itchy:
				if (anim != null){
					anim.SetBool("Interested", true);
				}
				break;
			case ETypes.EmotionState.mesmerized:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.mindful:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				MaterialChange(mindfulMaterial);
				break;
			case ETypes.EmotionState.rapt:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				break;
			case ETypes.EmotionState.selfDestruct:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				StartCoroutine(SelfDestruct());
				break;
			case ETypes.EmotionState.tenderness:
				if (anim != null){
					anim.SetBool("Uninterested", true);
				}
				MaterialChange(tendernessMaterial);
				break;
		}
	}
	private void ExitState()
	{
		// Return to original material!
		if (originalMaterials != null)
		{
			// Both renderers get the same array, so the two must have the same number of material
			// slots.
			if (skinnedMeshRenderer != null) skinnedMeshRenderer.materials = originalMaterials;
			if (staticMeshRenderer != null) staticMeshRenderer.materials = originalMaterials;
		}
		
		switch (previousState)
		{
			case ETypes.EmotionState.uninterested:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.interested:
				if (anim != null){
					anim.SetBool("Interested", false);
				}
				break;
			case ETypes.EmotionState.overstimulated:
				if (anim != null){
					anim.SetBool("Overstimulated", false);
				}
				break;
			case ETypes.EmotionState.bored:
				if (anim != null){
					anim.SetBool("Bored", false);
				}
				break;
			case ETypes.EmotionState.contemplative:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.transcendent:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.hell:
				if (anim != null){
					anim.SetBool("Bored", false);
				}
				break;
			case ETypes.EmotionState.baffled:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.confused:
				if (anim != null){
					anim.SetBool("Overstimulated", false);
				}
				break;
			case ETypes.EmotionState.curious:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.delighted:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.fulfilled:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.hypnotized:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.impatient:
				if (anim != null){
					anim.SetBool("Bored", false);
				}
				break;
			case ETypes.EmotionState.intrigued:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.itchy:
				if (anim != null){
					anim.SetBool("Interested", false);
				}
				break;
			case ETypes.EmotionState.mesmerized:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.mindful:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.rapt:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;
			case ETypes.EmotionState.selfDestruct:
				// Leaving selfDestruct clears no animator flag and does not stop a running shrink.
				break;
			case ETypes.EmotionState.tenderness:
				if (anim != null){
					anim.SetBool("Uninterested", false);
				}
				break;

		}
	}

	void OnDestroy() {
        if (alertOnDestroy) Debug.Log(gameObject.name + ": I was destroyed.");
	}
	
	#endregion
	//-- END: Other Functions --//
}
