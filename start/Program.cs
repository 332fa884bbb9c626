// The program's start: the host's part of the Unity player. It builds the first scene, steps frames and reads typed
// commands on standard input in place of the keyboard, the mouse and the animation clips (see README.md).
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Welmerio.System;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		int data = Array.IndexOf(args, "--data");
		Host.Setup(data >= 0 ? args[data + 1] : null);
		StandIn.Echo = Console.Out;
		Host.Start();
		string line;
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (!Run(line))
				break;
			StandIn.Step();
		}
		// The end of input quits as the game does: OnApplicationQuit, then whatever the game does before it ends.
		Application.Quit();
		for (int i = 0; i < 500 && !StandIn.QuitRequested; i++)
			StandIn.Step();
		return 0;
	}

	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "press":
				ReInput.Press(rest);
				break;
			case "hold":
				ReInput.Hold(rest);
				break;
			case "release":
				ReInput.Release(rest);
				break;
			case "axis":
				int cut = rest.LastIndexOf(' ');
				ReInput.SetAxis(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				break;
			case "click":
				EventSystem.current.Click(Find(rest));
				break;
			case "submit":
				EventSystem.current.Submit();
				break;
			case "nav":
				EventSystem.current.Navigate((MoveDirection)Enum.Parse(typeof(MoveDirection), rest, true));
				break;
			case "type":
				string[] field = rest.Split(new[] { ' ' }, 2);
				Find(field[0]).GetComponent<InputField>().Type(field[1].Replace("\\n", "\n"));
				break;
			case "send":
				string[] message = rest.Split(new[] { ' ' }, 3);
				Find(message[0]).SendMessage(message[1], message.Length > 2 ? Argument(message[2]) : null, SendMessageOptions.DontRequireReceiver);
				break;
			case "anim":
				string[] anim = rest.Split(' ');
				Find(anim[0]).GetComponent<Animator>().SetState(0, anim[1], anim.Length > 2 ? anim[2] : null);
				break;
			case "wait":
				StandIn.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "state":
				Console.WriteLine(Host.State());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	// Any object, active or not, by name or path; the command names it as the scene does.
	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
		if (go == null)
			throw new ArgumentException("no object named " + name);
		return go;
	}

	static object Argument(string text)
	{
		int i;
		float f;
		bool b;
		if (int.TryParse(text, out i))
			return i;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		if (bool.TryParse(text, out b))
			return b;
		return text;
	}
}
