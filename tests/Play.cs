using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// ControlScript and the engine hold statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the example does: its scene, the host loop, and its commands.
static class Play
{
	public static StringWriter Out;
	// The statics as the process starts, for a fresh start in each test.
	static List<(FieldInfo, object)> launch;

	public static ControlScript Control { get { return UnityEngine.Object.FindObjectOfType<ControlScript>(); } }

	// A fresh start: the statics as at launch, empty prefs (then the test's own), the scene with
	// the test's inspector values, and the first frames.
	public static void Boot (Action<ControlScript> setup = null, Action prefs = null) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Out = new StringWriter();
		Console.SetOut(Out);
		if ( launch == null ) {
			launch = new List<(FieldInfo, object)>();
			foreach ( Type t in typeof(ControlScript).Assembly.GetTypes() ) {
				foreach ( FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) ) {
					if ( !t.ContainsGenericParameters && !f.IsLiteral && !f.IsInitOnly ) {
						launch.Add((f, f.GetValue(null)));
					}
				}
			}
		}
		Host.Load(() => {});
		foreach ( (FieldInfo f, object value) in launch ) {
			f.SetValue(null, value);
		}
		PlayerPrefs.DeleteAll();
		if ( prefs != null ) {
			prefs();
		}
		Scene.Setup = setup;
		Host.Load(Scene.Build);
		Frames();
	}

	public static void Frames (int count = Program.SettleFrames) {
		for ( int i = 0; i < count; i++ ) {
			Host.Frame();
		}
	}

	// A handler sent as the button sends it, then the frames that settle it.
	public static void Do (string line) {
		Program.Command(line);
	}

	// Only the handler, no frames.
	public static void Send (string handler) {
		Control.gameObject.SendMessage(handler);
	}

	public static GameObject UI (string path) {
		Transform t = GameObject.FindGameObjectWithTag("NGUI").transform;
		foreach ( string name in path.Split('/') ) {
			t = t.Find(name);
		}
		return t.gameObject;
	}

	public static string Text (string path) {
		return UI(path).GetComponent<UILabel>().text;
	}

	public static bool Shown (string path) {
		return UI(path).activeSelf;
	}

	public static int Count (string printed) {
		return Out.ToString().Split(printed).Length - 1;
	}

	public static Color Paint (GameObject vehicle, string part = "Renderer") {
		return vehicle.transform.Find(part).renderer.material.color;
	}
}
