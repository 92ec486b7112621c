// Stand-in for the screenshot-to-gallery plug-in: no screen or gallery here, the save is printed.
using System.Collections;
using UnityEngine;

public class ScreenshotManager
{
	public static IEnumerator Save (string fileName, string albumName, bool callback) {
		yield return null;
		Debug.Log("ScreenshotManager: saved " + fileName + " to " + albumName);
	}
}
