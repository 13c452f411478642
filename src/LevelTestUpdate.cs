/*
 * Loads level update bytes from a bundled Resources text asset and returns them after a one-second
 * wait, with the same call shape as the server loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelTestUpdate
{
	public const string testFilePath = "LevelTestUpdate/level_data";

	
	public static void LoadFile(Action<byte[]> success, Action fail)
	{
		CoroutineHelper.ExecuteCoroutine(DoLoadFile(success));
	}

	protected static IEnumerator DoLoadFile(Action<byte[]> callback)
	{
		TextAsset asset = Resources.Load(testFilePath) as TextAsset;
		yield return new WaitForSeconds(1.0f);
		if (callback != null)
		{
			callback(asset.bytes);
		}
	}

}
