/*
 * Runs text command lines against the object tree that Engine holds. Run splits a line, dispatches
 * it to Tap, Set, Wait or Show, and turns missing words and bad numbers into message strings
 * instead of exceptions. Each command finds its target with Find, which walks from Engine.Roots()
 * down through the transforms one path part at a time. Frame advances the engine by one frame and
 * then sleeps out the rest of a 1/60 s slot. Wait repeats Frame until the engine's Time.time
 * passes a deadline, so waits are measured in engine time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's commands: tap, set, wait and show, on objects found by their path.
/// </summary>
public static class Commands
{
	const float FRAME_SEC = 1f / 60f;

	public static void Frame()
	{
		float start = Time.time;
		Engine.Frame();
		// rest is the part of the 1/60 s slot that Engine.Frame did not use. When the frame took
		// the whole slot or longer, rest is zero or negative and no sleep happens.
		float rest = FRAME_SEC - (Time.time - start);
		if (rest > 0) {
			// The cast truncates, so a rest of 0.0105 s sleeps 10 ms.
			Thread.Sleep((int)(rest * 1000));
		}
	}

	public static void Wait(float seconds)
	{
		float until = Time.time + seconds;
		// Because this is a do-while, even a wait of zero or negative seconds runs one frame.
		do {
			Frame();
		} while (Time.time < until);
	}

	public static string Run(string line)
	{
		// The count of 4 keeps the rest of the line in the fourth word, so "tap A/B Say hello
		// world" passes "hello world" as the argument.
		string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return string.Empty;
		}
		try {
			switch (words[0]) {
			case "tap":
				return Tap(words[1], words[2], words.Length > 3 ? words[3] : null);
			case "set":
				// The value is everything after the second space, spaces included, so "set
				// Canvas/Name a b" sets "a b".
				return Set(words[1], line.Trim().Split(' ', 3)[2]);
			case "wait":
				// The invariant culture makes "0.5" mean half a second whatever the machine's
				// locale.
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				return string.Empty;
			case "show":
				return Show(words.Length > 1 ? words[1] : string.Empty);
			}
			return "unknown command: " + words[0] + "\n";
		} catch (IndexOutOfRangeException) {
			// Reached when a command lacks a word it indexes, such as "tap" with no method.
			return "usage: tap PATH METHOD [ARG] | set PATH VALUE | wait SECONDS | show [PATH]\n";
		} catch (FormatException e) {
			// Bad numbers from wait, from a slider set or from Tap's argument conversion end up
			// here.
			return e.Message + "\n";
		}
	}

	/// <summary>PATH is object names from a root joined by '/'; a number picks the child at that index.</summary>
	public static GameObject Find(string path)
	{
		GameObject found = null;
		// Empty parts are dropped, so "/A//B/" is the same as "A/B", and an empty path never
		// enters the loop and gives null.
		foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries)) {
			List<GameObject> children = new List<GameObject>();
			if (found == null) {
				children = Engine.Roots();
			} else {
				foreach (Transform child in found.transform) {
					children.Add(child.gameObject);
				}
			}
			// A part made only of digits is always read as an index, never as a name. For a name,
			// the last active child with that name wins, and otherwise the first child with that
			// name, active or not. Two children named "Text" where only the second is active give
			// the second.
			found = int.TryParse(part, out int index)
				? (index < children.Count ? children[index] : null)
				: children.FindLast(go => go.name == part && go.activeInHierarchy) ?? children.Find(go => go.name == part);
			if (found == null) {
				return null;
			}
		}
		return found;
	}

	// Calls the public method on a component of the object, as a button does.
	public static string Tap(string path, string method, string arg)
	{
		GameObject go = Find(path);
		// An inactive object is refused, as a hidden button cannot be pressed.
		if (go == null || !go.activeInHierarchy) {
			return "no active object at " + path + "\n";
		}
		// The first component with a public instance method of that name handles the call, and
		// later components are not tried.
		foreach (MonoBehaviour component in go.GetComponents<MonoBehaviour>()) {
			MethodInfo m = component.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
			if (m == null) {
				continue;
			}
			ParameterInfo[] parameters = m.GetParameters();
			// Only the first parameter is filled, converted from the argument string, so "3"
			// becomes an int 3 for an int parameter.
			object[] args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
			try {
				m.Invoke(component, args);
			} catch (TargetInvocationException e) {
				Engine.Report(e.InnerException);
			}
			return string.Empty;
		}
		return "no method " + method + " at " + path + "\n";
	}

	// Sets what the object shows, as typing does.
	public static string Set(string path, string value)
	{
		GameObject go = Find(path);
		if (go == null) {
			return "no object at " + path + "\n";
		}
		// Checked in this order, so an object with both an InputField and a Text gets its
		// InputField set.
		if (go.GetComponent<InputField>() != null) {
			go.GetComponent<InputField>().text = value;
		} else if (go.GetComponent<Slider>() != null) {
			go.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
		} else if (go.GetComponent<Text>() != null) {
			go.GetComponent<Text>().text = value;
		} else {
			return "nothing to set at " + path + "\n";
		}
		return string.Empty;
	}

	/// <summary>The screen: each active object under the path with what it shows.</summary>
	public static string Show(string path)
	{
		StringBuilder screen = new StringBuilder();
		// An empty path shows every root, and a path that finds nothing gives an empty screen.
		if (path == string.Empty) {
			foreach (GameObject root in Engine.Roots()) {
				Show(root, screen);
			}
		} else if (Find(path) != null) {
			Show(Find(path), screen);
		}
		return screen.ToString();
	}

	static void Show(GameObject go, StringBuilder screen)
	{
		// Returning here also skips every child, so a hidden popup's whole subtree is left out.
		if (!go.activeInHierarchy) {
			return;
		}
		screen.Append(Engine.PathOf(go));
		foreach (Component c in go.GetComponents<Component>()) {
			if (c is Text text) {
				// Newlines are escaped so that each object stays on one output line.
				screen.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
			} else if (c is Image image) {
				screen.Append(" sprite=" + (image.sprite == null ? "none" : image.sprite.name));
			} else if (c is Slider slider) {
				screen.Append(" slider=" + Number(slider.value));
			} else if (c is ScrollRect scroll) {
				screen.Append(" scroll=" + Number(scroll.verticalNormalizedPosition));
			} else if (c is AudioSource audio) {
				screen.Append(" audio=" + (audio.clip == null ? "none" : audio.clip.name) + (audio.oneShot == null ? string.Empty : " oneshot=" + audio.oneShot.name)
					+ (audio.isPlaying ? " playing" : " stopped") + " volume=" + Number(audio.volume));
			}
		}
		screen.Append('\n');
		foreach (Transform child in go.transform) {
			Show(child.gameObject, screen);
		}
	}

	static string Number(float value)
	{
		// Gives at most three decimals with trailing zeros dropped: 0.5 gives "0.5", 1/3 gives
		// "0.333" and 1 gives "1".
		return value.ToString("0.###", CultureInfo.InvariantCulture);
	}
}
