/*
 * Loads the scene through Scene.Load, then passes each input line to Run until the input ends or a
 * line reads quit. Run splits a line into a command word, a name and numbers, then advances
 * frames, sets an axis, sends a pointer event, or prints the screen. Pointer uses Find to turn the
 * name into a GameObject, then calls the enabled down and up handlers on it. PrintScreen builds a
 * text picture of the game from live UI texts, bars, radar icons, GUI labels, the camera and
 * nearby renderers.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene, then plays it from typed commands, one a line, until the input ends
/// or `quit`: wait S, axis NAME V, tap NAME, press NAME [X Y], release NAME, screen.
/// </summary>
public static class Program {
	public static void Main() {
		Scene.Load();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Run(line);
	}

	public static void Run(string line) {
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		// The name is every word after the command up to the first one that parses as a number.
		// All numeric words after the command go into numbers. For example, "press Road Object 3"
		// gives the name "Road Object" and the numbers [3].
		string name = string.Join(" ", a.Skip(1).TakeWhile(w => !float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)));
		float[] numbers = a.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).Where(v => !float.IsNaN(v)).ToArray();
		switch (a[0]) {
			case "wait":
				// Runs whole frames, rounded to the nearest count. For example, if Time.deltaTime
				// is 0.02, "wait 1.5" runs 75 frames.
				for (int i = (int)Math.Round(numbers[0] / Time.deltaTime); i > 0; i--) Engine.Frame();
				break;
			case "axis":
				Input.axes[name] = numbers[0];
				break;
			case "tap":
				Pointer(name, 0, 0, true, true);
				break;
			case "press":
				// The offset is used only when two numbers are given. A single number presses at
				// the object's centre.
				Pointer(name, numbers.Length > 1 ? numbers[0] : 0, numbers.Length > 1 ? numbers[1] : 0, true, false);
				break;
			case "release":
				Pointer(name, 0, 0, false, true);
				break;
			case "screen":
				PrintScreen();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	// The active UI object named name, or the button around the Text that reads name.
	static GameObject Find(string name) {
		// An object found by name counts only if it is active in the hierarchy and has a Button or
		// a pointer-down handler.
		GameObject go = Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && (o.GetComponent<Button>() != null || o.GetComponent<IPointerDownHandler>() != null));
		Text text = Engine.Live<Text>().FirstOrDefault(t => t.text == name);
		// Walks up from the first Text whose text equals the name to the nearest ancestor with a
		// Button. This happens only when no object matched by name.
		for (Transform t = text?.transform; go == null && t != null; t = t.parent)
			if (t.GetComponent<Button>() != null) go = t.gameObject;
		return go;
	}

	static void Pointer(string name, float x, float y, bool down, bool up) {
		GameObject go = Find(name);
		if (go == null) {
			Console.WriteLine("no " + name + " on screen");
			return;
		}
		// The position is the object's transform position plus (x, y). SimpleJoystick measures the
		// touch from that same position, so "press Joystick 40 0" with its movementRange of 40
		// sets Horizontal to 1.
		PointerEventData data = new PointerEventData(EventSystem.current) { position = (Vector2)go.transform.position + new Vector2(x, y) };
		// As Unity's event system does, a handler's exception is logged and the game goes on.
		try {
			if (down)
				foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) h.OnPointerDown(data);
			if (up)
				foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) h.OnPointerUp(data);
			Button button = go.GetComponent<Button>();
			// onClick fires only for a tap, where down and up come in one call. A press followed
			// by a release never clicks.
			if (down && up && button != null && button.enabled) button.onClick.Invoke();
		} catch (Exception e) {
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Components that are not Behaviours are always kept. Behaviours are kept only while enabled.
	/// </summary>
	static T[] Handlers<T>(GameObject go) => go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToArray();

	static void PrintScreen() {
		Console.WriteLine("--- screen at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
		foreach (Text t in Engine.Live<Text>().Where(t => t.text != ""))
			Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
		// An object is listed only if Find, given its name, returns that object itself. Repeated
		// names are printed once.
		Console.WriteLine("  buttons: " + string.Join(", ", Engine.objects.Where(o => o.activeInHierarchy && Find(o.name) == o).Select(o => o.name).Distinct()));
		// Bars are Images with a positive width, printed under their parent's name. The health bar
		// built by Scene prints as "HealthBar: 150".
		foreach (Image bar in Engine.Live<Image>().Where(i => ((RectTransform)i.transform).sizeDelta.x > 0))
			Console.WriteLine("  " + bar.transform.parent.name + ": " + ((RectTransform)bar.transform).sizeDelta.x.ToString("0.#", CultureInfo.InvariantCulture));
		GameObject radar = GameObject.Find("MiniMap");
		for (int i = 0; radar != null && i < radar.transform.childCount; i++) {
			RectTransform m = (RectTransform)radar.transform.GetChild(i);
			Console.WriteLine("  radar: " + m.name + " " + m.anchoredPosition);
		}
		GameObject marker = GameObject.Find("Marker");
		if (marker != null) Console.WriteLine("  marker over " + marker.transform.parent?.name + " " + marker.transform.position);
		if (GameObject.Find("BlackScreen").GetComponent<Image>().enabled) Console.WriteLine("  black screen");
		foreach (string label in GUI.labels) Console.WriteLine("  GUI: " + label);
		Transform cam = Camera.main.transform;
		Console.WriteLine("  camera " + cam.position + " facing " + cam.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture));
		// Lists only renderers within 80 units of the camera. A child renderer is shown as
		// root/name.
		foreach (Renderer r in Engine.Live<Renderer>().Where(r => Vector3.Distance(r.transform.position, cam.position) < 80)) {
			Transform t = r.transform;
			Console.WriteLine("  " + (t.root == t ? t.name : t.root.name + "/" + t.name) + " " + t.position + " facing " + t.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture));
		}
	}
}
