/*
 * Shows one randomly chosen texture animation at a random tagged spot whenever a telegram arrives.
 * The animation comes from the list matching the telegram's emotion state or its newPlayer general
 * message. Each of the 21 lists is the set of AnimateOrRandomTexture components on one assigned
 * GameObject, cached in Start. A hallucination turns on the renderer, disables every animation,
 * enables the chosen one, tints hallMat and starts a timer. When the random duration elapses,
 * EndHallucination disables all animations again and hides the renderer.
 */
using UnityEngine;
using System.Collections;

public class Hallucinations : VariableExtension, IMessageable
{
    /// <summary>
    /// Guards EndHallucination so a second call for the same hallucination does nothing.
    /// </summary>
    private enum VisionStatus
    {
        off,
        on
    }

    private VisionStatus visionStatus;

    private Renderer myRenderer;
    /// <summary>
    /// Each array pairs with the GameObject field after it; a new category needs its array, its
    /// field, a GetComponents line in Start, a loop in ResetAnimations and a case in
    /// BeginHallucination.
    /// </summary>
    private AnimateOrRandomTexture[] interAnim;
    public GameObject interAnimGO;
    private AnimateOrRandomTexture[] boredAnim;
    public GameObject boredAnimGO;
    private AnimateOrRandomTexture[] overstimAnim;
    public GameObject overstimAnimGO;
    private AnimateOrRandomTexture[] uninterAnim;
    public GameObject uninterAnimGO;
    private AnimateOrRandomTexture[] contempAnim;
    public GameObject contempAnimGO;
    private AnimateOrRandomTexture[] transcendAnim;
    public GameObject transcendAnimGO;
    private AnimateOrRandomTexture[] hellAnim;
    public GameObject hellAnimGO;
    private AnimateOrRandomTexture[] newPlayerAnim;
    public GameObject newPlayerAnimGO;
    private AnimateOrRandomTexture[] baffledAnim;
    public GameObject baffledAnimGO;
    private AnimateOrRandomTexture[] confusedAnim;
    public GameObject confusedAnimGO;
    private AnimateOrRandomTexture[] curiousAnim;
    public GameObject curiousAnimGO;
    private AnimateOrRandomTexture[] delightedAnim;
    public GameObject delightedAnimGO;
    private AnimateOrRandomTexture[] fulfilledAnim;
    public GameObject fulfilledAnimGO;
    private AnimateOrRandomTexture[] hypnotizedAnim;
    public GameObject hypnotizedAnimGO;
    private AnimateOrRandomTexture[] impatientAnim;
    public GameObject impatientAnimGO;
    private AnimateOrRandomTexture[] intriguedAnim;
    public GameObject intruigedAnimGO;
    private AnimateOrRandomTexture[] itchyAnim;
    public GameObject itchyAnimGO;
    private AnimateOrRandomTexture[] mesmerizedAnim;
    public GameObject mesmerizedAnimGO;
    private AnimateOrRandomTexture[] mindfulAnim;
    public GameObject mindfulAnimGO;
    private AnimateOrRandomTexture[] raptAnim;
    public GameObject raptAnimGO;
    private AnimateOrRandomTexture[] tendernessAnim;
    public GameObject tendernessAnimGO;

    /// <summary>
    /// Shared by every running timer, so the most recent BeginHallucination decides when all of
    /// them end.
    /// </summary>
    private float endHallucinationTime;

    /// <summary>
    /// Duration bounds in seconds; the float form of Random.Range includes both ends.
    /// </summary>
    public VariableExtension.Range timeLength = new VariableExtension.Range(2, 10);
    /// <summary>
    /// Index of the last pick; a newPlayer pick overwrites an emotion pick made in the same call.
    /// </summary>
    public int whichHallucination;

    public GameObject myParent;

    [SerializeField]
    private Color defaultHallMatColor = Color.black;
    [SerializeField]
    private Color altHallMatColor = Color.white;

    /// <summary>
    /// Animation titles that get altHallMatColor instead of defaultHallMatColor, matched by exact,
    /// case-sensitive string equality.
    /// </summary>
    [SerializeField]
    private string[] altColorHalls;

    [SerializeField]
    private Material hallMat;

    void Awake()
    {
        // Fetched in Awake so Start can hide the renderer before anything is shown.
        myRenderer = gameObject.GetComponent<Renderer>();
    }

