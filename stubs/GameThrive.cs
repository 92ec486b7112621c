// Stand-in for the GameThrive push notification SDK. No push server here: Init keeps the
// handler, and whoever plays the server (a test) delivers a notification through it.
using System.Collections.Generic;
using UnityEngine;

public class GameThrive
{
	public delegate void NotificationReceived (string message, Dictionary<string, object> additionalData, bool isActive);
	public static NotificationReceived notificationHandler;

	public static void Init (string appId, string googleProjectNumber, NotificationReceived handler) {
		Debug.Log("GameThrive: started for app " + appId);
		notificationHandler = handler;
	}

	public static void SendTag (string key, string value) {
		Debug.Log("GameThrive: tag " + key + " = " + value);
	}
}
