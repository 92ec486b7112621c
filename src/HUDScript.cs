using UnityEngine;

public class HUDScript : MonoBehaviour
{
	public Transform target;

	// The boost meter (the HUD's renderer) shows the material of the target's boost type.
	public void Start () {
		if ( target ) {
			renderer.material = ControlScript.boostMaterials[target.GetComponent<VehicleParent>().boostType];
		}
	}
}
