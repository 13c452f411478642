/*
 * iOS analytics hooks with the same signatures as the Android version; every method returns
 * without doing anything.
 */
using UnityEngine;
using Amazon;
using Amazon.CognitoIdentity;
using System.Collections.Generic;

public class GRFlurryIOS : MonoBehaviour
{
    public static void OnStartSession( string apiKey )
    {
    }

    public static void LogEvent( string eventName, bool isTimed )
    {
    }

    public static void LogEventWithParameters( string eventName, Dictionary<string, string> parameters, bool isTimed )
    {
    }

    public static void SetGender ( string gender )
    {
    }
    
}
