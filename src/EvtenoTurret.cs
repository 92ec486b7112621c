using UnityEngine;

public class EvtenoTurret : MonoBehaviour
{
	public GameObject shell;

	// A shell leaves the turret, facing the turret's way.
	public void Fire () {
		Instantiate(shell, transform.position, transform.rotation);
	}
}
