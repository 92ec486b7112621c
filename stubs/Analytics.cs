// Stand-in for the Google Analytics plug-in: no analytics server here, event hits are printed.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public string trackingID;
	public string appName;
	public string appVersion;
	public string newLevelAnalyticsEventPrefix;
	public static Analytics Instance;
	public static Hits gua = new Hits();

	void Start () {
		Instance = this;
	}

	public class Hits
	{
		public void sendEventHit (string category, string action, string label, int value) {
			Debug.Log("Analytics: " + category + " | " + action + " | " + label + " | " + value);
		}
	}
}
