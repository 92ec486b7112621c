using UnityEngine;

// The player's credits, kept in PlayerPrefs. They are earned online, by code that is not here.
public class CurrencyManager : MonoBehaviour
{
	public static CurrencyManager Instance;

	void Start () {
		Instance = this;
	}

	public int CheckBalance () {
		return PlayerPrefs.GetInt("Credits");
	}

	public void SpendCredits (int amount) {
		PlayerPrefs.SetInt("Credits", CheckBalance() - amount);
	}
}
