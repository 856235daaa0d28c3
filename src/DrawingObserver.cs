/*
 * Watches two hand transforms while either drawing flag is on. It cuts each hand's motion into
 * lines that end when the hand stops or turns, and it tallies the directions the hand moves in.
 * Setting a flag starts ObserveDrawing, which feeds positions through HandCheck and EndLine each
 * frame. Once both flags are off, it closes the open lines and calls EndDrawing. EndDrawing merges
 * both hands into lastDrawing, grades the totals against the Range fields and sends the result to
 * the ProceduralGrid object, with all steps sharing lastDrawing through ref parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

public class DrawingObserver : VariableExtension
{
    // ------- Data Collectors ------------------
    public bool IsDrawingLeft
    {
        get { return isDrawingLeft; }
        // StartCoroutine runs ObserveDrawing at once, up to its first yield, before the field
        // below is written; that is why the coroutine waits for a flag to become true. That first
        // run also sets currentlyDrawing, so a second true during the same drawing starts no
        // second coroutine.
        set
        {
            if (value == true && currentlyDrawing == false)
            {
                StartCoroutine(ObserveDrawing());
            }
            isDrawingLeft = value;
        }
    }

    public bool IsDrawingRight
    {
        get { return isDrawingRight; }
        set
        {
            if (value == true && currentlyDrawing == false)
            {
                StartCoroutine(ObserveDrawing());
            }
            isDrawingRight = value;
        }
    }

    // ----------------- Comparison Info - Instantiated -----------------
    public Range averageTimeSpent;
    /// <summary>
    /// Each Range is read only through its minimum and maximum in EndDrawing: below minimum grades
    /// low, above maximum grades high, and anything else grades average.
    /// </summary>
    public Range averageTotalLineLength;
    public Range averageSpeed;
    public Range averageIndividualLineLength;
    public Range averageCurviness;
    public Range averageRepetitiveness;

    // ---------- Initialization - Private ---------------
    bool isDrawingLeft = false;
    bool isDrawingRight = false;
    bool currentlyDrawing = false;
    public Transform leftHand;
    public Transform rightHand;
    public LastDrawing lastDrawing;
    float dist;
    /// <summary>
    /// Stays null until WaitForInstantiation finds the object; EndDrawing sends to whatever it
    /// holds at that moment.
    /// </summary>
    GameObject proceduralGrid;

    // ------- Serialization Information --------------------------
    public float lineMinimum = 0.1f;
    /// <summary>
    /// Both thresholds compare squared distances between unit vectors, which equal 2 - 2cos(angle).
    /// So 0.1 treats a turn of more than about 18 degrees as a new direction, and 0.05 treats a
    /// direction within about 13 degrees of a stored one as a repeat of it.
    /// </summary>
    public float lineMaximum = 0.05f;
    /// <summary>
    /// A drawing is hesitant when its pause time exceeds its line time times this factor; with 1, 6
    /// s of pauses against 5 s of lines counts as hesitant.
    /// </summary>
    public float hesitancyRate = 1f;

    void Start()
    {
        StartCoroutine(WaitForInstantiation());
    }

    IEnumerator WaitForInstantiation()
    {
        while(GameObject.Find("ProceduralGrid") == null)
        {
            yield return new WaitForSeconds(0.5f);
        }
        proceduralGrid = GameObject.Find("ProceduralGrid");
        yield return null;
    }

    IEnumerator ObserveDrawing()
    {
        currentlyDrawing = true;
        // we haven't started yet, don't initialize!
        while (!isDrawingLeft && !isDrawingRight)
        {
            yield return new WaitForEndOfFrame() ;
        }

        // A new LastDrawing per drawing resets both hands to paused with empty lists, so totals
        // never carry over from an earlier drawing.
        lastDrawing = new LastDrawing(leftHand, rightHand);
     
        while ((isDrawingLeft == true) || (isDrawingRight == true))
        {
            // A released hand gets EndLine, which only acts if that hand is mid-line, so letting
            // go of one hand closes only its own line.
            if (isDrawingLeft == true)
            {
                lastDrawing.leftHand.currentPosition = leftHand.position;
                HandCheck(ref lastDrawing.leftHand);
            }
            else EndLine(ref lastDrawing.leftHand);
            if (isDrawingRight == true)
            {
                lastDrawing.rightHand.currentPosition = rightHand.position;
                HandCheck(ref lastDrawing.rightHand);
            }
            else EndLine(ref lastDrawing.rightHand);
            yield return new WaitForEndOfFrame();
        }
        // A hand let go ends its line in the loop above; the hand released last is still mid-line
        // here, so both are closed.
        EndLine(ref lastDrawing.leftHand);
        EndLine(ref lastDrawing.rightHand);
        yield return new WaitForEndOfFrame();
        // currentlyDrawing is cleared even when EndDrawing returns early, so the next flag set
        // always starts a new observation.
        EndDrawing();
        currentlyDrawing = false;
       
       yield return null;
    }

    /// <summary>
    /// Takes ref because HandData is a struct; a copy would lose the changes to drawState, the
    /// positions and currentLine.
    /// </summary>
    void HandCheck(ref HandData handData)
    {
        // A hand that did not move gives Vector3.zero, which closes any open line and starts a
        // pause.
        handData.currentDirection = (handData.currentPosition - handData.lastPosition).normalized;
        handData.lastPosition = handData.currentPosition;
        if (handData.currentDirection == Vector3.zero)
        {
            EndLine(ref handData);
            return;
        }
        // The first moving frame after a pause only opens a line and logs the pause length. The
        // first pause is timed from when the HandData was built.
        if (handData.drawState == ETypes.DrawState.paused)
        {
            handData.drawState = ETypes.DrawState.drawing;
            handData.currentLine = new Line(handData.currentPosition, Time.time);
            float pauseLength = Time.time - handData.lastPauseBeginTime;
            handData.pauseLengths.Add(pauseLength);// keep track of the length of the last pause to add slownessivity judgment
            return;
        }
        // lastDirection starts at zero, so the first comparison gives 1 and always records a
        // direction. A 90 degree turn gives 2, but a 10 degree drift gives about 0.03 and is
        // ignored.
        dist = Vector3.SqrMagnitude(handData.currentDirection - handData.lastDirection);
        if (dist> lineMinimum)
        {

            handData.lastDirection = handData.currentDirection;
            bool foundOldDirection = false;
            // directionVectors and directionRepetitions share indexes. The first close match gets
            // its count raised; with no match, the direction is added with a count of 1.
            for (int i = 0; i < handData.directionVectors.Count; i++)
            {
                dist = Vector3.SqrMagnitude(handData.directionVectors[i] - handData.currentDirection);
                if (dist < lineMaximum)
                {
                    handData.directionRepetitions[i]++;
                    foundOldDirection = true;
                    break;
                }
            }
            if (foundOldDirection == false)
            {
                handData.directionVectors.Add(handData.currentDirection);
                handData.directionRepetitions.Add(1);
            }

            // dist is whatever the search left: the distance to the match, to the last stored
            // direction, or the turn distance if the list was empty. Above 0.2, the line ends, and
            // the next moving frame opens a new one after a one-frame pause entry.
            if (RiftManager.isOculusRift == true && dist > lineMinimum * 2)
            {
                EndLine(ref handData);
            }
        }
        return;
    }

    /// <summary>
    /// Does nothing when the hand is already paused, so it is safe to call every frame.
    /// </summary>
    void EndLine(ref HandData myHand)
    {

        if (myHand.drawState == ETypes.DrawState.drawing)
        {
            myHand.drawState = ETypes.DrawState.paused;
            myHand.currentLine.timeFinished = Time.time;
            myHand.currentLine.endPosition = myHand.currentPosition;
            // length is a squared distance, and speed is that value per second: from (0,0,0) to
            // (0,3,4) over 2 s gives a length of 25 and a speed of 12.5.
            myHand.currentLine.length = Vector3.SqrMagnitude(myHand.currentLine.endPosition - myHand.currentLine.beginPosition);
            myHand.currentLine.duration = myHand.currentLine.timeFinished - myHand.currentLine.timeStarted;
            myHand.currentLine.speed  = myHand.currentLine.length / myHand.currentLine.duration;
            myHand.lines.Add(myHand.currentLine);
            myHand.lastPauseBeginTime = Time.time;
        }

        else
        {
            return;
        }
    }

    /// <summary>
    /// Reads myLines[0], so it needs at least one line, which EndDrawing checks first. It writes
    /// this hand's times into lastDrawing; these stand only when one hand drew.
    /// </summary>
    void EndHandAnalysis(ref HandData myHand)
    {
        myHand.myLines = myHand.lines.ToArray();
        int lastIndex = myHand.myLines.Length - 1;

        myHand.beginTime = myHand.myLines[0].timeStarted;
        lastDrawing.beginTime = myHand.beginTime;
        myHand.endTime = myHand.myLines[lastIndex].timeFinished;
        lastDrawing.endTime = myHand.endTime;
        
        myHand.myDirectionVectors = myHand.directionVectors.ToArray();
        myHand.myDirectionRepetitions = myHand.directionRepetitions.ToArray();
        myHand.totalLines = myHand.myLines.Length;
        for (int i = 0; i < myHand.totalLines; i++)
        {
            myHand.totalLength += myHand.myLines[i].length;
        }
        myHand.myPauseLengths = myHand.pauseLengths.ToArray();
        for (int i = 0; i < myHand.myPauseLengths.Length; i++)
        {
            myHand.totalPauseTime += myHand.myPauseLengths[i];
        }
        // With 4 lines totalling 2.0, aveLineLength is 0.5. aveRepetitions averages every stored
        // direction, including those seen once.
        myHand.aveLineLength = myHand.totalLength / myHand.totalLines;
        myHand.aveSpeed = GetAveSpeed(myHand.myLines);
        myHand.aveRepetitions = GetAveFromInts(myHand.myDirectionRepetitions);
        for (int i = 0; i < myHand.myLines.Length; i++)
        {
            myHand.totalTimeMakingMarks += myHand.myLines[i].duration;
        }
    }

    GenericClass<Line> genericLineClass = new GenericClass<Line>();

    void EndDrawing()
    {
        bool leftHandLinesNotEmpty, rightHandLinesNotEmpty;
        leftHandLinesNotEmpty = rightHandLinesNotEmpty = false;

        if (lastDrawing.leftHand.lines.Count > 0)
        {
            leftHandLinesNotEmpty = true;
            EndHandAnalysis(ref lastDrawing.leftHand);
        }
        
        if (lastDrawing.rightHand.lines.Count > 0)
        {
            rightHandLinesNotEmpty = true;
            EndHandAnalysis(ref lastDrawing.rightHand);
        }

        // Takes the earlier begin and the later end: left 1.0–4.0 and right 2.0–5.0 give 1.0–5.0.
        if (leftHandLinesNotEmpty && rightHandLinesNotEmpty)
        {
            if (lastDrawing.leftHand.beginTime < lastDrawing.rightHand.beginTime)
            {
                lastDrawing.beginTime = lastDrawing.leftHand.beginTime;
            }
            else
            {
                lastDrawing.beginTime =lastDrawing.rightHand.beginTime;
            }

            if (lastDrawing.leftHand.endTime > lastDrawing.rightHand.endTime)
            {
                lastDrawing.endTime = lastDrawing.leftHand.endTime;
            }
            else
            {
                lastDrawing.endTime = lastDrawing.rightHand.endTime;
            }
        }
        
        

        // With no lines, both times stay 0, so this return keeps the zero-line divisions below
        // from running. No early return sends a message.
        lastDrawing.totalTime = lastDrawing.endTime - lastDrawing.beginTime;
        if (lastDrawing.totalTime < 0.01f)
        {
            return;
        }

        lastDrawing.totalLines = lastDrawing.leftHand.totalLines + lastDrawing.rightHand.totalLines;
        lastDrawing.totalLength = lastDrawing.leftHand.totalLength + lastDrawing.rightHand.totalLength;
        lastDrawing.aveLineLength = lastDrawing.totalLength / lastDrawing.totalLines;

        lastDrawing.myLines = new Line[lastDrawing.leftHand.myLines.Length + lastDrawing.rightHand.myLines.Length];
        lastDrawing.leftHand.myLines.CopyTo(lastDrawing.myLines, 0);
        lastDrawing.rightHand.myLines.CopyTo(lastDrawing.myLines, lastDrawing.leftHand.myLines.Length);

        lastDrawing.myDirectionRepetitions = new int[lastDrawing.leftHand.myDirectionRepetitions.Length + lastDrawing.rightHand.myDirectionRepetitions.Length];
        lastDrawing.leftHand.myDirectionRepetitions.CopyTo(lastDrawing.myDirectionRepetitions, 0);
        lastDrawing.rightHand.myDirectionRepetitions.CopyTo(lastDrawing.myDirectionRepetitions, lastDrawing.leftHand.myDirectionRepetitions.Length);


        // Averages speed over all lines of both hands, read by reflection; left-hand lines come
        // first in the merged arrays.
        lastDrawing.aveSpeed = genericLineClass.GetAveFloatFromStructArray(lastDrawing.myLines, "speed");
        lastDrawing.aveRepetitions = GetAveFromInts(lastDrawing.myDirectionRepetitions);
        lastDrawing.totalPauseTime = lastDrawing.leftHand.totalPauseTime + lastDrawing.rightHand.totalPauseTime;
        lastDrawing.totalTimeMakingMarks = lastDrawing.leftHand.totalTimeMakingMarks + lastDrawing.rightHand.totalTimeMakingMarks;
        if (lastDrawing.totalTimeMakingMarks < 0.01f)
        {
            return;
        }
        // Directions are stored per hand, so a direction drawn by both hands counts twice.
        lastDrawing.distinctDirections = lastDrawing.leftHand.myDirectionVectors.Length + lastDrawing.rightHand.myDirectionVectors.Length;

        
        // Drawings shorter than a fifth of the lowest expected total length are dropped without
        // judgments.
        if (lastDrawing.totalLength < averageTotalLineLength.minimum /5)
        {
            Debug.Log("Drawing too short.");
            return;
        }
        // Curviness
        float curviness = (float)lastDrawing.distinctDirections / lastDrawing.totalLines;
        // Curviness is distinct directions per line: 12 over 4 lines gives 3.
        if (curviness<averageCurviness.minimum)
        {
            lastDrawing.curveJudgment = ETypes.GenericJudgment.low;
        }
        else if (curviness> averageCurviness.maximum)
        {
            lastDrawing.curveJudgment = ETypes.GenericJudgment.high;
        }
        else
        {
            lastDrawing.curveJudgment = ETypes.GenericJudgment.average;
        }


        // Repetitiveness
        if (lastDrawing.aveRepetitions < averageRepetitiveness.minimum)
        {
            lastDrawing.repetitionJudgment = ETypes.GenericJudgment.low;
        }
        else if (lastDrawing.aveRepetitions > averageRepetitiveness.maximum)
        {
            lastDrawing.repetitionJudgment = ETypes.GenericJudgment.high;
        }
        else
        {
            lastDrawing.repetitionJudgment = ETypes.GenericJudgment.average;
        }


        // Time taken
        if (lastDrawing.totalTime < averageTimeSpent.minimum)
        {
            lastDrawing.timeSpentJudgment = ETypes.Lengthiness.shortish;
        }
        else if (lastDrawing.totalTime > averageTimeSpent.maximum)
        {
            lastDrawing.timeSpentJudgment = ETypes.Lengthiness.longish;
        }
        else
        {
            lastDrawing.timeSpentJudgment = ETypes.Lengthiness.average;
        }

        // Long Lines

        if (lastDrawing.totalLength < averageTotalLineLength.minimum)
        {
            lastDrawing.lineLengthJudgment = ETypes.Lengthiness.shortish;
        }
        else if (lastDrawing.totalLength > averageTotalLineLength.maximum)
        {
            lastDrawing.lineLengthJudgment = ETypes.Lengthiness.longish;
        }

        else
        {
            lastDrawing.lineLengthJudgment = ETypes.Lengthiness.average;
        }

        // Hesitancy
        if (lastDrawing.totalPauseTime > lastDrawing.totalTimeMakingMarks * hesitancyRate)
        {
            lastDrawing.hesitant = true;
        }

        // Drawing Speed
        if (lastDrawing.aveSpeed < averageSpeed.minimum)
        {
            lastDrawing.speedJudgment = ETypes.Speediness.slow;
        }
        else if (lastDrawing.aveSpeed > averageSpeed.maximum)
        {
            lastDrawing.speedJudgment = ETypes.Speediness.fast;
        }
        else
        {
            lastDrawing.speedJudgment = ETypes.Speediness.average;
        }


        // Drawing Size

        if (lastDrawing.aveLineLength < averageIndividualLineLength.minimum)
        {
            lastDrawing.drawingSizeJudgment = ETypes.Size.small;
        }
        else if (lastDrawing.aveLineLength > averageIndividualLineLength.maximum)
        {
            lastDrawing.drawingSizeJudgment = ETypes.Size.large;
        }
        else
        {
            lastDrawing.drawingSizeJudgment = ETypes.Size.average;
        }


        // The Telegram gets a copy of the struct; its arrays are shared, but the next drawing
        // builds new ones. The copy is sent to proceduralGrid through the DispatchMessageDelayed
        // coroutine, along with 2f.
        MessageDispatcher.Telegram message = new MessageDispatcher.Telegram();
        message.lastDrawing = lastDrawing;

        StartCoroutine(MessageDispatcher.DispatchMessageDelayed(proceduralGrid, message, 2f));
    }



    /// <summary>
    /// Both averages divide by the array length, so an empty array gives NaN for floats.
    /// </summary>
    float GetAveSpeed(Line[] myLines)
    {
        float aveSpeed = 0;
        for (int i =0; i<myLines.Length; i++)
        {
            aveSpeed += myLines[i].speed;
        }
        return (aveSpeed / myLines.Length);
    }
    /// <summary>
    /// Averages as a float, so counts of 3 and 4 give 3.5.
    /// </summary>
    float GetAveFromInts(int[] myInts)
    {
        float aveInts = 0;
        for(int i = 0; i < myInts.Length; i++)
        {
            aveInts += myInts[i];
        }
        return aveInts / myInts.Length;
    }


    // ------------------------------ Custom Classes and Structs ---------------

    public struct Line
    {
        public Vector3 beginPosition;
        public Vector3 endPosition;
        public float length;
        public float timeStarted;
        public float timeFinished;
        public float duration;
        public float speed;
        /// <summary>
        /// The end position, length, duration and speed stay zero until EndLine fills them.
        /// </summary>
        public Line(Vector3 position, float time)
        {
            beginPosition = position;
            endPosition = new Vector3();
            length = 0f;
            timeStarted = time;
            timeFinished = 0;
            duration = 0;
            speed = 0;
        }
    }

    public class GenericClass<T>
    {
        /// <summary>
        /// The field must be a public float, since the boxed value is cast straight to float; a
        /// name with no such field gives a null FieldInfo, and GetValue then throws.
        /// </summary>
        public float GetAveFloatFromStructArray(T[] myArray, string field)
        {
            float retValue = 0;
            for(int i = 0; i< myArray.Length; i++)
            {
                var fInfo = myArray[i].GetType().GetField(field);
                object value = fInfo.GetValue(myArray[i]);
                retValue += (float)value;
            }
            return retValue / myArray.Length;
            
            

        }


    }

    

    /// <summary>
    /// The List fields grow while the hand draws; EndHandAnalysis copies them into the matching my*
    /// arrays.
    /// </summary>
    public struct HandData
    {
        public string whichHand;
        public ETypes.DrawState drawState;

        public Vector3 lastPosition;
        public Vector3 currentPosition;
        public Vector3 lastDirection;
        public Vector3 currentDirection;

        public List<Line> lines;
        public Line[] myLines;
        public Line currentLine;
        public float totalLength;

        public List<Vector3> directionVectors;
        public Vector3[] myDirectionVectors;

        public List<int> directionRepetitions;
        public int[] myDirectionRepetitions;



        public float beginTime;
        public float endTime;
        public int totalLines;
        public float aveLineLength;
        public float aveRepetitions;
        public float aveSpeed;
        public List<float> pauseLengths;
        public float[] myPauseLengths;
        public float lastPauseBeginTime;
        public float totalPauseTime;
        public float totalTimeMakingMarks;



        /// <summary>
        /// lastPosition starts at the hand's current position, and lastPauseBeginTime starts now,
        /// so the first pause runs until the first movement.
        /// </summary>
        public HandData(Transform myHand)
        {
            whichHand = myHand.gameObject.name;
            drawState = ETypes.DrawState.paused;
            lastPosition = myHand.position;
            currentPosition = myHand.position;
            lastDirection = Vector3.zero;
            currentDirection = new Vector3();
            lines = new List<Line>();
            myLines = new Line[0];
            currentLine = new Line();
            totalLength = 0;
            directionVectors = new List<Vector3>();
            myDirectionVectors = new Vector3[0];
            directionRepetitions = new List<int>();
            myDirectionRepetitions = new int[0];
            beginTime = 0;
            endTime = 0;
            totalLines = 0;
            aveLineLength = 0;
            aveRepetitions = 0;
            aveSpeed = 0;
            pauseLengths = new List<float>();
            myPauseLengths = new float[0];
            lastPauseBeginTime = Time.time;
            totalPauseTime = 0;
            totalTimeMakingMarks = 0;
        }


    }

    /// <summary>
    /// Every judgment starts as average and hesitant starts false, so a drawing dropped early in
    /// EndDrawing keeps these defaults.
    /// </summary>
    [SerializeField]
    public struct LastDrawing
    {
        public HandData leftHand;
        public HandData rightHand;
        public float totalLength;
        public float beginTime;
        public float endTime;
        public float totalTime;
        public int totalLines;
        public float aveLineLength;
        public float aveRepetitions;
        public float aveSpeed;
        public Line[] myLines;
        public int[] myDirectionRepetitions;
        public float totalPauseTime;
        public float totalTimeMakingMarks;
        public int distinctDirections;
        public ETypes.GenericJudgment curveJudgment;
        public ETypes.GenericJudgment repetitionJudgment;
        public ETypes.Lengthiness timeSpentJudgment;
        public ETypes.Lengthiness lineLengthJudgment;
        public bool hesitant;
        public ETypes.Size drawingSizeJudgment;
        public ETypes.Speediness speedJudgment;

        public LastDrawing(Transform myLeftHand, Transform myRightHand)
        {
            leftHand = new HandData(myLeftHand);
            rightHand = new HandData(myRightHand);
            totalLength = 0;
            beginTime = 0;
            endTime = 0;
            totalTime = 0;
            totalLines = 0;
            aveLineLength = 0;
            aveRepetitions = 0;
            aveSpeed = 0;
            myLines = new Line[0];
            myDirectionRepetitions = new int[0];
            totalPauseTime = 0;
            totalTimeMakingMarks = 0;
            distinctDirections = 0;
            curveJudgment = ETypes.GenericJudgment.average;
            repetitionJudgment = ETypes.GenericJudgment.average;
            timeSpentJudgment = ETypes.Lengthiness.average;
            lineLengthJudgment = ETypes.Lengthiness.average;
            hesitant = false;
            drawingSizeJudgment = ETypes.Size.average;
            speedJudgment = ETypes.Speediness.average;
        }
    }
}
