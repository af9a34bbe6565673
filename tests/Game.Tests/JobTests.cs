/*
 * Plays each job of the game end to end on a fresh Play host, the way a player would. Each test
 * drives the game with text commands such as press, mouse, click, key and run. It then asserts on
 * the game state, the UI colours and texts, the camera position and the log. The static helpers
 * turn a circle's position plus an offset into a mouse command, and Build chains those commands to
 * place one building. Scene objects are looked up by name or by type, so each test relies on the
 * scene that its own Play just built.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of shared/JOBS.md, played through the host's commands.</summary>
public class JobTests
{
	/// <summary>
	/// Finds the button's scene object by name and reads the tint of its Image. The menus mark the
	/// chosen option green and leave the others light gray.
	/// </summary>
	static Color ColorOf(string button) { return GameObject.Find(button).GetComponent<Image>().color; }

	/// <summary>
	/// Builds a mouse command at the circle's centre plus an offset in world units. For example, a
	/// circle at (10, 0) with dy = -3 gives "mouse 10 -3".
	/// </summary>
	static string Centre(Circle circle, float dx = 0, float dy = 0)
	{
		return "mouse " + Play.Coordinates(circle.currentPos.x + dx, circle.currentPos.y + dy);
	}

	static void Build(Play play, string type, float dx, float dy)
	{
		// Pressing the type button arms placement, the mouse moves to the spot, and the left click
		// builds there. The single run step lets the frame apply the build before the caller
		// checks anything. The tests pass dy = -3 to keep the spot inside the start circle.
		play.Run("press " + type, Centre(play.Start, dx, dy), "click left", "run 1");
	}

	[Fact]
	public void NewGameMakesTheChosenMapAroundTheStartCircle()
	{
		var play = new Play();
		// Only the colours are checked here. The choice is dropped by going back, and the later
		// start picks nothing again.
		play.Run("press NewGameStep1", "press DifficultyC", "press SizeXS");
		Assert.Equal(play.UI.colorHappyGreen, ColorOf("DifficultyC"));
		Assert.Equal(play.UI.colorLightGray, ColorOf("DifficultyB"));
		Assert.Equal(play.UI.colorHappyGreen, ColorOf("SizeXS"));
		Assert.Equal(play.UI.colorLightGray, ColorOf("SizeS"));
		play.Run("press BackToMainMenuStart");
		Assert.True(play.UI.startMenu.activeSelf);
		Assert.False(play.UI.newGameStep1Menu.activeSelf);

		// The map, the starting things and the camera are only in place after one run step.
		play.Run("press NewGameStep1", "press NewGameActualStart", "run 1");
		Assert.Equal(2f, play.general.difficulty);
		Assert.Equal(9, play.general.circles.Count);
		Assert.NotEmpty(play.general.connections);
		Assert.NotNull(play.general.bossCircle);
		// At least one circle must have both a terrain and a positive difficulty.
		Assert.Contains(play.general.circles, c => c.terrainType != null && c.difficulty > 0);
		// The human's own things in the start circle must be exactly two workers and one tower.
		List<Thing> own = play.Start.things.FindAll(t => t.player == play.Human);
		Assert.Equal(2, own.FindAll(t => t.thingType.name == "Worker").Count);
		Assert.Single(own, t => t.thingType.name == "Tower");
		Vector3 camera = Camera.main.transform.position;
		// Only x and y are compared, because z keeps the camera's depth.
		Assert.Equal(play.Start.currentPos, new Vector2(camera.x, camera.y));
		Assert.True(play.UI.inGameUI.activeSelf);
		// Before any storehouse exists, the show dump lists the Storehouse button and shows it as
		// enabled.
		Assert.Contains("thing buttons: Storehouse (on)", play.Run("show"));
	}

	[Fact]
	public void HudShowsCountsResourcesDetailsAndToolTips()
	{
		Play play = Play.NewGame();
		string shown = play.Run("show");
		// The host reports 50 frames per second. The counts are compared with the live lists
		// rather than with fixed numbers.
		Assert.Contains("fps: 50 | Things: " + play.general.allThings.Count, shown);
		Assert.Contains("Circles: 9 | Connections: " + play.general.connections.Count, shown);
		// Each player starts with two workers, 500 wood and 500 food.
		Assert.Contains("PlayerInfo: Workers: 2 | Wood: 500 | Food: 500", shown);

		play.Run(play.MouseOn(play.Find("Worker", 1)), "click left");
		Assert.StartsWith("Worker. Gathers resources.\nHealth: 25 / 25", play.UI.infoPanelText.text);

		// Screen pixel (60, 200) lies over the Storehouse button. After one frame its tool tip
		// shows the name, the purpose and the wood price.
		play.Run("screen 60 200", "run 1");
		Assert.StartsWith("Storehouse\nNeeded for gathering resources\nPrice: Wood: 50", play.UI.toolTipTextComponent.text);

		Thing other = play.Start.things.Find(t => t.player != play.Human);
		// Holding the left button over a thing the human does not own shows that thing's details
		// string in the tool tip.
		play.Run(play.MouseOn(other), "hold left", "run 1", "release left");
		Assert.Equal(other.GetDetailsString(), play.UI.toolTipTextComponent.text);
	}

	[Fact]
	public void CameraZoomsPansAndDragsOnlyOutsideTheStartMenu()
	{
		var play = new Play();
		Transform camera = Camera.main.transform;
		// While the start menu is up, scrolling, the d key and a middle drag all leave the camera
		// at (0, 0, -10) and the zoom distance at 7.
		play.Run("scroll 1", "key d", "hold middle", "screen 100 100", "run 1", "release middle");
		Assert.Equal(new Vector3(0, 0, -10), camera.position);
		Assert.Equal(7f, play.general.cameraDistance);

		play.Run("press NewGameStep1", "press NewGameActualStart", "run 1");
		float x = camera.position.x;
		play.Run("key d");
		Assert.True(camera.position.x > x);
		play.Run("key up");
		Assert.True(camera.position.y > play.Start.currentPos.y);
		play.Run("scroll 1");
		Assert.True(Camera.main.orthographicSize < 7f);
		x = camera.position.x;
		// A 100 pixel middle drag to the right moves the camera left by 100 × 2 × orthographicSize
		// / 1080 world units. This is because the 1080 pixel screen height spans twice the
		// orthographic size. With a size of 5, the move is about 0.926 units.
		play.Run("screen 960 540", "run 1", "hold middle", "screen 1060 540", "run 1", "release middle");
		Assert.Equal(x - 100 * 2 * Camera.main.orthographicSize / 1080, camera.position.x, 3);
	}

	[Fact]
	public void BuildingTakesThePriceAndUnlocksTheLockedTypes()
	{
		Play play = Play.NewGame();
		Build(play, "Storehouse", 0, -3);
		Thing storehouse = play.Find("Storehouse", 1);
		Assert.Same(play.Start, storehouse.circle);
		// The storehouse costs 50 wood, so wood falls from 500 to 450.
		Assert.Equal(450, play.Human.resources[0]);
		// Without shift held, placement mode ends after a single build.
		Assert.Null(play.UI.creatingThing.thingType);
		// The first storehouse unlocks Worker, Farm and Guard, while Knight is listed but off.
		Assert.Contains("Storehouse (on), Worker (on), Farm (on), Guard (on), Knight (off)", play.Run("show"));

		play.Run("press Farm");
		Assert.Same(play.Type("Farm"), play.UI.creatingThing.thingType);
		// A right click cancels the armed placement and charges nothing.
		play.Run("click right");
		Assert.Null(play.UI.creatingThing.thingType);
		Assert.Equal(450, play.Human.resources[0]);
	}

	[Fact]
	public void SelectedUnitsTakeOrdersAndWalkAcrossCircles()
	{
		Play play = Play.NewGame();
		List<Thing> workers = play.Start.things.FindAll(t => t.thingType.name == "Worker");
		play.Run(play.MouseOn(workers[0]), "click left");
		Thing selected = Assert.Single(play.UI.selectedThings, t => workers.Contains(t));
		// A second click on the selected worker widens the selection to two. The tree order below
		// then reaches both workers.
		play.Run(play.MouseOn(selected), "click left");
		Assert.Equal(2, play.UI.selectedThings.Count);

		Thing tree = play.Start.things.Find(t => t.thingType.name == "Tree");
		// Right-clicking a tree makes it each selected worker's preferred target and its resource
		// their preferred resource.
		play.Run(play.MouseOn(tree), "click right");
		Assert.All(workers, w => Assert.Same(tree, w.preferredTargetThing));
		Assert.All(workers, w => Assert.Same(tree.thingType.resourceType, w.preferredResource));

		Circle next = play.Start.connectedCircles[0];
		// The neighbour is emptied so that no thing sits under the click, which makes the right
		// click a plain move order.
		next.WipeOutEverything();
		play.Run(Centre(next, 1, 1), "click right");
		Assert.Null(selected.targetThing);
		Assert.Equal(3, selected.movementList.Count);
		// Runs up to 60 × 50 frames and stops as soon as the worker stands in the other circle.
		for (int i = 0; i < 60 && selected.circle != next; i++) play.Run("run 50");
		Assert.Same(next, selected.circle);
	}

	[Fact]
	public void WorkersCarryFoodToTheStorehouse()
	{
		Play play = Play.NewGame();
		Build(play, "Storehouse", 0, -3);
		// Waits, for at most 1000 frames, until food (resources index 1) moves away from 500.
		for (int i = 0; i < 100 && play.Human.resources[1] == 500; i++) play.Run("run 10");
		int gathered = play.Human.resources[1] - 500;
		Assert.True(gathered >= 50);
		// The gain must equal the all-time harvested counter, which shows that nothing was spent
		// in between.
		Assert.Equal(gathered, play.Human.resourcesHarvestedEver[1]);
		// A drop-off spawns a flying label whose first text starts with a plus sign.
		Assert.Contains(Object.FindObjectsOfType<FlyingLabel>(), label => label.GetComponentsInChildren<Text>()[0].text.StartsWith("+"));
	}

	[Fact]
	public void TheTowerShootsAHostileDead()
	{
		Play play = Play.NewGame();
		// The neighbours are cleared so the tower alone faces the player 2 zombie made at the
		// centre of the start circle.
		foreach (Circle c in play.Start.connectedCircles) c.WipeOutEverything();
		Thing zombie = play.Make("Zombie", play.Start, 2);
		for (int i = 0; i < 100 && zombie != null; i++) play.Run("run 20");
		// The null check passes once the engine has destroyed the zombie. The reference still
		// reads its type for the frag lookup that follows.
		Assert.True(zombie == null);
		Assert.True(play.Human.thingsOfTypeFraggedEver[zombie.thingType.id] >= 1);
	}

	[Fact]
	public void AHealerHealsAndCuresADamagedFriend()
	{
		Play play = Play.NewGame();
		Thing worker = play.Find("Worker", 1);
		worker.hp = 5;
		// Adds poison with a duration of 30 at 0.1 damage per second on top of the low health.
		worker.ApplyPoison(30, 0.1f, null);
		play.Make("Healer", play.Start, 1);
		// The healer must both restore the full 25 hp and clear the poison.
		for (int i = 0; i < 100 && worker.hp < 25; i++) play.Run("run 10");
		Assert.Equal(25, worker.hp);
		Assert.Equal(0, worker.poisonDuration);
	}

	[Fact]
	public void AWorkerAtItsThresholdBecomesAStrongerWorkerAndStaysSelected()
	{
		Play play = Play.NewGame();
		Build(play, "Storehouse", 0, -3);
		play.Run(play.MouseOn(play.Find("Worker", 1)), "click left");
		Thing worker = play.UI.selectedThings[0];
		// Puts the worker one xp short of its threshold so that work earns the last point. The
		// worker is then replaced, and the old reference reads as null, which ends the loop.
		worker.xp = worker.thingType.xpToNextLevel - 1;
		for (int i = 0; i < 100 && worker != null; i++) play.Run("run 10");
		Thing stronger = play.Find("Stronger worker", 1);
		Assert.NotNull(stronger);
		// The replacement keeps the selection of the worker it replaced.
		Assert.Contains(stronger, play.UI.selectedThings);
		Assert.Equal(1, play.Human.levelsGainedEver);
	}

	[Fact]
	public void ExplorationDiscoversCreatesContentAndHidesAgain()
	{
		Play play = Play.NewGame();
		foreach (Circle circle in play.general.circles)
		{
			// At the start, only the start circle and its direct neighbours are discovered and
			// have content. Both fields hold 1 or 0.
			int near = circle == play.Start || play.Start.connectedCircles.Contains(circle) ? 1 : 0;
			Assert.Equal(near, circle.isDiscovered);
			Assert.Equal(near, circle.contentIsCreated);
		}

		Circle far = play.general.circles.Find(c => c.isDiscovered == 0);
		// The first discovery of a circle creates its content.
		far.Discover(0);
		Assert.Equal(1, far.contentIsCreated);
		Assert.NotEmpty(far.things);
		// After 520 frames, the far circle is undiscovered again and each of its things has its
		// visuals turned off, while the start circle stays discovered.
		play.Run("run 520");
		Assert.Equal(0, far.isDiscovered);
		Assert.All(far.things, t => Assert.False(t.visualGroup.activeSelf));
		Assert.Equal(1, play.Start.isDiscovered);

		Circle next = play.Start.connectedCircles[0];
		next.WipeOutEverything();
		Build(play, "Storehouse", 0, -3);
		play.Make("Worker", next, 1);
		Assert.Equal(1, next.HasThingOfPlayer(play.Type("Tower"), play.Human));
		Assert.Equal(1, next.HasThingOfPlayer(play.Type("Storehouse"), play.Human));
		// Making a human worker in the cleared neighbour marks that circle as owned by player 1
		// straight away.
		Assert.Equal(1, next.hasBeenOwnedMyPlayer1);
	}

	[Fact]
	public void QuittingShowsTheFinishedScreenThenRestarts()
	{
		Play play = Play.NewGame();
		play.Run("press ShowIngameMenu", "press QuitAndShowFinish");
		Assert.True(play.UI.levelFinishedMenu.activeSelf);
		Assert.Equal("Over. Try again?", play.UI.finishedTitleText.text);
		Assert.True(play.UI.justQuitButtons.activeSelf);
		Assert.False(play.UI.victoryButtons.activeSelf);
		Assert.StartsWith("This game stats:\nCircles discovered: 9\n", play.UI.finishedStatsGeneralText.text);
		// The created list holds only the starting units, in type order.
		Assert.Equal("You created: \nWorker: 2\nTower: 1\n", play.UI.finishedStatsCreatedText.text);

		Circle oldStart = play.Start;
		// Restart destroys the old map, so the old start circle reads as null. One frame later
		// there is a fresh nine-circle map and the game is unpaused.
		play.Run("press RestartLevel", "run 1");
		Assert.False(play.UI.levelFinishedMenu.activeSelf);
		Assert.Equal(0, play.general.isPaused);
		Assert.True(oldStart == null);
		Assert.Equal(9, play.general.circles.Count);

		play.Run("press ShowIngameMenu", "press QuitAndShowFinish", "press NewGameStep1FromLevelFinishedScreen");
		Assert.True(play.UI.newGameStep1Menu.activeSelf);
		Assert.False(play.UI.levelFinishedMenu.activeSelf);
	}

	[Fact]
	public void TheInGameMenuPausesAndResumes()
	{
		Play play = Play.NewGame();
		// Escape pauses the game and opens the in-game menu. After 13 frames, escape again closes
		// the menu and resumes.
		play.Run("key escape");
		Assert.Equal(1, play.general.isPaused);
		Assert.True(play.UI.inGameMenu.activeSelf);
		play.Run("run 13", "key escape");
		Assert.Equal(0, play.general.isPaused);
		Assert.False(play.UI.inGameMenu.activeSelf);

		play.Run("press ShowIngameMenu");
		Assert.Equal(1, play.general.isPaused);
		play.Run("press ContinueGame");
		Assert.Equal(0, play.general.isPaused);
		play.Run("press ShowIngameMenu", "press QuitToMainMenu");
		Assert.True(play.UI.startMenu.activeSelf);
		play.Run("press QuitApplication");
		// Engine.quit records the request to quit, which is what the test asserts instead of the
		// process ending.
		Assert.True(Engine.quit);
	}

	[Fact]
	public void SaveAndLoadBringTheGameBack()
	{
		// Saving writes Saves/savegame.sav under the working directory, so the test first moves
		// into a fresh temp folder.
		string folder = Directory.CreateTempSubdirectory().FullName;
		Directory.SetCurrentDirectory(folder);
		Play play = Play.NewGame();
		Build(play, "Storehouse", 0, -3);
		// A changed tower hp shows whether hp is stored in the save rather than reset from the
		// type.
		play.Find("Tower", 1).hp = 77;
		play.Run("run 50", "press ShowIngameMenu", "press SaveGame");
		Assert.True(File.Exists(Path.Combine(folder, "Saves", "savegame.sav")));
		string circles = play.Run("circles");
		string things = Things(play);
		Vector3 camera = Camera.main.transform.position;
		// The list is copied so that the snapshot keeps its values after wood is changed below.
		List<int> resources = new List<int>(play.Human.resources);

		play.Human.resources[0] = 1;
		// Changing wood and panning before the load proves that loading restores both.
		play.Run("key d", "press ShowIngameMenu", "press LoadGame");
		Assert.Equal(circles, play.Run("circles"));
		Assert.Equal(things, Things(play));
		Assert.Equal(resources, play.Human.resources);
		Assert.Equal(camera, Camera.main.transform.position);

		var fresh = new Play();
		// A fresh host loads the same file from the main menu and must rebuild the same circles
		// and things.
		fresh.Run("press LoadFromMainMenu");
		Assert.Equal(circles, fresh.Run("circles"));
		Assert.Equal(things, Things(fresh));
		fresh.Run("press ShowIngameMenu", "press QuitAndShowFinish", "press RestartLevel", "run 1");
		Assert.Equal(9, fresh.general.circles.Count);
	}

	/// <summary>
	/// Writes one line per thing: type, owner id, circle index, position and hp, in allThings
	/// order. Two dumps are therefore equal only if loading also restores that order.
	/// </summary>
	static string Things(Play play)
	{
		string text = "";
		foreach (Thing t in play.general.allThings)
			text += t.thingType.name + " " + t.player.id + " " + play.general.circles.IndexOf(t.circle) + " " + t.transform.position.x + " " + t.transform.position.y + " " + t.hp + "\n";
		return text;
	}

	[Fact]
	public void EffectsGrowRiseAndGo()
	{
		Play play = Play.NewGame();
		// The wizard's splash grows from one frame to the next and is gone within 30 more frames.
		SplashEffect splash = play.general.generateMap.CreateSplashEffect(0, 0, play.Type("Wizard"));
		play.Run("run 1");
		float scale = splash.transform.localScale.x;
		play.Run("run 1");
		Assert.True(splash.transform.localScale.x > scale);
		play.Run("run 30");
		Assert.True(splash == null);

		// A flying label rises above y = 0.5 within 90 frames and is destroyed 15 frames later.
		FlyingLabel label = play.UI.CreateFlyingLabel(0, 0, "+7", Color.white);
		play.Run("run 90");
		Assert.True(label.transform.position.y > 0.5f);
		play.Run("run 15");
		Assert.True(label == null);

		play.Run("press IntroText");
		// Pressing the intro text removes its object from the scene.
		Assert.Null(GameObject.Find("IntroText"));

		play.Run(play.MouseOn(play.Find("Worker", 1)), "click left");
		// The click is logged through Debug.output, which Play points at its own log.
		Assert.Contains("Clicked", play.log.ToString());
	}
}
