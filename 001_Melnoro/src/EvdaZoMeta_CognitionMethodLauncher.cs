/*
 * Turns a method-name string from a script node into one of several hard-coded scene routines that
 * drive clock digits on a panel, a gadget code display and a rotating button puzzle. In passes all
 * four string arguments to LaunchMethod, and its switch calls the chosen routine with only the
 * arguments that routine reads. Each routine finds scene objects by name with GameObject.Find,
 * keeps them in the shared obj fields, and then starts animations or switches renderers on them.
 * The gadget and puzzle routines read integers from PosScript.GlobalContext, so those keys must
 * already hold values when the routine runs.
 */
using UnityEngine;
using Melnoro.LogicManager;

/// <summary>
/// EvdaZoNode class.
/// </summary>
[NodePath("Meta")]
[FriendlyName("Cognition Method Launcher")]
public class EvdaZoMeta_CognitionMethodLauncher : PosScriptLogic
{
    /// <summary>
    /// Scratch references shared by every routine: each call overwrites the ones it uses, and they
    /// keep the last objects found after the call ends. Only DateFlashing uses obj7.
    /// </summary>
    public GameObject obj1;
    public GameObject obj2;
    public GameObject obj3;
    public GameObject obj4;
    public GameObject obj5;
    public GameObject obj6;
    public GameObject obj7;
    
    /// <summary>
    /// Always true, so the node continues after In whichever routine ran and even when the name
    /// matched nothing.
    /// </summary>
    public bool Out
    {
        get { return true; }
    }


    /// <summary>
    /// Every argument arrives as a string; routines that need fewer than four ignore the rest, and
    /// some read none.
    /// </summary>
    public void In([FriendlyName("Method Name")]string methodName, [FriendlyName("Argument 1")]string arg1, [FriendlyName("Argument 2")]string arg2, [FriendlyName("Argument 3")]string arg3, [FriendlyName("Argument 4")]string arg4)
    {

        LaunchMethod(methodName, arg1, arg2, arg3, arg4);
        
       
    }

    /// <summary>
    /// Names must match exactly, case included. An unknown name logs an error and leaves the scene
    /// untouched.
    /// </summary>
    private void LaunchMethod(string methodName, string arg1, string arg2, string arg3, string arg4)
    {
        // depending on the function name passed in, call a specific method
        switch (methodName)
        {
            case "AutoblinkOff":
                AutoblinkOff(arg1);
                break;
            case "DateFlashing":
                DateFlashing();
                break;
            case "TimeFlashing":
                TimeFlashing();
                break;
            case "TimeSetDigits":
                TimeSetDigits(arg1, arg2, arg3, arg4);
                break;
            case "TimeSetPeriod":
                TimeSetPeriod(arg1);
                break;
            case "InitRobertRegression":
                InitRobertRegression();
                break;
            case "GadgetDisplayCurrent":
                GadgetDisplayCurrent();
                break;
            case "GadgetHideDefault":
                GadgetHideDefault();
                break;
            case "LePenduDisplayCurrent":
                LePenduDisplayCurrent();
                break;
            case "LePenduDisplayCurrentEp3":
                LePenduDisplayCurrentEp3();
                break;
            case "LePenduDisplayFacingDirection":
                LePenduDisplayFacingDirection();
                break;
            default:
                Debug.LogError("Can't find method with name: " + methodName);
                break;

        }
    }

    /// <summary>
    /// Turns off auto-blink on the object named by arg1, which must exist in the scene and carry
    /// CharacterProperties. The found object stays in obj1.
    /// </summary>
    void AutoblinkOff(string arg1)
    {

        obj1 = GameObject.Find(arg1);
        obj1.GetComponent<CharacterProperties>().autoblinkAllowed = false;
        Debug.LogError(obj1.name + " is now off ");
      
    }

    /// <summary>
    /// Starts the flash clip on the six date digits and a separate month clip on the month object.
    /// Blend with weight 1.0 and a fade length of 0.001 seconds brings each clip to full weight
    /// almost at once instead of easing in.
    /// </summary>
    void DateFlashing()
    {

        // setup the objects that we're going to animate
        obj1 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date1");
        obj2 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date2");
        obj3 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date3");
        obj4 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date4");
        obj5 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date5");
        obj6 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date6");
        obj7 = GameObject.Find("Geo_RobertRemembers_Panel2_Month");

        //flash the date
        obj1.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj2.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj3.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj4.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj5.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj6.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj7.GetComponent<Animation>().Blend("DateMonthFlash", 1.0f, 0.001f);
        return;
    }

