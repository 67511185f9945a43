// The player's part: starts at scene 0 and takes typed commands, one a line, until the end of input or Quit.
//   wait S            run S seconds of frames
//   axis NAME V       hold an input axis (Horizontal, Vertical, Camera X, Camera Y)
//   press NAME        press a button (Jump, Restart, Menu) or key (Return) for the next frame
//   click NAME        press a menu button (Play, Scores, Settings, Back, QualityUp, QualityDown, Apply, Cancel, DeleteSave, Quit)
//   set NAME VALUE    set a control (fov, fovEffects, screenEffects, name)
//                     (a click or a set takes the frame it happens in, as a user's would)
//   show              print the level, the selected object and what the visible panels read
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Boot();
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null)
			Run(line, Console.Out);
	}

	// Starts the player afresh at the title scene.
	public static void Boot()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Engine.scenes = new Action[] { Scenes.Title, Scenes.Game };
		Engine.Load(0);
	}

	public static void Wait(float seconds)
	{
		for(int i = Mathf.RoundToInt(seconds / Time.fixedDeltaTime); i > 0 && !Engine.quit; i--)
			Engine.Step();
	}

	public static void Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		switch(words.Length == 0 ? string.Empty : words[0])
		{
			case "":
				break;
			case "wait":
				Wait(float.Parse(rest));
				break;
			case "axis":
				int split = rest.LastIndexOf(' ');
				Input.SetAxis(rest.Substring(0, split), float.Parse(rest.Substring(split + 1)));
				break;
			case "press":
				Input.Press(rest);
				break;
			case "click":
			case "set":
				string[] parts = rest.Split(' ', 2);
				if(!Scenes.controls.TryGetValue(parts[0], out Scenes.Control control) || !Usable(control.gameObject))
					output.WriteLine(parts[0] + " cannot be used now");
				else
				{
					control.use(parts.Length > 1 ? parts[1] : string.Empty);
					Wait(Time.fixedDeltaTime);
				}
				break;
			case "show":
				Show(output);
				break;
			default:
				output.WriteLine("unknown command: " + line);
				break;
		}
	}

	// A control a user can reach: its object is live and its panel is interactable.
	static bool Usable(GameObject control)
	{
		if(!control || !control.activeInHierarchy)
			return false;
		for(Transform t = control.transform; t != null; t = t.parent)
		{
			CanvasGroup panel = t.GetComponent<CanvasGroup>();
			if(panel != null)
				return panel.interactable;
		}
		return true;
	}

	static void Show(TextWriter output)
	{
		GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
		output.WriteLine("level " + Application.loadedLevel + ", selected " + (selected ? selected.name : "nothing"));
		GameObject canvas = GameObject.Find("Canvas");
		for(int i = 0; canvas && i < canvas.transform.childCount; i++)
		{
			Transform panel = canvas.transform.GetChild(i);
			if(panel.GetComponent<CanvasGroup>().alpha > 0f)
			{
				output.WriteLine(panel.name);
				ShowParts(panel, output);
			}
		}
	}

	// A line for each object's readable children, then the objects below them.
	static void ShowParts(Transform parent, TextWriter output)
	{
		List<string> parts = new List<string>();
		List<Transform> groups = new List<Transform>();
		for(int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			string part = Read(child);
			if(!child.gameObject.activeSelf)
				continue;
			if(part != null)
				parts.Add(part);
			else if(child.childCount > 0)
				groups.Add(child);
		}
		if(parts.Count > 0)
			output.WriteLine("  " + string.Join("  ", parts));
		foreach(Transform group in groups)
			ShowParts(group, output);
	}

	static string Read(Transform control)
	{
		if(control.GetComponent<Text>() != null)
			return control.GetComponent<Text>().text;
		if(control.GetComponent<Slider>() != null)
			return control.name + ": " + control.GetComponent<Slider>().value.ToString("0.##");
		if(control.GetComponent<Toggle>() != null)
			return control.name + ": " + (control.GetComponent<Toggle>().isOn ? "on" : "off");
		if(control.GetComponent<InputField>() != null)
			return control.name + ": " + control.GetComponent<InputField>().text;
		return null;
	}
}
