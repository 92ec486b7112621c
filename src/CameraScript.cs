/*
 * Turns the camera toward target once, on its first frame, when a target is set.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	public Transform target;

	public void Start () {
		if ( target ) {
			transform.LookAt(target);
		}
	}
}
