using UnityEngine;

public class RandomMatchmaker : MonoBehaviour
{
	public static RandomMatchmaker Instance;
	// The online version; the updates popup shows once for each.
	public string versionNumber = "1.1";

	void Start () {
		Instance = this;
	}
}