    /// <summary>
    /// Each argument picks the clip for one time digit by being appended to "TimeDigit": arg1 "7"
    /// blends "TimeDigit7" on the first digit. The text is used as given, so a clip with that exact
    /// name must exist on each digit.
    /// </summary>
    void TimeSetDigits(string arg1, string arg2, string arg3, string arg4)
    {

        // setup the objects that we're going to animate
        obj1 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time1");
        obj2 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time2");
        obj3 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time3");
        obj4 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time4");

        //set the time digits
        obj1.GetComponent<Animation>().Blend("TimeDigit" + arg1, 1.0f, 0.001f);
        obj2.GetComponent<Animation>().Blend("TimeDigit" + arg2, 1.0f, 0.001f);
        obj3.GetComponent<Animation>().Blend("TimeDigit" + arg3, 1.0f, 0.001f);
        obj4.GetComponent<Animation>().Blend("TimeDigit" + arg4, 1.0f, 0.001f);
        return;
    }

    /// <summary>
    /// Blends the clip named "TimeDigitAMPM" followed by arg1 on the period object, with the same
    /// near-instant fade as the digit clips.
    /// </summary>
    void TimeSetPeriod(string arg1)
    {
        obj1 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_TimeAP");
        obj1.GetComponent<Animation>().Blend("TimeDigitAMPM" + arg1, 1.0f, 0.001f);
        Debug.LogError("AMPM TIme is " + arg1);
    }

