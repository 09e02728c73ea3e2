using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's side of the host: typed commands turn into touches, tilt and frames, and `show`
/// prints what the screen holds.
/// </summary>
public class Commands
{
	readonly TextWriter output;
	Touch held;

	public Commands(TextWriter output) { this.output = output; }

	/// <summary>
	/// Invariant culture keeps "0.5" readable in any locale; a malformed word throws
	/// FormatException, which Program.Main reports as a bad command, as it does for a missing word.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	// Runs one command line; false once the run is over (quit, end of the game).
	public bool Run(string line)
	{
		// Null separators split on any whitespace and empty entries are dropped, so a blank line
		// gives no words and runs no frame.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
			case "tap":
				// Stepping first refreshes the recorded GUI calls that Find searches by text.
				Host.Frame();
				// Exactly two numbers are a position, so "tap 400 240" presses there; anything
				// else, such as "tap Best score", is joined back with single spaces and looked up
				// as a name.
				Vector2? point = words.Length == 3 && float.TryParse(words[1], CultureInfo.InvariantCulture, out float x) && float.TryParse(words[2], CultureInfo.InvariantCulture, out float y)
					? new Vector2(x, y) : Find(string.Join(" ", words.Skip(1)));
				if (point == null) { output.WriteLine("nothing called " + string.Join(" ", words.Skip(1))); break; }
				// The touch counts as begun during the next frame only, since Frame clears began
				// at its end, and it is removed right after that frame.
				Touch touch = Host.Press(point.Value);
				Host.Frame();
				Host.Release(touch);
				break;
			case "hold":
				if (held != null) Host.Release(held);
				held = Host.Press(new Vector2(Number(words[1]), Number(words[2])));
				break;
			case "release":
				if (held != null) Host.Release(held);
				held = null;
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(words[1]), 0, 0);
				break;
			case "wait":
				// Seconds become frames of Time.deltaTime: "wait 1" runs 50 frames, while "wait
				// 0.01" gives 0.5, which Math.Round rounds to even, 0, so no frame runs.
				for (int frames = (int)Math.Round(Number(words[1]) / Time.deltaTime); frames > 0 && !Host.QuitRequested; frames--)
					Host.Frame();
				break;
			case "show":
				Show();
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + words[0] + " (tap NAME | tap X Y | hold X Y | release | tilt X | wait SECONDS | show | quit)");
				break;
		}
		return !Host.QuitRequested;
	}

	// The centre of the active GUIText or GUITexture called name, or else of the GUI button or label
	// drawn last frame with that text, in screen pixels from the bottom left.
	static Vector2? Find(string name)
	{
		GameObject element = Host.Objects.FirstOrDefault(g => g.name == name && g.GetComponent<GUIElement>() != null);
		if (element != null) return element.GetComponent<GUIElement>().ScreenRect().center;
		GUI.Drawn drawn = Host.Drawn.LastOrDefault(d => d.text == name && (d.kind == "button" || d.kind == "label"));
		if (drawn == null) return null;
		// A button recorded centred at GUI y 100 on a 480-high screen gives screen y 380.
		return new Vector2(drawn.rect.center.x, Screen.height - drawn.rect.center.y);
	}

	static string Point(Vector2 p) { return string.Format(CultureInfo.InvariantCulture, "tap {0:F0} {1:F0}", p.x, p.y); }

	static string Lights(Renderer left, Renderer right)
	{
		return " back lights " + left.material.color + " " + right.material.color;
	}

	void Show()
	{
		output.WriteLine("level " + Application.loadedLevelName + " (" + Screen.width + "x" + Screen.height + ")");
		foreach (GameObject go in Host.Objects)
		{
			if (go.GetComponent<GUIText>() is GUIText text)
				output.WriteLine("  text " + go.name + " \"" + text.text + "\" size " + text.fontSize
					+ (text.material.color.Equals(Color.white) ? "" : " colour " + text.material.color) + " (" + Point(text.ScreenRect().center) + ")");
			if (go.GetComponent<GUITexture>() is GUITexture texture)
				output.WriteLine("  texture " + go.name + " [" + texture.texture?.name + "] inset " + texture.pixelInset + " (" + Point(texture.ScreenRect().center) + ")");
			if (go.GetComponent<AudioSource>() is AudioSource sound && sound.isPlaying)
				output.WriteLine("  sound " + go.name + string.Format(CultureInfo.InvariantCulture, " pitch {0:F2}", sound.pitch));
			if (go.particleEmitter != null && go.particleEmitter.emit)
				output.WriteLine("  smoke " + go.transform.parent.name + "/" + go.name);
		}
		foreach (GUI.Drawn d in Host.Drawn)
			output.WriteLine("  gui " + d.kind + " \"" + d.text.Replace("\n", " / ") + "\" " + d.rect + (d.fontSize > 0 ? " size " + d.fontSize : "")
				+ " (" + Point(new Vector2(d.rect.center.x, Screen.height - d.rect.center.y)) + ")");
		if (Application.loadedLevelName != "SceneGame") return;
		GameObject car = GameObject.Find(CarManagerScript.ChosenCar);
		var script = car.GetComponent<CarScript>();
		output.WriteLine("  car " + car.name + " at " + car.transform.position + " velocity " + car.rigidbody.velocity
			+ " speed " + script.CurrentSpeed + " gear " + script.CurrentGear + Lights(script.BackLightLeft, script.BackLightRight) + (script.Crash ? " crashed" : ""));
		foreach (GameObject go in Host.Objects)
			if (go != car && go.rigidbody != null)
				output.WriteLine("  " + go.name + " at " + go.transform.position + " velocity " + go.rigidbody.velocity
					+ (go.GetComponent<CarPrefabScript>() is CarPrefabScript traffic ? Lights(traffic.BackLightLeft, traffic.BackLightRight) : ""));
	}
}
