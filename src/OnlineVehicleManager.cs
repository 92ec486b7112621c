/*
 * Purchases spend credits through CurrencyManager.Instance first and write the new PlayerPrefs
 * value after. CurrencyManager's Start must therefore have run before any purchase, and
 * ControlScript.Instance must be set before a paid upgrade, which asks it to redraw the page that
 * changed.
 */
using System.Collections.Generic;
using UnityEngine;

// The online garage: which vehicles are owned, their upgrades and colours, kept in PlayerPrefs
// under "Garage.<vehicle>.<item>".
public class OnlineVehicleManager : MonoBehaviour
{
	public static OnlineVehicleManager Instance;

	/// <summary>
	/// Keyed by the garage display names; GetPrice throws KeyNotFoundException for any other name.
	/// </summary>
	private Dictionary<string, int> prices = new Dictionary<string, int> {
		{ "RWD Car", 0 }, { "Bike", 5000 }, { "MonoBike", 3000 }, { "Limo", 4000 }, { "Mini", 6000 },
		{ "Monster Truck", 8000 }, { "Tank", 10000 }, { "3 Wheeler", 2000 }, { "Racer", 15000 },
		{ "Muscle Car", 9000 }, { "Sports Car", 12000 }
	};

	void Start () {
		Instance = this;
	}

	private string Key (string vehicleName, string item) {
		return "Garage." + vehicleName + "." + item;
	}

	// The RWD Car is owned from the first start; the others once bought.
	public bool isUnlocked (string vehicleName) {
		return vehicleName == "RWD Car" || PlayerPrefs.GetInt(Key(vehicleName, "Owned")) == 1;
	}

	public int GetPrice (string vehicleName) {
		return prices[vehicleName];
	}

	public void BuyVehicle (string vehicleName) {
		// GetPrice runs first, so an unknown name throws before any credits are spent.
		CurrencyManager.Instance.SpendCredits(GetPrice(vehicleName));
		PlayerPrefs.SetInt(Key(vehicleName, "Owned"), 1);
	}

	// BasicPaint is 0 until bought, then 1. The tuning upgrades start at 1 and are maxed at 6.
	public int GetUpgradeLevel (string vehicleName, string upgrade) {
		// A stored value wins even when it is 0; the defaults apply only to keys never written.
		if ( PlayerPrefs.HasKey(Key(vehicleName, upgrade)) ) {
			return PlayerPrefs.GetInt(Key(vehicleName, upgrade));
		}
		return upgrade == "BasicPaint" ? 0 : 1;
	}

	private int MaxLevel (string upgrade) {
		return upgrade == "BasicPaint" ? 1 : 6;
	}

	// The cost of the next step.
	public int GetUpgradeCost (string vehicleName, string upgrade) {
		if ( upgrade == "BasicPaint" ) {
			return 1000;
		}
		// For example, TopSpeed costs 500 at level 1 and 2500 at level 5; level 6 is the maximum,
		// so it is never charged. The vehicle name is ignored for BasicPaint.
		return GetUpgradeLevel(vehicleName, upgrade) * 500;
	}

	public void ApplyUpgrade (string vehicleName, string upgrade) {
		int level = GetUpgradeLevel(vehicleName, upgrade);
		// A maxed upgrade returns before any balance check or charge, so buying BasicPaint a
		// second time does nothing.
		if ( level >= MaxLevel(upgrade) ) {
			return;
		}
		string popup = upgrade == "BasicPaint" ? "AppearancePopup" : "TuningPopup";
		int cost = GetUpgradeCost(vehicleName, upgrade);
		if ( CurrencyManager.Instance.CheckBalance() < cost ) {
			// Nothing is spent or stored; the label is looked up as a direct child of the popup.
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find(popup).transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(true);
			return;
		}
		CurrencyManager.Instance.SpendCredits(cost);
		// For example, Handling at level 3 with 2000 credits: 1500 is spent, leaving 500, and
		// level 4 is stored.
		PlayerPrefs.SetInt(Key(vehicleName, upgrade), level + 1);
		if ( upgrade == "BasicPaint" ) {
			ControlScript.Instance.RefreshAppearancePage();
			ControlScript.Instance.RefreshColourButton();
		} else {
			ControlScript.Instance.RefreshTuningPage();
		}
	}

	public string GetColour (string vehicleName) {
		if ( PlayerPrefs.HasKey(Key(vehicleName, "Colour")) ) {
			return PlayerPrefs.GetString(Key(vehicleName, "Colour"));
		}
		return "White";
	}

	public void SetColour (string vehicleName, string colour) {
		PlayerPrefs.SetString(Key(vehicleName, "Colour"), colour);
	}
}
