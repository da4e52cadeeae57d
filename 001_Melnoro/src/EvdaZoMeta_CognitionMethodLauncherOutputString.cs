/*
 * Runs one of two named random-pick routines and returns the result as the node's Output string.
 * In passes the method name and four arguments to LaunchMethod, which returns the routine's
 * string. If the name matches nothing, it logs an error and returns an empty string.
 */
using System;
using UnityEngine;
using Melnoro.LogicManager;

/// <summary>
/// EvdaZoNode class.
/// </summary>
[NodePath("Meta")]
[FriendlyName("Cognition Method Launcher Output String")]
public class EvdaZoMeta_CognitionMethodLauncherOutputString : PosScriptLogic
{
    public GameObject obj1;
    public GameObject obj2;
    public GameObject obj3;
    public GameObject obj4;
    public GameObject obj5;
    public GameObject obj6;
    public GameObject obj7;

    public bool Out
    {
        get { return true; }
    }


    public void In([FriendlyName("Method Name")] string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4, [FriendlyName("Output")] out string Output)
    {
        Output = LaunchMethod(methodName, arg1, arg2, arg3, arg4);


    }

    private string LaunchMethod(string methodName, string arg1, string arg2, string arg3, string arg4)
    {
        // depending on the function name passed in, call a specific method
        switch (methodName)
        {
            case "HatKillerMoveRandom":
                return HatKillerMoveRandom(arg1);

            case "TargetRandom":
                return TargetRandom(arg1, arg2, arg3);

            default:
                Debug.LogError("Can't find method with name: " + methodName);
                return string.Empty;

        }
    }

    /// <summary>
    /// Picks a marker number from 1 to 4 (the integer Random.Range leaves out its upper bound) that
    /// differs from arg1. It then moves and turns "HatKiller" onto that marker and returns the
    /// number. Passing the previous result back in as arg1 makes each call choose a different
    /// marker.
    /// </summary>
    private string HatKillerMoveRandom(string arg1)
    {
        string RandomMarker = UnityEngine.Random.Range(1, 5).ToString();

        while (RandomMarker.Equals(arg1))
        {
            RandomMarker = UnityEngine.Random.Range(1, 5).ToString();
        }

        obj1 = GameObject.Find("HatKiller");
        obj2 = GameObject.Find("EventMarker_HatKillerPulpit" + RandomMarker);

        obj1.transform.position = obj2.transform.position;
        obj1.transform.rotation = obj2.transform.rotation;

        Debug.LogError("Setting " + obj1.name + " to match " + obj2.name + " at marker " + RandomMarker);

        return RandomMarker;
    }

    /// <summary>
    /// Returns, as text, a random integer from 1 to arg1 minus 1 that equals neither arg2 nor arg3;
    /// with arg1 "5" the candidates are 1 to 4. arg1 must parse as an integer, and the loop ends
    /// only once such a value comes up, so the range must hold a number other than arg2 and arg3.
    /// </summary>
    private string TargetRandom(string arg1, string arg2, string arg3)
    {
        string rand_target = null;
        int int_target;
        int param1 = int.Parse(arg1);

        int_target = UnityEngine.Random.Range(1, param1);
        rand_target = int_target.ToString();

        while (rand_target.Equals(arg2) || rand_target.Equals(arg3))
        {
            int_target = UnityEngine.Random.Range(1, param1);
            rand_target = int_target.ToString();
        }

        Debug.LogError("Target Number is " + rand_target);
        return rand_target;
        
    }



}
