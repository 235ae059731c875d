// The start: dotnet run --project example [-- SAVE_SLOT] [continue]
// Loads Gameplay, then reads typed lines until Application.Quit or the end of input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from the console. Main starts the scene for a save slot, runs one frame so its
/// behaviours start, then hands each typed line to Run until quit or end of input. A number runs
/// that many frames. The input words queue input or call methods and then run one frame, since
/// pressed keys and buttons only register on the next frame. Any error from a line is printed and
/// reading goes on.
/// </summary>
public static class Program
{
	private const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		Host.Echo = true;
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DungeonGame");
		// The first argument that is not "continue" names the slot, so with just "continue" the
		// slot is SAVE_SLOT1 and continuing is on.
		Scenes.Start(dataPath, args.FirstOrDefault(a => a != "continue") ?? "SAVE_SLOT1", args.Contains("continue"));
		Host.Frame(FrameTime);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.Message);
			}
		}
		// Sends OnApplicationQuit, then writes PlayerPrefs to its file.
		Host.Quit();
	}

	private static void Run(string[] words)
	{
		if (words.Length == 0)
			return;
		// "30" runs 30 frames, one second of game time; zero or a negative count runs none.
		if (int.TryParse(words[0], out int frames))
		{
			for (int i = 0; i < frames; i++)
				Host.Frame(FrameTime);
			return;
		}
		switch (words[0])
		{
			case "key":
				Host.Press(Enum.Parse<KeyCode>(words[1]));
				break;
			case "button":
				Host.PressButton(words[1]);
				break;
			case "mouse":
				Find(words[1]).SendMessage("OnMouse" + words[2]);
				break;
			case "click":
				// The words after the method are joined back as one argument, with runs of spaces
				// collapsed to one.
				Click(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
				break;
			case "show":
				foreach (GameObject go in Host.Objects)
				{
					string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
					if (!string.IsNullOrEmpty(text))
						Console.WriteLine(go.name + ": " + text.Replace("\n", " "));
				}
				// Returns without a frame, so showing changes nothing.
				return;
			default:
				Console.WriteLine("Unknown input: " + words[0]);
				return;
		}
		Host.Frame(FrameTime);
	}

	private static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No active object named " + name);

	/// <summary>
	/// As a button's onClick: the public void method on the object's components, with the argument as its
	/// parameter type; an object's name stands for its component of that type.
	/// </summary>
	private static void Click(GameObject target, string method, string argument)
	{
		foreach (Component component in target.GetComponents<Component>())
		{
			// Every component with a matching method gets called, not just the first.
			MethodInfo info = component.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.ReturnType == typeof(void) && m.GetParameters().Length == (argument == null ? 0 : 1));
			if (info == null)
				continue;
			Type type = info.GetParameters().FirstOrDefault()?.ParameterType;
			// For a Component parameter the argument names an object, whose first component of
			// that type is passed; otherwise it is converted invariantly, so "2.5" gives 2.5.
			object value = argument == null ? null
				: typeof(Component).IsAssignableFrom(type) ? Find(argument).GetComponents<Component>().First(type.IsInstanceOfType)
				: Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
			info.Invoke(component, argument == null ? null : new[] { value });
		}
	}
}
