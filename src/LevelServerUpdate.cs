/*
 * Downloads the level update file from a fixed URL on a coroutine, passing its bytes to success
 * or, after logging the error, calling fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelServerUpdate
{
    public const string serverURL = "https://s3.amazonaws.com/sz3.example/level_data.bytes";

    public static void LoadFile(Action<byte[]> success, Action fail)
    {
        CoroutineHelper.ExecuteCoroutine(DoLoadFile(success, fail));
    }

    protected static IEnumerator DoLoadFile(Action<byte[]> success, Action fail)
    {
        WWW www = new WWW(serverURL);
        yield return www;

        // A non-empty error marks failure; either callback may be null and is then skipped.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Failed to download level file: " + www.error);
            if (fail != null)
            {
                fail();
            }
        }
        else if (success != null)
        {
            success(www.bytes);
        }
    }
}
