/*
 * Maps Xbox 360 controller inputs to axis-name strings and joystick KeyCodes for the running
 * platform. Start picks one Init method by Application.platform, and that method fills the shared
 * static fields and sets initialized, so other scripts can read the statics directly. Fields an
 * Init method leaves unassigned keep their defaults: null for axis names and KeyCode.None for
 * buttons.
 */
using UnityEngine;

public class XBox360 : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one mapping, and each instance's Start rewrites the same
    /// values.
    /// </summary>
    public static string RightStickXAxis, RightStickYAxis, D_PadXAxis, D_PadYAxis;
    public static KeyCode D_PadUp, D_PadDown, D_PadLeft, D_PadRight;
    public static string LeftTrigger, RightTrigger;
    /// <summary>
    /// LeftTriggerButton and RightTriggerButton are set only by InitAndroid, and XBoxButton only by
    /// InitMac.
    /// </summary>
    public static KeyCode LeftTriggerButton, RightTriggerButton, AButton, BButton, XButton, YButton, LeftBumper, RightBumper, BackButton, StartButton, LeftStickClick, RightStickClick, XBoxButton;
    /// <summary>
    /// Stays false on platforms with no branch in Start, such as WebGL or iOS.
    /// </summary>
    public static bool initialized;
    /// <summary>
    /// The platform checks exclude one another, so at most one Init method runs, and Android builds
    /// take the InitQuest mapping.
    /// </summary>
    void Start()
    {
        if((Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsEditor)){
            InitWindows();
        }
        if((Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.OSXPlayer)){
            InitMac();
        }
        if(Application.platform == RuntimePlatform.Android){
            InitQuest();
        }
        if((Application.platform == RuntimePlatform.LinuxPlayer) || (Application.platform == RuntimePlatform.LinuxEditor)){
            InitLinux();
        }
    }

    /// <summary>
    /// Right stick on axes 4 and 5, D-pad on 6 and 7, triggers as separate axes 9 and 10, and A, B,
    /// X, Y on buttons 0 to 3.
    /// </summary>
    void InitWindows(){
        RightStickXAxis = "Joy Axis 4";
        RightStickYAxis = "Joy Axis 5";
        D_PadXAxis = "Joy Axis 6";
        D_PadYAxis = "Joy Axis 7";
        LeftTrigger = "Joy Axis 9";
        RightTrigger = "Joy Axis 10";
        AButton = KeyCode.JoystickButton0;
        BButton = KeyCode.JoystickButton1;
        XButton = KeyCode.JoystickButton2;
        YButton = KeyCode.JoystickButton3;
        LeftBumper = KeyCode.JoystickButton4;
        RightBumper = KeyCode.JoystickButton5;
        BackButton = KeyCode.JoystickButton6;
        StartButton = KeyCode.JoystickButton7;
        LeftStickClick = KeyCode.JoystickButton8;
        RightStickClick = KeyCode.JoystickButton9;
        initialized = true;
    }

    /// <summary>
    /// Same as the Windows layout, except that Start is button 12 rather than 7.
    /// </summary>
    void InitQuest(){
        RightStickXAxis = "Joy Axis 4";
        RightStickYAxis = "Joy Axis 5";
        D_PadXAxis = "Joy Axis 6";
        D_PadYAxis = "Joy Axis 7";
        LeftTrigger = "Joy Axis 9";
        RightTrigger = "Joy Axis 10";
        AButton = KeyCode.JoystickButton0;
        BButton = KeyCode.JoystickButton1;
        XButton = KeyCode.JoystickButton2;
        YButton = KeyCode.JoystickButton3;
        LeftBumper = KeyCode.JoystickButton4;
        RightBumper = KeyCode.JoystickButton5;
        BackButton = KeyCode.JoystickButton6;
        StartButton = KeyCode.JoystickButton12;
        LeftStickClick = KeyCode.JoystickButton8;
        RightStickClick = KeyCode.JoystickButton9;
        
        initialized = true;
    }

    /// <summary>
    /// The D-pad is read as buttons 5 to 8, so its axis names are set to null. Face buttons start
    /// at 16, and this is the only layout with a guide button.
    /// </summary>
    void InitMac(){
        RightStickXAxis = "Joy Axis 3";
        RightStickYAxis = "Joy Axis 4";
        D_PadUp = KeyCode.JoystickButton5;
        D_PadDown = KeyCode.JoystickButton6;
        D_PadLeft = KeyCode.JoystickButton7;
        D_PadRight = KeyCode.JoystickButton8;
        D_PadXAxis = null;
        D_PadYAxis = null;
        LeftTrigger = "Joy Axis 5";
        RightTrigger = "Joy Axis 6";
        AButton = KeyCode.JoystickButton16;
        BButton = KeyCode.JoystickButton17;
        XButton = KeyCode.JoystickButton18;
        YButton = KeyCode.JoystickButton19;
        LeftBumper = KeyCode.JoystickButton13;
        RightBumper = KeyCode.JoystickButton14;
        BackButton = KeyCode.JoystickButton10;
        StartButton = KeyCode.JoystickButton9;
        LeftStickClick = KeyCode.JoystickButton11;
        RightStickClick = KeyCode.JoystickButton12;
        XBoxButton = KeyCode.JoystickButton15;
        initialized = true;
    }

    /// <summary>
    /// The triggers are read as buttons 6 and 7 rather than axes, so LeftTrigger and RightTrigger
    /// keep whatever value they already held.
    /// </summary>
    void InitAndroid(){
        RightStickXAxis = "Joy Axis 3";
        RightStickYAxis = "Joy Axis 4";
        D_PadXAxis = "Joy Axis 5";
        D_PadYAxis = "Joy Axis 6";
        LeftTriggerButton = KeyCode.JoystickButton6;
        RightTriggerButton = KeyCode.JoystickButton7;
        AButton = KeyCode.JoystickButton0;
        BButton = KeyCode.JoystickButton1;
        XButton = KeyCode.JoystickButton2;
        YButton = KeyCode.JoystickButton3;
        LeftBumper = KeyCode.JoystickButton4;
        RightBumper = KeyCode.JoystickButton5;
        BackButton = KeyCode.JoystickButton11;
        StartButton = KeyCode.JoystickButton10;
        LeftStickClick = KeyCode.JoystickButton8;
        RightStickClick = KeyCode.JoystickButton9;
        initialized = true;
    }

    /// <summary>
    /// Left trigger is axis 3 and right trigger is axis 6, the D-pad moves to axes 7 and 8, and the
    /// stick clicks move to buttons 9 and 10.
    /// </summary>
    void InitLinux(){
        RightStickXAxis = "Joy Axis 4";
        RightStickYAxis = "Joy Axis 5";
        D_PadXAxis = "Joy Axis 7";
        D_PadYAxis = "Joy Axis 8";
        LeftTrigger = "Joy Axis 3";
        RightTrigger = "Joy Axis 6";
        AButton = KeyCode.JoystickButton0;
        BButton = KeyCode.JoystickButton1;
        XButton = KeyCode.JoystickButton2;
        YButton = KeyCode.JoystickButton3;
        LeftBumper = KeyCode.JoystickButton4;
        RightBumper = KeyCode.JoystickButton5;
        BackButton = KeyCode.JoystickButton6;
        StartButton = KeyCode.JoystickButton7;
        LeftStickClick = KeyCode.JoystickButton9;
        RightStickClick = KeyCode.JoystickButton10;
        initialized = true;
    }
}