    /// <summary>
    /// Same flash clip and fade as DateFlashing, but only on the four time digits and with no month
    /// object.
    /// </summary>
    void TimeFlashing()
    {

        //get my objects
        obj1 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time1");
        obj2 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time2");
        obj3 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time3");
        obj4 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time4");

        //flash the time
        obj1.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj2.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj3.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);
        obj4.GetComponent<Animation>().Blend("TimeDigitFlash", 1.0f, 0.001f);

    }

    /// <summary>
    /// Only writes a log line; nothing in the scene changes.
    /// </summary>
    void InitRobertRegression()
    {
        Debug.LogError("Playing this sequence now bitches 123");
    }


    /// <summary>
    /// Shows the six objects that match the current gadget code stored in GlobalContext. The first
    /// two values, 1 to 4, each pick a letter object from their own table. The tables differ: value
    /// 2 gives G on the first plane but K on the second.
    /// </summary>
    void GadgetDisplayCurrent()
    {
        
        string fg_letter = null;
        string bg_letter = null;

        switch (PosScript.GlobalContext.Get<int>("GadgetFirst"))
        {
            case 1: fg_letter = "LetterSPlane1"; break;
            case 2: fg_letter = "LetterGPlane1"; break;
            case 3: fg_letter = "LetterKPlane1"; break;
            case 4: fg_letter = "LetterLPlane1"; break;
            default: break;
        }

        // A value outside 1 to 4 in either switch leaves that letter name null.
        switch (PosScript.GlobalContext.Get<int>("GadgetSecond"))
        {
            case 1: bg_letter = "LetterSPlane2"; break;
            case 2: bg_letter = "LetterKPlane2"; break;
            case 3: bg_letter = "LetterMPlane2"; break;
            case 4: bg_letter = "LetterQPlane2"; break;
            default: break;
        }

            // The last four values go straight into the name as numbers: GadgetThird 3 gives
            // "Number3Plane3".
            string fg_number1 = "Number" + PosScript.GlobalContext.Get<int>("GadgetThird").ToString() + "Plane3";

            string fg_number2 = "Number" + PosScript.GlobalContext.Get<int>("GadgetFourth").ToString() + "Plane4";

            string fg_number3 = "Number" + PosScript.GlobalContext.Get<int>("GadgetFifth").ToString() + "Plane5";

            string bg_number = "Number" + PosScript.GlobalContext.Get<int>("GadgetSixth").ToString() + "Plane6";

        obj1 = GameObject.Find(fg_letter);
        obj2 = GameObject.Find(bg_letter);
        obj3 = GameObject.Find(fg_number1);
        obj4 = GameObject.Find(fg_number2);
        obj5 = GameObject.Find(fg_number3);
        obj6 = GameObject.Find(bg_number);

        // Only enables renderers; objects shown for an earlier code are not hidden here, so
        // GadgetHideDefault or another step must hide them.
        obj1.GetComponent<Renderer>().enabled = true;
        obj2.GetComponent<Renderer>().enabled = true;
        obj3.GetComponent<Renderer>().enabled = true;
        obj4.GetComponent<Renderer>().enabled = true;
        obj5.GetComponent<Renderer>().enabled = true;
        obj6.GetComponent<Renderer>().enabled = true;

    }

    /// <summary>
    /// Hides the objects that GadgetDisplayCurrent would show when every gadget value is 1: letter
    /// S on both letter planes and Number1 on the four number planes.
    /// </summary>
    void GadgetHideDefault()
    {
        Debug.Log("Hiding Default Values");

        string fg_letter = "LetterSPlane1";
        string bg_letter = "LetterSPlane2";
        string fg_number1 = "Number1Plane3";
        string fg_number2 = "Number1Plane4";
        string fg_number3 = "Number1Plane5";
        string bg_number = "Number1Plane6";

        obj1 = GameObject.Find(fg_letter);
        obj2 = GameObject.Find(bg_letter);
        obj3 = GameObject.Find(fg_number1);
        obj4 = GameObject.Find(fg_number2);
        obj5 = GameObject.Find(fg_number3);
        obj6 = GameObject.Find(bg_number);

        obj1.GetComponent<Renderer>().enabled = false;
        obj2.GetComponent<Renderer>().enabled = false;
        obj3.GetComponent<Renderer>().enabled = false;
        obj4.GetComponent<Renderer>().enabled = false;
        obj5.GetComponent<Renderer>().enabled = false;
        obj6.GetComponent<Renderer>().enabled = false;

    }


    /// <summary>
    /// Reads each button's stored value, shifts it with LePenduGetButtonValue and jumps the
    /// matching button object to that RotateLetter clip. For example, a stored 3 becomes
    /// "RotateLetter2" and a stored 1 becomes "RotateLetter6".
    /// </summary>
    void LePenduDisplayCurrent()
    {
        //we want to do two things here, translate the current setting to a "simple" 1-6 orientation we can playback with 
        // and also to quickly rotate to it without waiting for a whole play cycle

        int LetterOneVal = LePenduGetButtonValue("HangmanButton1");
        int LetterTwoVal = LePenduGetButtonValue("HangmanButton2");
        int LetterThreeVal = LePenduGetButtonValue("HangmanButton3");
        int LetterFourVal = LePenduGetButtonValue("HangmanButton4");
        int LetterFiveVal = LePenduGetButtonValue("HangmanButton5");
        int LetterSixVal = LePenduGetButtonValue("HangmanButton6");

        //set the identifiers for change
        string str1 = "RotateLetter" + LetterOneVal.ToString();
        string str2 = "RotateLetter" + LetterTwoVal.ToString();
        string str3 = "RotateLetter" + LetterThreeVal.ToString();
        string str4 = "RotateLetter" + LetterFourVal.ToString();
        string str5 = "RotateLetter" + LetterFiveVal.ToString();
        string str6 = "RotateLetter" + LetterSixVal.ToString();


        //get the letters to work with...
        obj1 = GameObject.Find("HangmanGame_Button1");
        obj2 = GameObject.Find("HangmanGame_Button2");
        obj3 = GameObject.Find("HangmanGame_Button3");
        obj4 = GameObject.Find("HangmanGame_Button4");
        obj5 = GameObject.Find("HangmanGame_Button5");
        obj6 = GameObject.Find("HangmanGame_Button6");

        // Speed is set before the crossfade, so that when CrossFade starts the clip it runs a
        // thousand times faster and reaches its end pose almost at once.
        obj1.GetComponent<Animation>()[str1].speed =  1000;
        obj2.GetComponent<Animation>()[str2].speed = 1000;
        obj3.GetComponent<Animation>()[str3].speed = 1000;
        obj4.GetComponent<Animation>()[str4].speed = 1000;
        obj5.GetComponent<Animation>()[str5].speed = 1000;
        obj6.GetComponent<Animation>()[str6].speed = 1000;

        obj1.GetComponent<Animation>().CrossFade(str1, 0.01f);
        obj2.GetComponent<Animation>().CrossFade(str2, 0.01f);
        obj3.GetComponent<Animation>().CrossFade(str3, 0.01f);
        obj4.GetComponent<Animation>().CrossFade(str4, 0.01f);
        obj5.GetComponent<Animation>().CrossFade(str5, 0.01f);
        obj6.GetComponent<Animation>().CrossFade(str6, 0.01f);
    }


    /// <summary>
    /// Same steps as LePenduDisplayCurrent, but only for the first five buttons; the sixth button
    /// object is not touched.
    /// </summary>
    void LePenduDisplayCurrentEp3()
    {
        //we want to do two things here, translate the current setting to a "simple" 1-6 orientation we can playback with 
        // and also to quickly rotate to it without waiting for a whole play cycle

        int LetterOneVal = LePenduGetButtonValue("HangmanButton1");
        int LetterTwoVal = LePenduGetButtonValue("HangmanButton2");
        int LetterThreeVal = LePenduGetButtonValue("HangmanButton3");
        int LetterFourVal = LePenduGetButtonValue("HangmanButton4");
        int LetterFiveVal = LePenduGetButtonValue("HangmanButton5");

        //set the identifiers for change
        string str1 = "RotateLetter" + LetterOneVal.ToString();
        string str2 = "RotateLetter" + LetterTwoVal.ToString();
        string str3 = "RotateLetter" + LetterThreeVal.ToString();
        string str4 = "RotateLetter" + LetterFourVal.ToString();
        string str5 = "RotateLetter" + LetterFiveVal.ToString();


        //get the letters to work with...
        obj1 = GameObject.Find("HangmanGame_Button1");
        obj2 = GameObject.Find("HangmanGame_Button2");
        obj3 = GameObject.Find("HangmanGame_Button3");
        obj4 = GameObject.Find("HangmanGame_Button4");
        obj5 = GameObject.Find("HangmanGame_Button5");

        obj1.GetComponent<Animation>()[str1].speed = 1000;
        obj2.GetComponent<Animation>()[str2].speed = 1000;
        obj3.GetComponent<Animation>()[str3].speed = 1000;
        obj4.GetComponent<Animation>()[str4].speed = 1000;
        obj5.GetComponent<Animation>()[str5].speed = 1000;

        obj1.GetComponent<Animation>().CrossFade(str1, 0.01f);
        obj2.GetComponent<Animation>().CrossFade(str2, 0.01f);
        obj3.GetComponent<Animation>().CrossFade(str3, 0.01f);
        obj4.GetComponent<Animation>().CrossFade(str4, 0.01f);
        obj5.GetComponent<Animation>().CrossFade(str5, 0.01f);
    }


    /// <summary>
    /// Shifts a stored value down by one and wraps anything below 1 to 6, so stored 1 to 6 map to
    /// 6, 1, 2, 3, 4, 5. A stored 0 or a negative value also gives 6. RotationValue is only a copy
    /// of the result.
    /// </summary>
    private int LePenduGetButtonValue(string inButton) //this is probably not the most efficient way, but it's pretty easy-to-read
    {
        int GlobalValue;
        int RotationValue;

        GlobalValue = PosScript.GlobalContext.Get<int>(inButton);

        //adjsut button value to be play nicely with the closeup
        GlobalValue -= 1;
        if (GlobalValue < 1)
        {
            GlobalValue = 6;
        }

        RotationValue = GlobalValue;

        return RotationValue;

    }

    /// <summary>
    /// Reads the facing value, shifts it with LePenduGetButtonFacingValue and jumps the
    /// "HangmanCloseup" object to the matching RotateCounter clip, sped up the same way as the
    /// button clips.
    /// </summary>
    private void LePenduDisplayFacingDirection()
    {
        int FacingButtonNew = LePenduGetButtonFacingValue("HangmanGame_ButtonFacing");

        string str1 = "RotateCounter" + FacingButtonNew.ToString();

        GameObject closeup = GameObject.Find("HangmanCloseup");

        closeup.GetComponent<Animation>()[str1].speed = 1000;
        closeup.GetComponent<Animation>().CrossFade(str1, 0.01f);
    }

    /// <summary>
    /// Shifts the stored value up by one, the opposite direction from LePenduGetButtonValue, and
    /// wraps anything above 6 to 1: 1 becomes 2, 6 becomes 1, 0 becomes 1.
    /// </summary>
    private int LePenduGetButtonFacingValue(string inButton)
    {
        int GlobalValue;
        int RotationValue;

        GlobalValue = PosScript.GlobalContext.Get<int>(inButton);

        //we want this to flip around to keep with the numbering system
        GlobalValue += 1;

        if (GlobalValue > 6)
        {
            GlobalValue = 1;
        }

        RotationValue = GlobalValue;

        return RotationValue;

    }





}
