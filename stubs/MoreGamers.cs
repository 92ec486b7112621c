// Stand-in for the MoreGamers cross-promotion SDK. No ad server here: a banner is only asked
// for and printed; none arrives by itself. OnBannerReceived is raised by whoever plays the ad
// server (a test).
using System;
using UnityEngine;

public class MoreGamers : MonoBehaviour
{
	public string m_moreGamersGameID;
	public static EventHandler<MG.Events.EventBannerArgs> OnBannerReceived;

	public void banner (MG.Enums.BannerSize size) {
		Debug.Log("MoreGamers: " + size + " banner asked for game ID " + m_moreGamersGameID);
	}
}

namespace MG.Events
{
	public class EventBannerArgs : EventArgs
	{
		public string ClickURL { get; set; }
	}
}

namespace MG.Utils
{
	public class Singleton<T> where T : UnityEngine.Object
	{
		// The scene's one.
		public static T Instance { get { return UnityEngine.Object.FindObjectOfType<T>(); } }
	}
}

namespace MG.Enums
{
	public enum BannerSize
	{
		Leaderboard
	}
}
