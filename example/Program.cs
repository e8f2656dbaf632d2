// The example: plays Unity's part for the game. It builds the scenes (Scenes.cs) in build order,
// starts on scene 0, runs the frames, turns each typed line into a button tap and prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>The game time played after each line: enough to deal five cards.</summary>
	public const float Stretch = 4.5f;

	public static void Main()
	{
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VideoPoker");
		Directory.CreateDirectory(folder);
		PlayerPrefs.UseFile(Path.Combine(folder, "prefs.txt"));
		Start();
		Console.Write(Screen());
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.Write(Do(line) + Screen());
		}
		Application.Quit();
		Host.Frame();
	}

	public static void Start()
	{
		Scenes.Register();
		Host.Start(0);
	}

	/// <summary>Carries out one line: a tap, "wait N" or "quit"; then plays a short stretch of game time.</summary>
	public static string Do(string line)
	{
		string command = string.Join(" ", line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		string said = "";
		if (command == "quit") { Application.Quit(); }
		else if (command.StartsWith("wait ") && float.TryParse(command.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { Host.Run(seconds); }
		else if (command != "") { said = Tap(command); }
		Host.Run(Stretch);
		return said;
	}

	/// <summary>Taps the active button with this label, as a touch would; says why not when it cannot.</summary>
	public static string Tap(string label)
	{
		Button b = Scenes.Taps.FirstOrDefault(t => t.label == label && t.button != null && t.button.isActiveAndEnabled).button;
		if (b == null) { return "no button '" + label + "' on the screen\n"; }
		if (!b.interactable) { return "'" + label + "' takes no taps now\n"; }
		b.onClick.Invoke();
		return "";
	}

	/// <summary>Each active Text with its text, each Image's sprite, each Button and whether it takes taps.</summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==\n");
		foreach (GameObject root in Host.Live().Where(g => g.transform.parent == null)) { Print(root, 0, screen); }
		return screen.ToString();
	}

	static void Print(GameObject go, int depth, StringBuilder screen)
	{
		if (!go.activeSelf) { return; }
		StringBuilder line = new StringBuilder();
		Text text = go.GetComponent<Text>();
		if (text != null && text.enabled && text.text != "") { line.Append(" \"" + text.text.Replace("\n", "\\n") + "\""); }
		Image image = go.GetComponent<Image>();
		if (image != null && image.sprite != null) { line.Append(" [" + image.sprite.name + "]"); }
		Button button = go.GetComponent<Button>();
		if (button != null) { line.Append(" <" + Scenes.Taps.First(t => t.button == button).label + (button.interactable ? "" : ": off") + ">"); }
		if (line.Length > 0) { screen.Append(new string(' ', depth * 2) + go.name + ":" + line + "\n"); }
		for (int c = 0; c < go.transform.childCount; c++) { Print(go.transform.GetChild(c).gameObject, depth + 1, screen); }
	}
}
