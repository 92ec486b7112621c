/*
 * Holds only a target transform and has no behaviour of its own.
 */
using UnityEngine;

public class RocketJump : MonoBehaviour
{
	public Transform target;
}