    void Start()
    {
        myRenderer.enabled = false;

        // GetComponents reads only components on that object itself, not on its children; every
        // GameObject field here must be assigned.
        interAnim = interAnimGO.GetComponents<AnimateOrRandomTexture>();
        boredAnim = boredAnimGO.GetComponents<AnimateOrRandomTexture>();
        overstimAnim = overstimAnimGO.GetComponents<AnimateOrRandomTexture>();
        uninterAnim = uninterAnimGO.GetComponents<AnimateOrRandomTexture>();
        contempAnim = contempAnimGO.GetComponents<AnimateOrRandomTexture>();
        transcendAnim = transcendAnimGO.GetComponents<AnimateOrRandomTexture>();
        hellAnim = hellAnimGO.GetComponents<AnimateOrRandomTexture>();
        newPlayerAnim = newPlayerAnimGO.GetComponents<AnimateOrRandomTexture>();
        baffledAnim = baffledAnimGO.GetComponents<AnimateOrRandomTexture>();
        confusedAnim = confusedAnimGO.GetComponents<AnimateOrRandomTexture>();
        curiousAnim = curiousAnimGO.GetComponents<AnimateOrRandomTexture>();
        delightedAnim = delightedAnimGO.GetComponents<AnimateOrRandomTexture>();
        fulfilledAnim = fulfilledAnimGO.GetComponents<AnimateOrRandomTexture>();
        hypnotizedAnim = hypnotizedAnimGO.GetComponents<AnimateOrRandomTexture>();
        impatientAnim = impatientAnimGO.GetComponents<AnimateOrRandomTexture>();
        intriguedAnim = intruigedAnimGO.GetComponents<AnimateOrRandomTexture>();
        itchyAnim = itchyAnimGO.GetComponents<AnimateOrRandomTexture>();
        mesmerizedAnim = mesmerizedAnimGO.GetComponents<AnimateOrRandomTexture>();
        mindfulAnim = mindfulAnimGO.GetComponents<AnimateOrRandomTexture>();
        raptAnim = raptAnimGO.GetComponents<AnimateOrRandomTexture>();
        tendernessAnim = tendernessAnimGO.GetComponents<AnimateOrRandomTexture>();

        // Starts with every animation off, so nothing plays until a hallucination picks one.
        ResetAnimations();
    }

    void ResetAnimations()
    {
        // Turns off every cached animation in all 21 lists; called at startup, before each pick so
        // a previous animation does not keep running, and at the end.
        for (int i = 0; i < interAnim.Length; i++)
        {
            interAnim[i].enabled = false;
        }

        for (int i = 0; i < boredAnim.Length; i++)
        {
            boredAnim[i].enabled = false;
        }

        for (int i = 0; i < overstimAnim.Length; i++)
        {
            overstimAnim[i].enabled = false;
        }

        for (int i = 0; i < uninterAnim.Length; i++)
        {
            uninterAnim[i].enabled = false;
        }

        for (int i = 0; i < contempAnim.Length; i++)
        {
            contempAnim[i].enabled = false;
        }

        for (int i = 0; i < transcendAnim.Length; i++)
        {
            transcendAnim[i].enabled = false;
        }

        for (int i = 0; i < hellAnim.Length; i++)
        {
            hellAnim[i].enabled = false;
        }

        for (int i = 0; i < newPlayerAnim.Length; i++)
        {
            newPlayerAnim[i].enabled = false;
        }

        for (int i = 0; i < baffledAnim.Length; i++)
        {
            baffledAnim[i].enabled = false;
        }

        for (int i = 0; i < confusedAnim.Length; i++)
        {
            confusedAnim[i].enabled = false;
        }

        for (int i = 0; i < curiousAnim.Length; i++)
        {
            curiousAnim[i].enabled = false;
        }

        for (int i = 0; i < delightedAnim.Length; i++)
        {
            delightedAnim[i].enabled = false;
        }

        for (int i = 0; i < fulfilledAnim.Length; i++)
        {
            fulfilledAnim[i].enabled = false;
        }

        for (int i = 0; i < hypnotizedAnim.Length; i++)
        {
            hypnotizedAnim[i].enabled = false;
        }

        for (int i = 0; i < impatientAnim.Length; i++)
        {
            impatientAnim[i].enabled = false;
        }

        for (int i = 0; i < intriguedAnim.Length; i++)
        {
            intriguedAnim[i].enabled = false;
        }

        for (int i = 0; i < itchyAnim.Length; i++)
        {
            itchyAnim[i].enabled = false;
        }

        for (int i = 0; i < mesmerizedAnim.Length; i++)
        {
            mesmerizedAnim[i].enabled = false;
        }

        for (int i = 0; i < mindfulAnim.Length; i++)
        {
            mindfulAnim[i].enabled = false;
        }

        for (int i = 0; i < raptAnim.Length; i++)
        {
            raptAnim[i].enabled = false;
        }

        for (int i = 0; i < tendernessAnim.Length; i++)
        {
            tendernessAnim[i].enabled = false;
        }
    }

