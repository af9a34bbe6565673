/*
 * Wraps one host scene for the tests. The constructor sends debug output to a per-instance log and
 * takes General from the command runner. Run feeds command lines to that runner, collects their
 * text output, and fails if the engine counted any exception. The other members are shortcuts to
 * the human player, the start circle, the UI, types and things.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh host scene, driven through its commands as a player would.</summary>
public class Play
{
	public readonly Commands commands;
	public readonly General general;
	public readonly StringWriter log = new StringWriter();

	public Play()
	{
		// Debug.output is global, and the assembly attribute stops parallel tests from sharing it.
		Debug.output = log;
		commands = new Commands();
		general = commands.general;
	}

	/// <summary>A new game on a 3 × 3 map at the easiest difficulty.</summary>
	public static Play NewGame(string size = "SizeXS")
	{
		var play = new Play();
		play.Run("press NewGameStep1", "press " + size, "press DifficultyA", "press NewGameActualStart", "run 2");
		return play;
	}

	public string Run(params string[] lines)
	{
		var output = new StringWriter();
		foreach (string line in lines) commands.Run(line, output);
		// The exception count is checked once after all the lines of a call, not after each line.
		Assert.Equal(0, Engine.exceptions);
		return output.ToString();
	}

	public Player Human { get { return general.players[1]; } }
	public Circle Start { get { return general.playerStartCircle; } }
	public ManageUI UI { get { return general.manageUI; } }

	public ThingType Type(string name) { return general.manageContent.thingTypes.Find(t => t.name == name); }

	public Thing Make(string type, Circle circle, int player, float dx = 0, float dy = 0)
	{
		return general.generateMap.CreateThing(circle.currentPos.x + dx, circle.currentPos.y + dy, Type(type), circle, general.players[player], null, 0);
	}

	public Thing Find(string type, int player)
	{
		// Returns the first match in allThings, or null if there is none.
		return general.allThings.Find(t => t.thingType.name == type && t.player.id == player);
	}

	/// <summary>The mouse on the thing's own spot.</summary>
	public string MouseOn(Thing thing) { return "mouse " + Coordinates(thing.currentPos.x, thing.currentPos.y); }

	public static string Coordinates(float x, float y)
	{
		// The invariant culture writes numbers with a dot in any locale.
		return x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}
