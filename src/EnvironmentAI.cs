/*
 * Turns player telegrams into an environment mood, kept as one active child state object of a
 * state machine. OnMessage is the entry point: a finished drawing goes through
 * ProcessDrawingJudgments, which picks a drawing trait whose emotion has not yet been visited, and
 * then RespondDrawing switches to that emotion's state object; player actions update
 * PlayerObservations, which AnalyzeObservations reduces to paired-limb analyses handed to
 * AnalysisFeedback. RegularAnalysis is subscribed to the EventManager's eventHandler in Start; it
 * times breath cycles and arm waves and moves emotionState between moods using message counts
 * gathered over timed windows. emotionState, numMessages, totalTimeBreathCycle and emotionsVisited
 * are shared by all of these paths. Awake must build the DrawingEmotion pairs before any drawing
 * is handled, and cursor and drawingFeedback stay null until a coroutine finds them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// MessageDispatcher delivers telegrams to OnMessage through IMessageable; state switching comes
/// from the StateMachine base through ChangeState.
/// </summary>
public class EnvironmentAI : StateMachine, IMessageable
{
	/// <summary>
	/// Only read by DebugInfo, which prints its entries to the console.
	/// </summary>
	List<ETypes.PlayerAction> memory_localPlayerActions;
	/// <summary>
	/// Each analysis passed to AnalysisFeedback is appended here; nothing in this class removes
	/// entries, so it lists every analysis made in the session.
	/// </summary>
	List<ETypes.PlayerAnalyses> memory_localPlayerAnalyses;

	/// <summary>
	/// A struct field, so the switch in OnMessage changes it in place; copying it into a local and
	/// changing the copy would leave this field as it was.
	/// </summary>
	PlayerObservations localPlayerObservations;

	/// <summary>
	/// Seconds that each breathe-in or breathe-out action keeps the breath window open.
	/// </summary>
	public float timeBetweenBreaths = 10;
	/// <summary>
	/// Time.time deadline of the breath window; RegularAnalysis counts breathing time while
	/// Time.time is before it.
	/// </summary>
	float nextBreath;
	/// <summary>
	/// Seconds accumulated during the current run of overlapping breath windows. It is zeroed when
	/// the window lapses and by RespondDrawing, and the contemplative, transcendent and hell cases
	/// treat a value above 0 as the player breathing.
	/// </summary>
	float totalTimeBreathCycle;

	/// <summary>
	/// Seconds allowed after each both-up or both-down pose for the next one to arrive before the
	/// wave count is dropped.
	/// </summary>
	public float armUpDownCycle = 5;
	float nextArms;
	/// <summary>
	/// Counts both-up and both-down transitions; reaching 3 produces armsUpDown3x. Example: up at
	/// t=0, down at t=3, up at t=6 gives 3, since each gap is under 5.
	/// </summary>
	int numberWaves = 0;

	/// <summary>
	/// Seconds without breathing that contemplative or transcendent tolerate before switching to
	/// hell.
	/// </summary>
	public float breathHeldMax = 20;
	[SerializeField]
	ETypes.EmotionState emotionState = ETypes.EmotionState.uninterested;
	/// <summary>
	/// Static copy of emotionState taken at the start of each RegularAnalysis call, readable by
	/// other classes without a reference to this component.
	/// </summary>
	public static ETypes.EmotionState currentAIEmotions;
	/// <summary>
	/// Number of telegrams carrying a player action since the last window check; each timed window
	/// ends by zeroing it.
	/// </summary>
	int numMessages;

	public int numberOfMessageTimesToRecord = 3;
	/// <summary>
	/// Seconds per interest window, used by the uninterested, overstimulated and bored cases.
	/// </summary>
	public float timeUntilCheckInterest = 5;
	/// <summary>
	/// End time of the running interest window; a value below 0.01 means no window is running and
	/// the next tick starts one.
	/// </summary>
	float checkInterestAt = 0;
	/// <summary>
	/// More than this many action messages in one window moves uninterested to interested, or bored
	/// back to uninterested.
	/// </summary>
	public int interestQuantity;

	/// <summary>
	/// Seconds per overstimulation window while interested.
	/// </summary>
	public float timeUntilCheckOverstimulation;
	/// <summary>
	/// End time of the overstimulation window; below 0.01 means none is running.
	/// </summary>
	float checkOverstimulation = 0;
	/// <summary>
	/// More than this many action messages in one window moves interested to overstimulated.
	/// </summary>
	public int overstimulationQuanity;

    #region States
    /// <summary>
    /// State objects for the message-count and breath moods, passed to ChangeState by
    /// RegularAnalysis and AnalysisFeedback.
    /// </summary>
    [SerializeField]
	GameObject state_interested;
	[SerializeField]
	GameObject state_overstimulated;
	[SerializeField]
	GameObject state_bored;
	[SerializeField]
	GameObject state_contemplative;
	[SerializeField]
	GameObject state_transcendent;
	[SerializeField]
	GameObject state_hell;

	/// <summary>
	/// Awake pairs each drawing state object below with an EmotionState, and RespondDrawing reaches
	/// them only through those pairs.
	/// </summary>
	[Tooltip("Draw judgment: unique")]
	public GameObject state_baffled;
	[Tooltip("Draw judgment: fast")]
	public GameObject state_confused;
	[Tooltip("Draw judgment: short drawing")]
	public GameObject state_curious;
	[Tooltip("Draw judgment: curvy")]
	public GameObject state_delighted;
	[Tooltip("Draw judgment: straight")]
	public GameObject state_fulfilled;
	[Tooltip("Draw judgment: slow")]
	public GameObject state_hypnotized;
	[Tooltip("Draw judgment: long time")]
	public GameObject state_impatient;
	[Tooltip("Draw judgment: hesitant")]
	public GameObject state_intrigued;
	[Tooltip("Draw judgment: short time")]
	public GameObject state_itchy;
	[Tooltip("Draw judgment: repetitive")]
	public GameObject state_mesmerized;
	[Tooltip("Draw judgment: slow")]
	public GameObject state_mindful;
	[Tooltip("Draw judgment: big")]
	public GameObject state_rapt;
	[Tooltip("Draw judgment: small")]
	public GameObject state_tenderness;
	[SerializeField]

	GameObject environmentStates;
	#endregion

	[SerializeField]
	EarthSounds earthSounds;

	/// <summary>
	/// Seconds without breathing while contemplative or transcendent; set back to 0 whenever
	/// totalTimeBreathCycle is above 0 and after each switch to hell.
	/// </summary>
	float breathHeldTime;

	/// <summary>
	/// Found by LateAssignVariables; AlertAllObjectsOfHandsState dispatches to it, so it needs to
	/// have been found first.
	/// </summary>
	GameObject cursor;
	/// <summary>
	/// Found by LateAssignVariables; OnMessage activates it and sends it feedback for each finished
	/// drawing.
	/// </summary>
	GameObject drawingFeedback;

    #region Drawing Emotions

    [SerializeField]
	ETypes.DrawJudgment drawJudgment = ETypes.DrawJudgment.none;
	/// <summary>
	/// Each field pairs an EmotionState with its state object; Awake fills all thirteen.
	/// </summary>
	DrawingEmotion emotion_big;
	DrawingEmotion emotion_small;
	DrawingEmotion emotion_curvy;
	DrawingEmotion emotion_straight;
	DrawingEmotion emotion_slow;
	DrawingEmotion emotion_fast;
	DrawingEmotion emotion_longDrawing;
	DrawingEmotion emotion_shortDrawing;
	DrawingEmotion emotion_unique;
	DrawingEmotion emotion_repetitive;
	DrawingEmotion emotion_longTime;
	DrawingEmotion emotion_shortTime;
	DrawingEmotion emotion_hesitant;

    /// <summary>
    /// One entry for each of the thirteen drawing emotions. RespondDrawing sets an entry true when
    /// it enters that emotion; ProcessDrawingJudgments skips entries that are true and clears them
    /// all when no false entry is left.
    /// </summary>
    Dictionary<ETypes.EmotionState,bool> emotionsVisited = new Dictionary<ETypes.EmotionState,bool>()
    {
        {  ETypes.EmotionState.baffled, false },
        {  ETypes.EmotionState.confused, false },
        {  ETypes.EmotionState.curious, false },
        {  ETypes.EmotionState.delighted, false },
        {  ETypes.EmotionState.fulfilled, false },
        {  ETypes.EmotionState.hypnotized, false },
        {  ETypes.EmotionState.impatient, false },
        {  ETypes.EmotionState.intrigued, false },
        {  ETypes.EmotionState.itchy, false },
        {  ETypes.EmotionState.mesmerized, false },
        {  ETypes.EmotionState.mindful, false },
        {  ETypes.EmotionState.rapt, false },
        {  ETypes.EmotionState.tenderness, false }
    };
    #endregion

    /// <summary>
    /// Found in Awake; ChangeState reads its debugTextFile flag.
    /// </summary>
    BuildSettings buildSettings;
    string debugInfo;

    /// <summary>
    /// Unity calls this when a serialized value changes in the editor, so a drawJudgment edited
    /// there is applied through RespondDrawing.
    /// </summary>
    private void OnValidate()
    {
        RespondDrawing();
    }

    private void Awake()
	{
        memory_localPlayerActions = new List<ETypes.PlayerAction>();
		memory_localPlayerAnalyses = new List<ETypes.PlayerAnalyses>();

        emotionState = ETypes.EmotionState.uninterested;
        currentAIEmotions = emotionState;

        // Pairs each drawing trait with an emotion, for example big with rapt and straight with
        // hypnotized; ProcessDrawingJudgments and RespondDrawing both depend on this mapping.
        emotion_big = new DrawingEmotion(ETypes.EmotionState.rapt, state_rapt);
        emotion_small = new DrawingEmotion(ETypes.EmotionState.tenderness, state_tenderness);
        emotion_curvy = new DrawingEmotion(ETypes.EmotionState.delighted, state_delighted);
        emotion_straight = new DrawingEmotion(ETypes.EmotionState.hypnotized, state_hypnotized);
        emotion_slow = new DrawingEmotion(ETypes.EmotionState.mindful, state_mindful);
        emotion_fast = new DrawingEmotion(ETypes.EmotionState.confused, state_confused);
        emotion_longDrawing = new DrawingEmotion(ETypes.EmotionState.fulfilled, state_fulfilled);
        emotion_shortDrawing = new DrawingEmotion(ETypes.EmotionState.curious, state_curious);
        emotion_unique = new DrawingEmotion(ETypes.EmotionState.baffled, state_baffled);
        emotion_repetitive = new DrawingEmotion(ETypes.EmotionState.mesmerized, state_mesmerized);
        emotion_longTime = new DrawingEmotion(ETypes.EmotionState.impatient, state_impatient);
        emotion_shortTime = new DrawingEmotion(ETypes.EmotionState.itchy, state_itchy);
        emotion_hesitant = new DrawingEmotion(ETypes.EmotionState.intrigued, state_intrigued);

        // GameObject.Find returns null when no object has this name, and the GetComponent call on
        // it then throws.
        buildSettings = GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>();
    }

    void Start()
	{
        environmentStates.SetActive(true); // toggle it back on and let StateMachine turn off other children of this holder (will fix bugs with primitives)
		base.start();
		// RegularAnalysis then runs each time EventManager raises eventHandler, and its timers add
		// Time.deltaTime on every call.
		GameObject.Find("GameManager").GetComponent<EventManager>().eventHandler += RegularAnalysis;
		// cursor and drawingFeedback are filled in later by this coroutine rather than here.
		StartCoroutine(LateAssignVariables());
	}

    /// <summary>
    /// Switches state through the base class and, when BuildSettings enables debugTextFile on a
    /// platform other than Android, appends the state object's text form as one line of
    /// debug_moods.txt.
    /// </summary>
    public override void ChangeState(GameObject stateName)
    {
        base.ChangeState(stateName);
        if(buildSettings.debugTextFile && Application.platform != RuntimePlatform.Android)
        {
            debugInfo = stateName + "\n";
            File.AppendAllText("debug_moods.txt", debugInfo);
        }
    }

    /// <summary>
    /// Polls every 0.5 seconds until CursorHolder exists, waits one second, then polls the same way
    /// for DrawingFeedbackHolder.
    /// </summary>
    IEnumerator LateAssignVariables(){ // for variables that apparently don't start up in time in Awake or Start
		while(GameObject.Find("CursorHolder") == null){
			yield return new WaitForSeconds (0.5f);
		}
		cursor = GameObject.Find("CursorHolder");

		yield return new WaitForSeconds(1);
		while(GameObject.Find("DrawingFeedbackHolder") == null){
			yield return new WaitForSeconds (0.5f);
		}
		drawingFeedback = GameObject.Find("DrawingFeedbackHolder");
		yield return null;
	}

	/// <summary>
	/// Handles one telegram in a set order: debug printing, a finished drawing, counting and
	/// forwarding a player action, updating limb observations, then analysing them.
	/// </summary>
	public void OnMessage(MessageDispatcher.Telegram telegram){
		switch (telegram.genMsg){
		case ETypes.GeneralMessage.debugLog:
			DebugInfo ();
			break;
		default:
			break;
		}

		// An endTime above 0 marks a completed drawing; its judgment is chosen and applied before
		// the feedback holder is activated and told to give feedback.
		if(telegram.lastDrawing.endTime > 0){
			ProcessDrawingJudgments(telegram.lastDrawing);
			drawingFeedback.SetActive(true);
			MessageDispatcher.DispatchMessage(drawingFeedback, telegram);
			drawingFeedback.SendMessage("GiveFeedback");
		}

		// Only telegrams with an action count toward numMessages, so a telegram carrying only a
		// drawing does not affect the interest windows.
		if(telegram.playerAction != ETypes.PlayerAction.none){
			numMessages++;
			MessageDispatcher.DispatchMessage(earthSounds, telegram);
		}

		switch (telegram.playerAction) { // all of the player actions that this script is going to keep track of for analysis
		// Breathing in and breathing out both push the window end forward. Example: a breath at
		// t=30 with timeBetweenBreaths 10 keeps the window open until t=40.
		case ETypes.PlayerAction.breatheIn:
			nextBreath = Time.time + timeBetweenBreaths;
			break;
		case ETypes.PlayerAction.breatheOut:
			nextBreath = Time.time + timeBetweenBreaths;
			break;
		case ETypes.PlayerAction.handUpLeft:
			localPlayerObservations.armStateLeft = ETypes.ArmState.up;
			break;
		case ETypes.PlayerAction.handUpRight:
			localPlayerObservations.armStateRight = ETypes.ArmState.up;
			break;
		case ETypes.PlayerAction.handMidLeft:
			localPlayerObservations.armStateLeft = ETypes.ArmState.mid;
			break;
		case ETypes.PlayerAction.handMidRight:
			localPlayerObservations.armStateRight = ETypes.ArmState.mid;
			break;
		case ETypes.PlayerAction.handDownLeft:
			localPlayerObservations.armStateLeft = ETypes.ArmState.down;
			break;
		case ETypes.PlayerAction.handDownRight:
			localPlayerObservations.armStateRight = ETypes.ArmState.down;
			break;
		case ETypes.PlayerAction.fistSqueezeLeft:
			localPlayerObservations.handStateLeft = ETypes.HandState.closed;
			break;
		case ETypes.PlayerAction.fistSqueezeRight:
			localPlayerObservations.handStateRight = ETypes.HandState.closed;
			break;
		case ETypes.PlayerAction.fistOpenLeft:
			localPlayerObservations.handStateLeft = ETypes.HandState.open;
			break;
		case ETypes.PlayerAction.fistOpenRight:
			localPlayerObservations.handStateRight = ETypes.HandState.open;
			break;
		case ETypes.PlayerAction.stretchLegLeft:
			localPlayerObservations.legStateLeft = ETypes.LegState.stretched;
			break;
		case ETypes.PlayerAction.stretchLegRight:
			localPlayerObservations.legStateRight = ETypes.LegState.stretched;
			break;
		case ETypes.PlayerAction.crossLegLeft:
			localPlayerObservations.legStateLeft = ETypes.LegState.crossed;
			break;
		case ETypes.PlayerAction.crossLegRight:
			localPlayerObservations.legStateRight = ETypes.LegState.crossed;
			break;
		// All three lying actions set both legs to lyingDown, and sitUp sets both to crossed, so
		// these always give a matched pair.
		case ETypes.PlayerAction.lieBack:
			localPlayerObservations.legStateLeft = ETypes.LegState.lyingDown;
			localPlayerObservations.legStateRight = ETypes.LegState.lyingDown;
			break;
		case ETypes.PlayerAction.lieLeft:
			localPlayerObservations.legStateLeft = ETypes.LegState.lyingDown;
			localPlayerObservations.legStateRight = ETypes.LegState.lyingDown;
			break;
		case ETypes.PlayerAction.lieRight:
			localPlayerObservations.legStateLeft = ETypes.LegState.lyingDown;
			localPlayerObservations.legStateRight = ETypes.LegState.lyingDown;
			break;
		case ETypes.PlayerAction.sitUp:
			localPlayerObservations.legStateLeft = ETypes.LegState.crossed;
			localPlayerObservations.legStateRight = ETypes.LegState.crossed;
			break;
		default:
			break;
		}

		// Runs after every telegram, but AnalyzeObservations reports a pose only when the combined
		// state changes.
		AnalyzeObservations ();
	}

	/// <summary>
	/// For arms, legs and hands, the "Both" field remembers the last combined state reported, so
	/// each pose is reported once per change. Example: left arm up and right arm mid reports
	/// armsDivergent once; when the right arm then goes up, armsUp is reported.
	/// </summary>
	void AnalyzeObservations(){ // this function checks if the two arms are the same and makes a feedback judgement call accordingly
		if(localPlayerObservations.armStateLeft == localPlayerObservations.armStateRight) {
			if(localPlayerObservations.armsBothState != localPlayerObservations.armStateLeft) {
				switch (localPlayerObservations.armStateLeft) {
					case ETypes.ArmState.up:	// arms are both up
						// Only both-up and both-down restart the wave window and count as a wave;
						// both-mid is reported but does not count.
						nextArms = Time.time + armUpDownCycle;
						numberWaves++;
						localPlayerObservations.armsBothState = ETypes.ArmState.up; // a memory of this observation
						AnalysisFeedback(ETypes.PlayerAnalyses.armsUp);
						break;
					case ETypes.ArmState.down: 	// arms are both down
						nextArms = Time.time + armUpDownCycle;
						numberWaves++;
						localPlayerObservations.armsBothState = ETypes.ArmState.down; // a memory of this observation
						AnalysisFeedback(ETypes.PlayerAnalyses.armsDown);
						break;
					case ETypes.ArmState.mid:	// arms are both in the middle
						localPlayerObservations.armsBothState = ETypes.ArmState.mid; // a memory of this observation
						AnalysisFeedback(ETypes.PlayerAnalyses.armsMid);
						break;
				}
			}
		} else {	// if left and right arms are divergent
			if(localPlayerObservations.armsBothState != ETypes.ArmState.divergent){
				localPlayerObservations.armsBothState = ETypes.ArmState.divergent;
				AnalysisFeedback(ETypes.PlayerAnalyses.armsDivergent);
			}
		}

		// Same scheme as the arms: a matched pair is reported once when it changes, and a mismatch
		// is reported once as divergent.
		if(localPlayerObservations.legStateLeft == localPlayerObservations.legStateRight) {
			if (localPlayerObservations.legsBothState != localPlayerObservations.legStateLeft){
				switch(localPlayerObservations.legStateLeft){
					case ETypes.LegState.crossed:
						localPlayerObservations.legsBothState = ETypes.LegState.crossed;
						AnalysisFeedback (ETypes.PlayerAnalyses.legsCrossed);
						break;
					case ETypes.LegState.stretched:
						localPlayerObservations.legsBothState = ETypes.LegState.stretched;
						AnalysisFeedback (ETypes.PlayerAnalyses.legsStretched); 
						break;
					case ETypes.LegState.lyingDown:
						localPlayerObservations.legsBothState = ETypes.LegState.lyingDown;
						AnalysisFeedback (ETypes.PlayerAnalyses.legsLyingDown);
						break;
				}
			} 
		} else {
			if(localPlayerObservations.legsBothState != ETypes.LegState.divergent){
				localPlayerObservations.legsBothState = ETypes.LegState.divergent;
				AnalysisFeedback (ETypes.PlayerAnalyses.legsDivergent);
			}
		}

		// Hands use the same scheme, and their analyses also toggle highlighting in
		// AlertAllObjectsOfHandsState through AnalysisFeedback.
		if(localPlayerObservations.handStateLeft == localPlayerObservations.handStateRight) {
			if(localPlayerObservations.handBothState != localPlayerObservations.handStateLeft) {
				switch (localPlayerObservations.handStateLeft) {
					case ETypes.HandState.open:	// hands are both open
						localPlayerObservations.handBothState = ETypes.HandState.open; // a memory of this observation
						AnalysisFeedback(ETypes.PlayerAnalyses.handsOpen);
						break;
					case ETypes.HandState.closed: 	// hands are both closed
						localPlayerObservations.handBothState = ETypes.HandState.closed; // a memory of this observation
						AnalysisFeedback(ETypes.PlayerAnalyses.handsClosed);
						break;
				}
			}
		} else {	// if left and right hands are divergent
			if(localPlayerObservations.handBothState != ETypes.HandState.divergent){
				localPlayerObservations.handBothState = ETypes.HandState.divergent;
				AnalysisFeedback(ETypes.PlayerAnalyses.handsDivergent);
			}
		}
	}


	public void RegularAnalysis(){
		// While the breath window is open, frame time accumulates; on the first call after it
		// lapses, a total above 10 seconds reports breathe10Sec, and the total is then cleared.
		// Example: breaths at t=0 and t=3 keep the window open until t=13, so about 13 seconds
		// accumulate and breathe10Sec is sent.
		if (nextBreath > Time.time) { // if breath in or out action
			totalTimeBreathCycle += Time.deltaTime;
		} else if(totalTimeBreathCycle > 0) {
			if(totalTimeBreathCycle > 10){
				AnalysisFeedback (ETypes.PlayerAnalyses.breathe10Sec);
			}
			totalTimeBreathCycle = 0;
		}
		// Exactly 3 waves report armsUpDown3x and reset the count; a count that has gone past its
		// nextArms deadline is also reset.
		if(numberWaves > 0){
			if(numberWaves == 3){
				AnalysisFeedback (ETypes.PlayerAnalyses.armsUpDown3x);
				numberWaves = 0;
			}
			if (Time.time > nextArms) { // else if arms up or down action
				numberWaves = 0;
			}
		}

		// Copied before the switch, so a mood change made later in this call shows in
		// currentAIEmotions only on the next call.
		currentAIEmotions = emotionState;
		switch (emotionState)
		{
			case ETypes.EmotionState.uninterested:
                #region uninterested

                // Starts a new window when none is running; the same check opens each timed case.
                if (checkInterestAt < 0.01f)
				{
					checkInterestAt = Time.time + timeUntilCheckInterest;
				} // to start counter

				if (Time.time > checkInterestAt)
				{ 
					// Example with interestQuantity 4: 5 action messages in the window give
					// interested, 0 give bored, and 1 to 4 leave the mood unchanged while a new
					// window starts.
					if (numMessages > interestQuantity)
					{
						ChangeState(state_interested);
						emotionState = ETypes.EmotionState.interested;
					}
					else if (numMessages == 0 && emotionState == ETypes.EmotionState.uninterested)
					{
						ChangeState(state_bored);
						emotionState = ETypes.EmotionState.bored;
					}
					numMessages = 0;
					checkInterestAt = 0;
				}
				break;
                #endregion

            case ETypes.EmotionState.interested:
                #region interested
                // Interested uses its own window and counter: too many messages give
                // overstimulated, and none at all return to uninterested.
                if (checkOverstimulation < 0.01f)
				{
					checkOverstimulation = Time.time + timeUntilCheckOverstimulation;
				} // to start counter

				if (Time.time > checkOverstimulation)
				{
					if (numMessages > overstimulationQuanity)
					{
						ChangeState(state_overstimulated);
						emotionState = ETypes.EmotionState.overstimulated;
					}
					else if (numMessages == 0)
					{
						// defaultState comes from the StateMachine base and serves as the state
						// object for uninterested.
						ChangeState(defaultState);
						emotionState = ETypes.EmotionState.uninterested;
					}
					numMessages = 0;
					checkOverstimulation = 0;
				}
				break;
                #endregion

            case ETypes.EmotionState.overstimulated:
				#region overstimulated
				// Overstimulated ends only after a whole interest window with no action messages.
				if (checkInterestAt < 0.01f)
				{
					checkInterestAt = Time.time + timeUntilCheckInterest;
				} // to start counter

				if (Time.time > checkInterestAt)
				{
					if (numMessages == 0)
					{
						ChangeState(defaultState);
						emotionState = ETypes.EmotionState.uninterested;
					}
					numMessages = 0;
					checkInterestAt = 0;
				}
				break;
				#endregion

			case ETypes.EmotionState.bored:
				#region bored
				// Bored needs more than interestQuantity messages in one window to return to
				// uninterested.
				if (checkInterestAt < 0.01f)
				{
					checkInterestAt = Time.time + timeUntilCheckInterest;
				} // to start counter

				if (Time.time > checkInterestAt)
				{
					if (numMessages > interestQuantity)
					{
						ChangeState(defaultState);
						emotionState = ETypes.EmotionState.uninterested;
					}
					numMessages = 0;
					checkInterestAt = 0;
				}
				break;
				#endregion

			case ETypes.EmotionState.contemplative:
				#region contemplative

				// While contemplative, any breath time resets the hold counter; otherwise it grows
				// until it passes breathHeldMax and the mood switches to hell.
				if (totalTimeBreathCycle > 0)  // if breath in or out action
				{
					breathHeldTime = 0;
				}
				else
				{
					breathHeldTime += Time.deltaTime;
				}

				if (breathHeldTime > breathHeldMax)
				{
					ChangeState(state_hell);
					emotionState = ETypes.EmotionState.hell;
					breathHeldTime = 0;
				}
				break;
				#endregion

			case ETypes.EmotionState.hell:
				#region hell
				// Any breath time leaves hell for uninterested, and clearing checkInterestAt makes
				// the next tick start a new interest window.
				if (totalTimeBreathCycle > 0)
				{
					ChangeState(defaultState);
					checkInterestAt = 0;
					emotionState = ETypes.EmotionState.uninterested;
				}
				break;
				#endregion

			case ETypes.EmotionState.transcendent:
				#region transcendent
				// holding the xbox360 A or X button keeps transcendence even when breath is held too long

				if (totalTimeBreathCycle > 0)  // if breath in or out action
				{
					// Same hold counter as contemplative, except that hell is skipped while either
					// named button is held.
					breathHeldTime = 0;
				}
				else
				{
					breathHeldTime += Time.deltaTime;
				}

				if (breathHeldTime > breathHeldMax && !Input.GetKey(XBox360.AButton) && !Input.GetKey(XBox360.XButton))
				{
					ChangeState(state_hell);
					emotionState = ETypes.EmotionState.hell;
					breathHeldTime = 0;
				}
				break;
				#endregion



			// The drawing emotions have no timed exits; only another drawing through
			// RespondDrawing or a breathe10Sec analysis, which switches them to contemplative,
			// moves the mood on.
			case ETypes.EmotionState.baffled:
				break;
			case ETypes.EmotionState.confused:
				break;
			case ETypes.EmotionState.curious:
				break;
			case ETypes.EmotionState.delighted:
				break;
			case ETypes.EmotionState.fulfilled:
				break;
			case ETypes.EmotionState.hypnotized:
				break;
			case ETypes.EmotionState.impatient:
				break;
			case ETypes.EmotionState.intrigued:
				break;
			case ETypes.EmotionState.itchy:
				break;
			case ETypes.EmotionState.mesmerized:
				break;
			case ETypes.EmotionState.mindful:
				break;
			case ETypes.EmotionState.rapt:
				break;
			case ETypes.EmotionState.tenderness:
				break;
			default:
				print("no emotion state?");
				break;
		}
	} // end of function

	/// <summary>
	/// Records the analysis, lets hand analyses toggle highlighting, uses breathe10Sec to step the
	/// mood toward transcendence, and forwards every analysis other than none to earthSounds.
	/// </summary>
	void AnalysisFeedback(ETypes.PlayerAnalyses playerAnalyses){ // whenever it decides to act upon a player action, it calls this type of feedback on the tether
		memory_localPlayerAnalyses.Add (playerAnalyses);

		MessageDispatcher.Telegram tele = new MessageDispatcher.Telegram ();		// sends feedback via messages
		tele.playerAnalysis = playerAnalyses;
		switch (playerAnalyses) {
		case ETypes.PlayerAnalyses.handsClosed:
			AlertAllObjectsOfHandsState(playerAnalyses);
			break;
		case ETypes.PlayerAnalyses.handsOpen:
			AlertAllObjectsOfHandsState (playerAnalyses);
			break;
		case ETypes.PlayerAnalyses.handsDivergent:
			AlertAllObjectsOfHandsState(playerAnalyses);
			break;
		case ETypes.PlayerAnalyses.breathe10Sec:
			// Two qualifying breath cycles lead from most moods to transcendent: the first gives
			// contemplative, the second gives transcendent, and further ones while transcendent
			// change nothing.
			if(emotionState == ETypes.EmotionState.contemplative){
				ChangeState(state_transcendent);
				emotionState = ETypes.EmotionState.transcendent;
			} else if (emotionState != ETypes.EmotionState.transcendent){	// so it doesn't change to contemplative if already contemplative or transcendent
				ChangeState(state_contemplative);
				emotionState = ETypes.EmotionState.contemplative;
			}
			break;
		case ETypes.PlayerAnalyses.armsUp:
			break;
		case ETypes.PlayerAnalyses.armsMid:
			break;
		case ETypes.PlayerAnalyses.armsDown:
			break;
		case ETypes.PlayerAnalyses.armsDivergent:
			break;
		case ETypes.PlayerAnalyses.legsCrossed:
			break;
		case ETypes.PlayerAnalyses.legsStretched:
			break;
		case ETypes.PlayerAnalyses.legsLyingDown:
			break;
		case ETypes.PlayerAnalyses.legsDivergent:
			break;
		default:
			break;
		}

		// The telegram carries only the analysis, so earthSounds gets no player action with it.
		if(tele.playerAnalysis != ETypes.PlayerAnalyses.none){
			MessageDispatcher.DispatchMessage(earthSounds, tele);
		}
	}

	/// <summary>
	/// Closing both hands turns highlighting on for objects tagged envScatter or unstable; open or
	/// divergent hands turn it off. The cursor gets the analysis in every case.
	/// </summary>
	void AlertAllObjectsOfHandsState(ETypes.PlayerAnalyses handState){
		MessageDispatcher.Telegram tele = new MessageDispatcher.Telegram ();
		tele.playerAnalysis = handState;
		if(handState == ETypes.PlayerAnalyses.handsClosed){
			foreach(GameObject g in GameObject.FindGameObjectsWithTag ("envScatter")) {
				g.SendMessage("HighlightableOn");
			}
			foreach(GameObject g in GameObject.FindGameObjectsWithTag ("unstable")) {
				g.SendMessage("HighlightableOn");
			}
		} else if(handState == ETypes.PlayerAnalyses.handsOpen || handState == ETypes.PlayerAnalyses.handsDivergent){
			foreach(GameObject g in GameObject.FindGameObjectsWithTag ("envScatter")) {
				g.SendMessage("HighlightableOff");
			}
			foreach(GameObject g in GameObject.FindGameObjectsWithTag ("unstable")) {
				g.SendMessage("HighlightableOff");
			}
		}
		MessageDispatcher.DispatchMessage(cursor, tele);
	}

	/// <summary>
	/// Runs when a debugLog message arrives and prints both memory lists in insertion order.
	/// </summary>
	void DebugInfo(){ // to console
		Debug.Log ("The local player actions I remember:");
		foreach(ETypes.PlayerAction pa in memory_localPlayerActions.ToArray()){
			Debug.Log(pa);
		}

		Debug.Log ("The analyses of local player actions I remember making:");
		foreach(ETypes.PlayerAnalyses pal in memory_localPlayerAnalyses.ToArray()){
			Debug.Log(pal);
		}
	}

    public static float objectDestructSpeed = 0.1f;
    public static float objectFinalDestructSize = 0.01f;

	/// <summary>
	/// Zeroes the breath total first, even when transcendent, so a drawing restarts the breath
	/// count. Unless transcendent, it enters the emotion paired with drawJudgment and marks it
	/// visited; with none, no case matches and the mood stays as it is.
	/// </summary>
	void RespondDrawing(){  // from messages received from tether, process the analysis of the drawing
		totalTimeBreathCycle = 0;

		if (emotionState != ETypes.EmotionState.transcendent)
		{
			switch (drawJudgment)
			{
				case ETypes.DrawJudgment.big:
					emotionState = emotion_big.emotionState;
					emotionsVisited[emotion_big.emotionState] = true;
					ChangeState(emotion_big.stateObject);
					break;
				case ETypes.DrawJudgment.curvy:
					emotionState = emotion_curvy.emotionState;
					emotionsVisited[emotion_curvy.emotionState] = true;
					ChangeState(emotion_curvy.stateObject);
					break;
				case ETypes.DrawJudgment.fast:
					emotionState = emotion_fast.emotionState;
					emotionsVisited[emotion_fast.emotionState] = true;
					ChangeState(emotion_fast.stateObject);
					break;
				case ETypes.DrawJudgment.hesitant:
					emotionState = emotion_hesitant.emotionState;
					emotionsVisited[emotion_hesitant.emotionState] = true;
					ChangeState(emotion_hesitant.stateObject);
					break;
				case ETypes.DrawJudgment.longDrawing:
					emotionState = emotion_longDrawing.emotionState;
					emotionsVisited[emotion_longDrawing.emotionState] = true;
					ChangeState(emotion_longDrawing.stateObject);
					break;
				case ETypes.DrawJudgment.longTime:
					emotionState = emotion_longTime.emotionState;
					emotionsVisited[emotion_longTime.emotionState] = true;
					ChangeState(emotion_longTime.stateObject);
					break;
				case ETypes.DrawJudgment.repetitive:
					emotionState = emotion_repetitive.emotionState;
					emotionsVisited[emotion_repetitive.emotionState] = true;
					ChangeState(emotion_repetitive.stateObject);
					break;
				case ETypes.DrawJudgment.shortDrawing:
					emotionState = emotion_shortDrawing.emotionState;
					emotionsVisited[emotion_shortDrawing.emotionState] = true;
					ChangeState(emotion_shortDrawing.stateObject);
					break;
				case ETypes.DrawJudgment.shortTime:
					emotionState = emotion_shortTime.emotionState;
					emotionsVisited[emotion_shortTime.emotionState] = true;
					ChangeState(emotion_shortTime.stateObject);
					break;
				case ETypes.DrawJudgment.slow:
					emotionState = emotion_slow.emotionState;
					emotionsVisited[emotion_slow.emotionState] = true;
					ChangeState(emotion_slow.stateObject);
					break;
				case ETypes.DrawJudgment.small:
					emotionState = emotion_small.emotionState;
					emotionsVisited[emotion_small.emotionState] = true;
					ChangeState(emotion_small.stateObject);
					break;
				case ETypes.DrawJudgment.straight:
					emotionState = emotion_straight.emotionState;
					emotionsVisited[emotion_straight.emotionState] = true;
					ChangeState(emotion_straight.stateObject);
					break;
				case ETypes.DrawJudgment.unique:
					emotionState = emotion_unique.emotionState;
					emotionsVisited[emotion_unique.emotionState] = true;
					ChangeState(emotion_unique.stateObject);
					break;
			} // end switch
		} // end if
	}

	/// <summary>
	/// Checks the drawing's traits in a fixed priority (hesitant, size, speed, line length, time
	/// spent, curve, repetition) and takes the first trait present whose emotion is unvisited.
	/// Example: a large, fast drawing gives big, but once rapt is visited it gives fast.
	/// </summary>
	void ProcessDrawingJudgments(DrawingObserver.LastDrawing lastDrawing){
		// these if statements are just a way to prioritize certain types of analysis over others
        if(lastDrawing.hesitant && !emotionsVisited[emotion_hesitant.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.hesitant;
		}
        else if (lastDrawing.drawingSizeJudgment == ETypes.Size.large && !emotionsVisited[emotion_big.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.big;
		}
        else if (lastDrawing.drawingSizeJudgment == ETypes.Size.small && !emotionsVisited[emotion_small.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.small;
		}
		else if (lastDrawing.speedJudgment == ETypes.Speediness.fast && !emotionsVisited[emotion_fast.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.fast;
		}
        else if (lastDrawing.speedJudgment == ETypes.Speediness.slow && !emotionsVisited[emotion_slow.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.slow;
		}
		else if (lastDrawing.lineLengthJudgment == ETypes.Lengthiness.longish && !emotionsVisited[emotion_longDrawing.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.longDrawing;
		}
		else if (lastDrawing.lineLengthJudgment == ETypes.Lengthiness.shortish && !emotionsVisited[emotion_shortDrawing.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.shortDrawing;
		}
		else if (lastDrawing.timeSpentJudgment == ETypes.Lengthiness.longish && !emotionsVisited[emotion_longTime.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.longTime;
		}
		else if (lastDrawing.timeSpentJudgment == ETypes.Lengthiness.shortish && !emotionsVisited[emotion_shortTime.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.shortTime;
		}
		else if (lastDrawing.curveJudgment == ETypes.GenericJudgment.high && !emotionsVisited[emotion_curvy.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.curvy;
		}
		else if (lastDrawing.curveJudgment == ETypes.GenericJudgment.low && !emotionsVisited[emotion_straight.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.straight;
		}
		else if (lastDrawing.repetitionJudgment == ETypes.GenericJudgment.high && !emotionsVisited[emotion_repetitive.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.repetitive;
		}
		else if (lastDrawing.repetitionJudgment == ETypes.GenericJudgment.low && !emotionsVisited[emotion_unique.emotionState])
        {
			drawJudgment = ETypes.DrawJudgment.unique;
		}
        else  // all drawing emotions have been exhausted
        {
			// Reached whenever none of this drawing's traits maps to an unvisited emotion, even if
			// other emotions are still unvisited.
			Debug.Log("Looking for random leftover emotion...");

            List<ETypes.EmotionState> leftoverEmotions = new List<ETypes.EmotionState>();

            // find leftover emotions
            foreach (ETypes.EmotionState state in emotionsVisited.Keys.ToList<ETypes.EmotionState>())
            {
                if(!emotionsVisited[state])
                {
                    leftoverEmotions.Add(state);
                }
            }

            ETypes.EmotionState[] leftoverEmotionsArray = leftoverEmotions.ToArray();
            // With every emotion visited, the flags are cleared and drawJudgment is set to none,
            // and the method returns without calling RespondDrawing, so the mood and breath total
            // are left unchanged.
            if(leftoverEmotionsArray.Length == 0) // something wasn't set correctly if it gets here
            {
                // try resetting the emotions so it picks up not clearing correctly
                foreach (ETypes.EmotionState state in emotionsVisited.Keys.ToList<ETypes.EmotionState>())
                {
                    emotionsVisited[state] = false;
                }
                drawJudgment = ETypes.DrawJudgment.none;

				Debug.Log("No drawing emotions left, resetting.");
				return;
            }

            // The upper bound of the integer Random.Range is exclusive, so the index is always
            // valid for the array.
            int randomLeftoverEmotionIndex = Random.Range(0, leftoverEmotionsArray.Length);

			Debug.Log("Choosing " + leftoverEmotionsArray[randomLeftoverEmotionIndex] + " from leftovers.");

			// The list and the array hold the same items in the same order, so indexing either
			// gives the same emotion, which is mapped back to its judgment.
			if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_hesitant.emotionState)
            {
				drawJudgment = ETypes.DrawJudgment.hesitant;
			}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_fast.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.fast;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_slow.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.slow;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_big.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.big;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_small.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.small;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_longDrawing.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.longDrawing;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_shortDrawing.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.shortDrawing;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_longTime.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.longTime;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_shortTime.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.shortTime;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_curvy.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.curvy;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_straight.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.straight;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_repetitive.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.repetitive;
				}
            else if (leftoverEmotions[randomLeftoverEmotionIndex] == emotion_unique.emotionState)
            {
					drawJudgment = ETypes.DrawJudgment.unique;
				}
        }
        

        // Applies whichever judgment was chosen, marking its emotion visited unless the mood is
        // transcendent.
        RespondDrawing();
	}

	/// <summary>
	/// Pairs an EmotionState with the state object that ChangeState activates for it.
	/// </summary>
	public struct DrawingEmotion{
		public ETypes.EmotionState emotionState;
		public GameObject stateObject;
		public DrawingEmotion(ETypes.EmotionState ES, GameObject SO){
			emotionState = ES;
			stateObject = SO;
		}
	}
	/// <summary>
	/// Holds the latest state of each limb and, in the three "Both" fields, the last combined state
	/// reported, including divergent.
	/// </summary>
	struct PlayerObservations{ // arms are waving if the states of arms are different
		public ETypes.ArmState armStateLeft;
		public ETypes.ArmState armStateRight;
		public ETypes.ArmState armsBothState;
		public ETypes.LegState legStateLeft;
		public ETypes.LegState legStateRight;
		public ETypes.LegState legsBothState;
		public ETypes.HandState handStateLeft;
		public ETypes.HandState handStateRight;
		public ETypes.HandState handBothState;
	}
} // end of class
