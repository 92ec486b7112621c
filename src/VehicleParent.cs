using UnityEngine;

public class VehicleParent : MonoBehaviour
{
	public bool autoShift;
	public int boostType;
	public float boostBurnRate;
	public float boostPower;
	public bool crashing;
	// The tank starts full and the vehicle undamaged: ControlScript ends the game at fuel 0 or
	// damage 1.
	public float fuel = 100;
	public float damage;
	public float score;
	public float survivalTime;
	public float tempScore;

	// The controls held down by the mobile buttons.
	public bool gasPedal;
	public bool brakePedal;
	public bool left;
	public bool right;
	public bool boost;

	public void GasPedalOff () {
		gasPedal = false;
	}

	public void BrakePedalOff () {
		brakePedal = false;
	}

	public void LeftOff () {
		left = false;
	}

	public void RightOff () {
		right = false;
	}

	public void BoostOff () {
		boost = false;
	}
}
