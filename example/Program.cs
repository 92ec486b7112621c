using System;
using System.Globalization;
using System.Text;
using UnityEngine;

// The start: builds the scene, runs frames of 0.02 s, and reads commands from standard input:
// a ControlScript handler name (with its one argument where it takes one) is sent as the NGUI
// button sends it; "press <key or button>" holds it for one frame. After each line the screen is
// printed: the active NGUI panels and the text of their labels.
public static class Program
{
	// Two seconds: enough for the one-second timers and the camera moves to settle.
	public const int SettleFrames = 100;

	public static void Main () {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Load(Scene.Build);
		Settle();
		Console.Write(Screen());
		string line;
		while ( !Host.quit && (line = Console.ReadLine()) != null ) {
			if ( line.Trim() == "" ) {
				continue;
			}
			Console.WriteLine("> " + line);
			try {
				Command(line);
			} catch ( Exception e ) {
				Console.WriteLine("error: " + e.Message);
			}
			Console.Write(Screen());
		}
	}

	public static void Command (string line) {
		string[] words = line.Trim().Split(' ', 2);
		if ( words[0] == "press" && words.Length > 1 ) {
			Host.Frame(words[1]);
		} else {
			UnityEngine.Object.FindObjectOfType<ControlScript>().gameObject.SendMessage(words[0], words.Length > 1 ? words[1] : null);
		}
		Settle();
	}

	static void Settle () {
		for ( int i = 0; i < SettleFrames && !Host.quit; i++ ) {
			Host.Frame();
		}
	}

	static string Screen () {
		StringBuilder screen = new StringBuilder("-- screen --\n");
		Transform root = GameObject.FindGameObjectWithTag("NGUI").transform;
		for ( int i = 0; i < root.childCount; i++ ) {
			Transform panel = root.GetChild(i);
			if ( panel.gameObject.activeSelf ) {
				screen.Append(panel.name + "\n");
				Labels(panel, "", false, screen);
			}
		}
		return screen.ToString();
	}

	// The labels below t whose own object is active, marked "(hidden)" where an object between
	// them and the panel is not.
	static void Labels (Transform t, string path, bool hidden, StringBuilder screen) {
		UILabel label = t.GetComponent<UILabel>();
		if ( label != null && t.gameObject.activeSelf && label.text != "" ) {
			screen.Append("  " + (path == "" ? "" : path + ": ") + label.text.Replace("\n", "\\n") + (hidden ? " (hidden)" : "") + "\n");
		}
		for ( int i = 0; i < t.childCount; i++ ) {
			Transform child = t.GetChild(i);
			Labels(child, path == "" ? child.name : path + "/" + child.name, hidden || !t.gameObject.activeSelf && path != "", screen);
		}
	}
}