    public IEnumerator BeginHallucination(ETypes.EmotionState eState, ETypes.GeneralMessage genMsg)
    {
        visionStatus = VisionStatus.on;
        // Switched on before the spot check, so visionStatus and the renderer are already on even
        // when the coroutine stops early below.
        myRenderer.enabled = true;
        ResetAnimations();

        // Example: at Time.time 30 with a roll of 4.5, the hallucination ends at 34.5.
        endHallucinationTime = Time.time + Random.Range(timeLength.minimum, timeLength.maximum);

        GameObject[] spots = GameObject.FindGameObjectsWithTag("hallucinationSpot");

        // With no tagged spots it stops here: no animation is enabled and no end timer starts, so
        // only a direct EndHallucination call hides the renderer again.
        if (spots.Length < 1)
        {
            Debug.Log("no hallucination spots");
            yield break;
        }

        // Uniform pick over all found spots, 0 to spots.Length - 1.
        int whichSpot = Random.Range(0, spots.Length);

        // Parenting to the spot with zero local offset and rotation and unit local scale snaps
        // myParent onto the spot's pose. Reparenting to ProceduralGrid through the parent property
        // keeps that world pose, so myParent stays put and no longer follows the spot.
        myParent.transform.parent = spots[whichSpot].transform;
        myParent.transform.localPosition = Vector3.zero;
        myParent.transform.localEulerAngles = Vector3.zero;
        myParent.transform.localScale = Vector3.one;
        myParent.transform.parent = GameObject.Find("ProceduralGrid").transform;
        // Emotion states without a case here, such as NONE, enable nothing in this switch; each
        // list that is used must hold at least one component, since an index is always read.
        switch (eState)
        {
            case ETypes.EmotionState.bored:
                // Integer Random.Range excludes the maximum, so any animation in the list can be
                // chosen.
                whichHallucination = Random.Range(0, boredAnim.Length);
                boredAnim[whichHallucination].enabled = true;
                SetHallMatColor(boredAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.interested:
                whichHallucination = Random.Range(0, interAnim.Length);
                interAnim[whichHallucination].enabled = true;
                SetHallMatColor(interAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.overstimulated:
                whichHallucination = Random.Range(0, overstimAnim.Length);
                overstimAnim[whichHallucination].enabled = true;
                SetHallMatColor(overstimAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.uninterested:
                whichHallucination = Random.Range(0, uninterAnim.Length);
                uninterAnim[whichHallucination].enabled = true;
                SetHallMatColor(uninterAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.contemplative:
                whichHallucination = Random.Range(0, contempAnim.Length);
                contempAnim[whichHallucination].enabled = true;
                SetHallMatColor(contempAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.transcendent:
                whichHallucination = Random.Range(0, transcendAnim.Length);
                transcendAnim[whichHallucination].enabled = true;
                SetHallMatColor(transcendAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.hell:
                whichHallucination = Random.Range(0, hellAnim.Length);
                hellAnim[whichHallucination].enabled = true;
                SetHallMatColor(hellAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.baffled:
                whichHallucination = Random.Range(0, baffledAnim.Length);
                baffledAnim[whichHallucination].enabled = true;
                SetHallMatColor(baffledAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.confused:
                whichHallucination = Random.Range(0, confusedAnim.Length);
                confusedAnim[whichHallucination].enabled = true;
                SetHallMatColor(confusedAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.curious:
                whichHallucination = Random.Range(0, curiousAnim.Length);
                curiousAnim[whichHallucination].enabled = true;
                SetHallMatColor(curiousAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.delighted:
                whichHallucination = Random.Range(0, delightedAnim.Length);
                delightedAnim[whichHallucination].enabled = true;
                SetHallMatColor(delightedAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.fulfilled:
                whichHallucination = Random.Range(0, fulfilledAnim.Length);
                fulfilledAnim[whichHallucination].enabled = true;
                SetHallMatColor(fulfilledAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.hypnotized:
                whichHallucination = Random.Range(0, hypnotizedAnim.Length);
                hypnotizedAnim[whichHallucination].enabled = true;
                SetHallMatColor(hypnotizedAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.impatient:
                whichHallucination = Random.Range(0, impatientAnim.Length);
                impatientAnim[whichHallucination].enabled = true;
                SetHallMatColor(impatientAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.intrigued:
                whichHallucination = Random.Range(0, intriguedAnim.Length);
                intriguedAnim[whichHallucination].enabled = true;
                SetHallMatColor(intriguedAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.itchy:
                whichHallucination = Random.Range(0, itchyAnim.Length);
                itchyAnim[whichHallucination].enabled = true;
                SetHallMatColor(itchyAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.mesmerized:
                whichHallucination = Random.Range(0, mesmerizedAnim.Length);
                mesmerizedAnim[whichHallucination].enabled = true;
                SetHallMatColor(mesmerizedAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.mindful:
                whichHallucination = Random.Range(0, mindfulAnim.Length);
                mindfulAnim[whichHallucination].enabled = true;
                SetHallMatColor(mindfulAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.rapt:
                whichHallucination = Random.Range(0, raptAnim.Length);
                raptAnim[whichHallucination].enabled = true;
                SetHallMatColor(raptAnim[whichHallucination].animationTitle);
                break;

            case ETypes.EmotionState.tenderness:
                whichHallucination = Random.Range(0, tendernessAnim.Length);
                tendernessAnim[whichHallucination].enabled = true;
                SetHallMatColor(tendernessAnim[whichHallucination].animationTitle);
                break;
        }

        // Runs after the emotion switch, so a telegram carrying both an emotion and newPlayer
        // enables two animations, and the material colour comes from the newPlayer pick.
        switch (genMsg)
        {
            case ETypes.GeneralMessage.newPlayer:
                whichHallucination = Random.Range(0, newPlayerAnim.Length);
                newPlayerAnim[whichHallucination].enabled = true;
                SetHallMatColor(newPlayerAnim[whichHallucination].animationTitle);
                break;
        }

        // Every call starts its own timer, and all of them read the shared end time. A
        // hallucination begun at 0 with end 8 and another begun at 3 with end 5 both end at 5, and
        // the later EndHallucination call is ignored.
        StartCoroutine(SenseEndOfHallucination());
        yield return null;
    }

    IEnumerator SenseEndOfHallucination()
    {
        // Polls once per frame; Time.time is scaled game time, so a timeScale of 0 also pauses the
        // countdown.
        while (Time.time < endHallucinationTime)
        {
            yield return null;
        }
        EndHallucination();
    }

    public void EndHallucination()
    {
        // Only the first call after a start acts; repeats while off are no-ops.
        if (visionStatus == VisionStatus.on)
        {
            visionStatus = VisionStatus.off;
            ResetAnimations();
            myRenderer.enabled = false;
        }
    }

    public void OnMessage(MessageDispatcher.Telegram telegram)
    {
        // Only logged: the hallucination still starts with both values, and the second switch
        // decides the colour.
        if (telegram.emotionState != ETypes.EmotionState.NONE && telegram.genMsg != ETypes.GeneralMessage.NONE)
        {
            Debug.Log("Hallucinations component is receiving two conflicting messages");
        }

        // Each telegram starts a new hallucination, and BeginHallucination first resets all
        // animations, replacing whatever was showing.
        StartCoroutine(BeginHallucination(telegram.emotionState, telegram.genMsg));
    }

    void SetHallMatColor(string myAnim)
    {
        // Reset first so an alt colour from the previous hallucination does not carry over.
        hallMat.color = defaultHallMatColor;
        // Keeps scanning after a match; duplicate entries just set the same colour again.
        for (int i = 0; i < altColorHalls.Length; i++)
        {
            if (myAnim == altColorHalls[i])
            {
                // Material.color writes this same _Color property, so this overrides the default
                // set above.
                hallMat.SetColor("_Color", altHallMatColor);
            }
        }
    }
}
