/*
 * Drives the title scene from standard input. Start registers the scene builder, loads scene 0 and
 * runs the first stretch of game time. Main then reads one command per line, echoes it, passes it
 * to Execute and prints Screen. A rejected command returns its message before any game time
 * passes. The loop ends when input runs out or the application starts quitting.
 */
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the title scene: loads it, runs it from typed commands and prints the screen after each.
/// </summary>
public static class Program
{
	const float SECONDS_PER_COMMAND = 3f;

	public static void Main()
	{
		Start();
		Console.Out.Write(Screen());
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			Console.Out.WriteLine("> " + line);
			string problem = Execute(line);
			if (problem != null)
				Console.Out.WriteLine(problem);
			Console.Out.Write(Screen());
		}
		// Prefs are saved only when input ran out, not when a command set the application
		// quitting.
		if (!Application.isQuitting)
			PlayerPrefs.Save();
	}

	public static void Start()
	{
		TitleSceneBuilder.Register();
		SceneManager.LoadScene(0);
		Engine.Run(SECONDS_PER_COMMAND);
	}

	// Runs one command, then a few seconds of game time; returns what went wrong, or null.
	public static string Execute(string line)
	{
		// Split allows at most three words, so the third keeps its spaces: "type NameField Sam
		// Taylor" gives the text "Sam Taylor". Main skips blank lines, so words[0] exists.
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : null;
		float run = SECONDS_PER_COMMAND;
		switch (words[0])
		{
		case "wait":
			run = float.Parse(arg, CultureInfo.InvariantCulture);
			break;
		case "key":
			if (!Enum.TryParse(arg, out KeyCode key))
				return "no such key: " + arg;
			Input.PressKey(key);
			break;
		case "scene":
			SceneManager.LoadScene(arg);
			break;
		case "click":
			Button button = GameObject.Find(arg ?? "")?.GetComponent<Button>();
			if (button == null)
				return "no active button: " + arg;
			button.onClick.Invoke();
			break;
		case "type":
			InputField field = GameObject.Find(arg ?? "")?.GetComponent<InputField>();
			if (field == null)
				return "no active input field: " + arg;
			field.text = words.Length > 2 ? words[2] : "";
			break;
		default:
			GameObject target = GameObject.Find(words[0]);
			if (target == null || arg == null)
				return "no such command or active object: " + words[0];
			// "X m 5" sends message m to object X with the int 5, "X m hi" sends the string "hi",
			// and "X m" sends null.
			object value = words.Length < 3 ? null : int.TryParse(words[2], out int number) ? number : (object)words[2];
			target.SendMessage(arg, value);
			break;
		}
		Engine.Run(run);
		return null;
	}

	// The active scene, then every visible text and picture; a panel slid out past x = +/-1000 is off the screen.
	public static string Screen()
	{
		var screen = new StringWriter();
		screen.WriteLine("== scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject go in Engine.Objects())
		{
			if (!go.activeInHierarchy || OffScreen(go.transform))
				continue;
			string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<InputField>()?.text;
			if (text != null)
				screen.WriteLine(go.name + ": " + text.Replace("\n", " "));
			Graphic picture = (Graphic)go.GetComponent<RawImage>() ?? go.GetComponent<Image>();
			if (picture != null)
			{
				UnityEngine.Object art = picture is RawImage raw ? raw.texture : (UnityEngine.Object)((Image)picture).sprite;
				// Full alpha adds nothing. A room tile locked by SpriteEnabler prints " alpha
				// 0.35" after its art name, and a picture with no art prints [blank].
				screen.WriteLine(go.name + " [" + (art == null ? "blank" : art.name) + "]" + (picture.color.a < 1f ? " alpha " + picture.color.a.ToString(CultureInfo.InvariantCulture) : ""));
			}
		}
		return screen.ToString();
	}

	static bool OffScreen(Transform t)
	{
		// Checks the object and every parent, so a child at x = 0 inside a panel at x = -2000
		// counts as off screen.
		for (; t != null; t = t.parent)
			if (Math.Abs(t.localPosition.x) >= 1000f)
				return true;
		return false;
	}
}
