// The example that does Unity's part: reads the typed commands, one a line, passes the input on
// and runs the frames they ask for. Tests drive it too.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public class Commands
	{
		/// <summary>
		/// The General component on the scene's Manager object; Show, Things and Circles read their
		/// lists and menus through it.
		/// </summary>
		public General general;

		/// <summary>Builds and wakes a new scene.</summary>
		public Commands()
		{
			// Scene.Load clears the engine and builds a fresh scene, so the Find below has to come
			// after it, and each new Commands starts from an empty scene.
			Scene.Load();
			general = GameObject.Find("Manager").GetComponent<General>();
		}

		public void Run(string line, TextWriter output)
		{
			// Only the first word is split off, so "mouse 1.5 2" gives the command "mouse" and the
			// argument "1.5 2"; a blank line gives "", which the switch ignores.
			string[] words = line.Trim().Split(' ', 2);
			string argument = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "press": Press(argument, output); break;
				// With the camera at (0, 0, -10) and orthographicSize 5, world (1, 0) maps to
				// screen (1068, 540, 10). The z part is the distance from the camera, so it is set
				// back to 0.
				case "mouse": Input.mousePosition = Camera.main.WorldToScreenPoint(Point(argument)); Input.mousePosition.z = 0; break;
				case "screen": Input.mousePosition = Point(argument); break;
				// The button or key is held for exactly one frame and released after it, so its
				// gone-down state is true in that frame only.
				case "click": Frame(MouseButton(argument)); break;
				case "key": Frame(argument); break;
				// Unlike click, hold runs no frame. The name counts as gone down in the next frame
				// and stays held until release.
				case "hold": Input.Hold(MouseButton(argument)); break;
				case "release": Input.Release(MouseButton(argument)); break;
				case "scroll":
					// The scroll amount lasts one frame and is then cleared, so later frames read
					// 0.
					Input.scrollWheel = float.Parse(argument, CultureInfo.InvariantCulture);
					Engine.RunFrame();
					Input.scrollWheel = 0;
					break;
				case "run":
					// Runs up to the given count and checks before each frame whether
					// Application.Quit was called; a count of 0 or less runs nothing.
					for (int i = int.Parse(argument); i > 0 && !Engine.quit; i--) Engine.RunFrame();
					break;
				case "show": Show(output); break;
				case "things": Things(output); break;
				case "circles": Circles(output); break;
				case "": break;
				default: output.WriteLine("unknown command: " + line); break;
			}
		}

		/// <summary>Clicks the active button, as Unity's Button would, in the Update of one frame.</summary>
		void Press(string name, TextWriter output)
		{
			// Only buttons on active scene objects are found. The kinds are searched in this
			// order, the first button whose name matches is pressed, and no later kind is tried.
			foreach (MainMenuButtons button in Object.FindObjectsOfType<MainMenuButtons>())
				if (button.name == name)
				{
					// The button's name is used as the name of a public MainMenuButtons method,
					// which is invoked after Update. If no such method exists, the resulting
					// exception is logged by the engine and counted in Engine.exceptions.
					Engine.RunFrame(() => typeof(MainMenuButtons).GetMethod(name).Invoke(button, null));
					return;
				}
			foreach (DismissableButton button in Object.FindObjectsOfType<DismissableButton>())
				if (button.name == name)
				{
					Engine.RunFrame(button.Click);
					return;
				}
			foreach (ThingButton button in Object.FindObjectsOfType<ThingButton>())
				if (button.thingType != null && button.thingType.name == name)
				{
					// A button that is not interactable still costs one frame, but nothing is
					// clicked in it.
					Engine.RunFrame(button.button.interactable ? button.Click : null);
					return;
				}
			output.WriteLine("no active button " + name);
		}

		static void Frame(string held)
		{
			Input.Hold(held);
			Engine.RunFrame();
			Input.Release(held);
		}

		static string MouseButton(string name)
		{
			// "left", "right" and "middle" become "mouse 0", "mouse 1" and "mouse 2"; any other
			// word passes through unchanged as a key name.
			int button = System.Array.IndexOf(new[] { "left", "right", "middle" }, name);
			return button < 0 ? name : "mouse " + button;
		}

		static Vector3 Point(string text)
		{
			// Repeated spaces between the numbers are allowed; a third number is ignored and z is
			// always 0.
			string[] xy = text.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			return new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
		}

		/// <summary>
		/// Gives at most two decimals, no trailing zeros and a dot: 3.14159 gives "3.14", 2.50
		/// gives "2.5" and 4 gives "4".
		/// </summary>
		static string Number(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		void Show(TextWriter output)
		{
			foreach (Text text in Object.FindObjectsOfType<Text>())
				output.WriteLine(text.name + ": " + text.text.Replace("\n", " | "));
			var names = new List<string>();
			ManageUI ui = general.manageUI;
			foreach (GameObject menu in new[] { ui.startMenu, ui.newGameStep1Menu, ui.inGameUI, ui.inGameMenu, ui.levelFinishedMenu })
				if (menu.activeSelf) names.Add(menu.name);
			output.WriteLine("menus: " + string.Join(", ", names));
			names.Clear();
			foreach (MainMenuButtons button in Object.FindObjectsOfType<MainMenuButtons>())
				names.Add(button.name);
			output.WriteLine("buttons: " + string.Join(", ", names));
			names.Clear();
			foreach (ThingButton button in Object.FindObjectsOfType<ThingButton>())
				names.Add(button.thingType.name + (button.button.interactable ? " (on)" : " (off)"));
			output.WriteLine("thing buttons: " + string.Join(", ", names));
			names.Clear();
			foreach (Thing thing in ui.selectedThings)
				if (thing != null) names.Add(general.allThings.IndexOf(thing) + " " + thing.thingType.name);
			output.WriteLine("selected: " + string.Join(", ", names));
		}

		void Things(TextWriter output)
		{
			for (int i = 0; i < general.allThings.Count; i++)
			{
				Thing t = general.allThings[i];
				// The circle is given as its index in general.circles, or -1 when it is not in
				// that list.
				output.WriteLine(i + " " + t.thingType.name + " player " + t.player.id + " at " + Number(t.transform.position.x) + " " + Number(t.transform.position.y)
					+ " hp " + Number(t.hp) + " circle " + general.circles.IndexOf(t.circle) + (t.visualGroup.activeSelf ? " visible" : " hidden"));
			}
		}

		void Circles(TextWriter output)
		{
			for (int i = 0; i < general.circles.Count; i++)
			{
				Circle c = general.circles[i];
				var connected = new List<int>();
				foreach (Circle other in c.connectedCircles) connected.Add(general.circles.IndexOf(other));
				output.WriteLine(i + " at " + Number(c.currentPos.x) + " " + Number(c.currentPos.y) + " " + c.terrainType.name
					+ (c.isDiscovered == 1 ? " discovered" : " hidden") + " connected " + string.Join(" ", connected));
			}
		}
	}
}
