/*
 * Checks the rules the jobs rely on, mostly by calling game methods directly rather than by
 * clicking. The rules covered are pathfinding, map difficulty, prices, placement, unlocking,
 * damage and kills, targeting, arrows, status effects, circle bonuses, healing, gathering,
 * raising, xp, hiding circles, the level end and loading. Many tests build in Corner and set
 * enabled = false on units, so that only the test's own calls act on them. Tests that save or load
 * move into a fresh temp folder first.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>A corner circle, away from player 1, in a map where no further content is made.</summary>
	static Circle Corner(Play play)
	{
		// Marking every circle's content as created stops discovery from spawning things into the
		// returned first circle.
		foreach (Circle c in play.general.circles) c.contentIsCreated = 1;
		return play.general.circles[0];
	}

	[Fact]
	public void AStarWalksConnectedCirclesAndFailsWithoutALink()
	{
		Play play = Play.NewGame();
		Circle start = play.Start;
		// A breadth-first search from the start records each circle's link depth. The last circle
		// dequeued is among the farthest.
		var depth = new Dictionary<Circle, int> { { start, 0 } };
		var queue = new Queue<Circle>(new[] { start });
		Circle far = start;
		while (queue.Count > 0)
		{
			Circle c = queue.Dequeue();
			far = c;
			foreach (Circle n in c.connectedCircles)
				if (!depth.ContainsKey(n)) { depth[n] = depth[c] + 1; queue.Enqueue(n); }
		}
		// The path lists the goal first and the start last. It has at least as many steps as the
		// shortest link count, and each step is a real link.
		List<Circle> path = play.general.DoAstar(start, far);
		Assert.Same(far, path[0]);
		Assert.Same(start, path[path.Count - 1]);
		Assert.True(path.Count - 1 >= depth[far]);
		for (int i = 1; i < path.Count; i++) Assert.Contains(path[i - 1], path[i].connectedCircles);

		// A path from a circle to itself is null.
		Assert.Null(play.general.DoAstar(start, start));
		// Another circle loses every link, always removing index 0, so no path can reach it.
		Circle lonely = play.general.circles.Find(c => c != start);
		while (lonely.connectedCircles.Count > 0) lonely.DisconnectFromConnectedCircleNr(0);
		Assert.Null(play.general.DoAstar(start, lonely));
	}

	[Fact]
	public void DifficultyGrowsWithDistanceAndTerrainsNeedTheirMinimum()
	{
		Play play = Play.NewGame("SizeM");
		GenerateMap map = play.general.generateMap;
		// GetDifficulty on the start gives 25 with a second argument of 0 and 625 with 40. The
		// boss circle gets seven times its value with 66.
		Assert.Equal(25f, map.GetDifficulty(play.Start, 0));
		Assert.Equal(625f, map.GetDifficulty(play.Start, 40));
		// The start circle uses the first terrain type.
		Assert.Same(play.general.manageContent.terrainTypes[0], play.Start.terrainType);
		Circle boss = play.general.bossCircle;
		Assert.NotSame(play.Start, boss);
		Assert.Equal(7 * map.GetDifficulty(boss, 66), boss.difficulty);
		foreach (Circle c in play.general.circles)
		{
			if (c == play.Start || c == boss) continue;
			// For every other circle, difficulty equals GetDifficulty with 0, richness is at least
			// the difficulty, and the terrain allows that difficulty.
			Assert.Equal(map.GetDifficulty(c, 0), c.difficulty);
			Assert.True(c.richness >= c.difficulty);
			Assert.True(c.difficulty >= c.terrainType.minCircleDifficultyToSpawnIn);
		}
	}

	[Fact]
	public void PricesAreCheckedForEveryResourceAndTakenAfterBuying()
	{
		Play play = Play.NewGame();
		ThingType knight = play.Type("Knight");
		play.Human.resources[1] = 600;
		play.Human.resources[2] = 299;
		Assert.Equal(0, play.general.HasResourcesToBuy(play.Human, knight));
		// With resource 2 short by one, Buy returns null and charges nothing.
		Assert.Null(play.general.generateMap.Buy(11, 11, knight, play.Start, null));
		Assert.Equal(600, play.Human.resources[1]);

		play.Human.resources[2] = 300;
		Assert.Equal(1, play.general.HasResourcesToBuy(play.Human, knight));
		Thing bought = play.general.generateMap.Buy(11, 11, knight, play.Start, null);
		Assert.Same(play.Human, bought.player);
		// Both balances end at 0, so the knight costs 600 of resource 1 and 300 of resource 2.
		Assert.Equal(0, play.Human.resources[1]);
		Assert.Equal(0, play.Human.resources[2]);
	}

	[Fact]
	public void PlacingNeedsADiscoveredCircleWithoutHostilesAndShiftKeepsTheType()
	{
		Play play = Play.NewGame();
		ThingType storehouse = play.Type("Storehouse");
		string start = "mouse " + Play.Coordinates(play.Start.currentPos.x, play.Start.currentPos.y - 3);
		// Holding left shift while building keeps the storehouse armed after the build.
		play.Run("hold left shift", "press Storehouse", start, "click left", "release left shift");
		Assert.Same(storehouse, play.UI.creatingThing.thingType);
		Assert.Equal(1, play.Start.HasThingOfPlayer(storehouse, play.Human));

		Circle next = play.Start.connectedCircles[0];
		next.WipeOutEverything();
		play.Make("Guard", next, 2);
		Circle hidden = play.general.circles.Find(c => c.isDiscovered == 0);
		foreach (Circle c in new[] { next, hidden })
			play.Run("mouse " + Play.Coordinates(c.currentPos.x, c.currentPos.y + 2), "click left");
		Assert.Equal(0, next.HasThingOfPlayer(storehouse, play.Human));
		Assert.Equal(0, hidden.HasThingOfPlayer(storehouse, play.Human));
		// The neighbour with a hostile guard and the undiscovered circle both refuse the build, so
		// wood stays at the 450 left after the one storehouse.
		Assert.Equal(450, play.Human.resources[0]);

		play.Run("click right");
		play.Human.resources[0] = 10;
		ThingButton button = System.Array.Find(Object.FindObjectsOfType<ThingButton>(), b => b.thingType == storehouse);
		// With only 10 wood, clicking the button cancels placement and logs feedback. After a
		// frame the button is disabled, and pressing it arms nothing.
		button.Click();
		Assert.Null(play.UI.creatingThing.thingType);
		Assert.Contains("Feedback: Not enough resources", play.log.ToString());
		play.Run("run 1", "press Storehouse");
		Assert.False(button.button.interactable);
		Assert.Null(play.UI.creatingThing.thingType);
	}

	[Fact]
	public void OnlyPlayerOnesFirstStorehouseUnlocksTheLockedTypes()
	{
		Play play = Play.NewGame();
		ThingType worker = play.Type("Worker");
		Assert.Equal(1, worker.locked);
		play.Make("Storehouse", Corner(play), 2);
		// Player 2's storehouse leaves Worker locked and leaves the single button in place.
		Assert.Equal(1, worker.locked);
		Assert.Single(Object.FindObjectsOfType<ThingButton>());

		play.Make("Storehouse", play.Start, 1);
		Assert.Equal(0, worker.locked);
		int buttons = Object.FindObjectsOfType<ThingButton>().Length;
		// The human's first storehouse unlocks the types and brings the buttons to 12, and a
		// second storehouse adds none.
		Assert.Equal(12, buttons);
		play.Make("Storehouse", play.Start, 1);
		Assert.Equal(buttons, Object.FindObjectsOfType<ThingButton>().Length);

		play.Run("press ShowIngameMenu", "press QuitAndShowFinish", "press RestartLevel", "run 1");
		// The lock flag sits on the shared ThingType objects, and restart sets it back.
		Assert.Equal(1, worker.locked);
		Assert.Single(Object.FindObjectsOfType<ThingButton>());
	}

	[Fact]
	public void DamageFlashesKnocksBackAndAKillCountsLootsAndFrags()
	{
		Play play = Play.NewGame();
		Circle corner = Corner(play);
		Thing tower = play.Make("Tower", corner, 1);
		Thing golem = play.Make("Golem", corner, 2, 1, 0);
		// The tower is disabled so that only the explicit TakeDamage calls hurt the golem.
		tower.enabled = false;
		Vector2 before = golem.currentPos;
		// Ten damage takes the 400 hp golem to 390. The tower gains xpForFight, the flash material
		// is swapped in and the health bar shows. Within 30 frames the knock-back pushes the golem
		// further along x, away from the tower.
		golem.TakeDamage(10, tower, 0, 0, tower.currentPos, 0.5f);
		Assert.Equal(390, golem.hp);
		Assert.Equal(golem.thingType.xpForFight, tower.xp);
		Assert.Same(tower.flashMaterial, golem.spriteRenderer.material);
		Assert.True(golem.healthBarGroup.activeSelf);
		play.Run("run 30");
		Assert.True(golem.currentPos.x > before.x);

		Player owner = play.general.players[2];
		for (int i = 0; i < 40; i++)
			play.Make("Golem", corner, 2).TakeDamage(1000, tower, 0, 0, tower.currentPos, 0);
		Assert.Equal(40, play.Human.thingsOfTypeFraggedEver[golem.thingType.id]);
		Assert.True(play.Human.resources[2] > 0);
		Assert.Equal(0, play.Human.resources[2] % 20);
		Assert.Equal(play.Human.resources[2] / 2, owner.resources[2]);
		Thing twice = play.Make("Golem", corner, 2);
		int golems = owner.thingsOfType[golem.thingType.id];
		// A second lethal hit on an already dead golem counts no frag and lowers the owner's golem
		// count only once.
		twice.TakeDamage(1000, tower, 0, 0, tower.currentPos, 0);
		twice.TakeDamage(1000, tower, 0, 0, tower.currentPos, 0);
		Assert.Equal(41, play.Human.thingsOfTypeFraggedEver[golem.thingType.id]);
		Assert.Equal(golems - 1, owner.thingsOfType[golem.thingType.id]);

		Thing necro = play.Make("Necro", corner, 2);
		Thing worker = play.Make("Worker", corner, 1);
		// A worker killed by a necro leaves the circle, and one zombie of the necro's owner
		// appears there.
		worker.TakeDamage(100, necro, 0, 0, necro.currentPos, 0);
		Assert.Single(corner.things, t => t.thingType.name == "Zombie" && t.player == owner);
		Assert.DoesNotContain(worker, corner.things);
	}

	[Fact]
	public void FightersPickTheBestTargetAndTheAttackedSideAnswers()
	{
		Play play = Play.NewGame();
		Circle corner = Corner(play);
		Thing archer = play.Make("Archer", corner, 2);
		Thing guard = play.Make("Guard", corner, 1);
		Thing worker = play.Make("Worker", corner, 1);
		play.Make("Storehouse", corner, 1);
		guard.enabled = worker.enabled = false;
		for (int i = 0; i < 100 && archer.targetThing == null; i++) play.Run("run 1");
		// With the guard and the worker idle, the archer picks the guard over the worker and the
		// storehouse.
		Assert.Same(guard, archer.targetThing);

		Thing zombie = play.Make("Zombie", corner, 2);
		Thing busy = play.Make("Knight", corner, 2);
		busy.targetThing = guard;
		zombie.enabled = busy.enabled = false;
		// A hit from the worker turns the idle zombie on the worker, while the knight already
		// fighting the guard keeps its target.
		zombie.TakeDamage(1, worker, 0, 0, worker.currentPos, 0);
		Assert.Same(worker, zombie.targetThing);
		Assert.Same(guard, busy.targetThing);
	}

	[Fact]
	public void ArrowsHitTheirTargetSplashAroundAndBurnAlongTheirLine()
	{
		Play play = Play.NewGame();
		Circle corner = Corner(play);
		Thing hit = play.Make("Golem", corner, 2, 3, 0);
		Thing near = play.Make("Golem", corner, 2, 3.5f, 0.5f);
		Thing away = play.Make("Golem", corner, 2, -3, 0);
		Thing wizard = play.Make("Wizard", corner, 1);
		foreach (Thing t in new[] { wizard, hit, near, away }) t.enabled = false;
		wizard.targetThing = hit;
		// All golems have 400 hp. The arrow hits the golem at (3, 0) and splashes the one half a
		// unit away, both ending at 365. The golem at (-3, 0) is untouched, and the arrow list
		// empties.
		wizard.CreateArrow(0, 0, wizard);
		play.Run("run 30");
		Assert.Equal(365, hit.hp);
		Assert.Equal(365, near.hp);
		Assert.Equal(400, away.hp);
		Assert.Empty(play.general.arrows);

		Thing dragon = play.Make("Dragon", corner, 1);
		Thing onLine = play.Make("Golem", corner, 2, -1.5f, 1);
		dragon.enabled = onLine.enabled = false;
		dragon.targetThing = away;
		// The dragon's shot at the far golem burns both the golem near its line and the target.
		dragon.CreateArrow(0, 0, dragon);
		play.Run("run 20");
		Assert.True(onLine.hp < 400);
		Assert.True(onLine.burnDuration > 0);
		Assert.True(away.burnDuration > 0);
	}

	[Fact]
	public void PoisonBurnAndFreezeStackByTheirStrongestPartsAndWaterQuenchesBurns()
	{
		Play play = Play.NewGame();
		Thing guard = play.Make("Guard", play.Start, 1);
		guard.ApplyPoison(10, 2, null);
		// Poison keeps the longer duration and the higher damage per second separately. Applying
		// (10, 2) and then (5, 4) gives a duration of 10 and 4 dps.
		guard.ApplyPoison(5, 4, null);
		Assert.Equal(10, guard.poisonDuration);
		Assert.Equal(4, guard.poisonDps);
		Thing tower = play.Find("Tower", 1);
		tower.ApplyPoison(10, 2, null);
		// The tower takes no poison.
		Assert.Equal(0, tower.poisonDuration);

		guard.ApplyBurn(3, 5, null);
		// Burn merges the same way: (3, 5) then (8, 2) gives a duration of 8 and 5 dps, and the
		// burn visual shows.
		guard.ApplyBurn(8, 2, null);
		Assert.Equal(8, guard.burnDuration);
		Assert.Equal(5, guard.burnDps);
		Assert.True(guard.visualBurn.activeSelf);

		guard.ApplyFreeze(5, 0.5f, null);
		// Freeze keeps the longer duration but the smaller factor, 0.5. That factor scales
		// cooldown, which drops by deltaTime × 0.5 in one frame.
		guard.ApplyFreeze(8, 0.8f, null);
		Assert.Equal(8, guard.freezeDuration);
		Assert.Equal(0.5f, guard.freezeFactor);
		guard.coolDown = 5;
		play.Run("run 1");
		Assert.Equal(5 - Time.deltaTime * 0.5f, guard.coolDown, 4);

		// After 520 frames all three effects have ended and reset, and poison and burn have cost
		// hp.
		play.Run("run 520");
		Assert.True(guard.hp < 300);
		Assert.Equal(0, guard.poisonDps);
		Assert.Equal(0, guard.burnDps);
		Assert.Equal(1, guard.freezeFactor);
		Assert.False(guard.visualBurn.activeSelf);

		play.Start.terrainType = play.general.manageContent.terrainTypes[1];
		// On the second terrain type, a new burn is cut to a duration of 0.3.
		guard.ApplyBurn(8, 2, null);
		Assert.Equal(0.3f, guard.burnDuration);
	}

	[Fact]
	public void CircleBonusesMultiplyAndDivideBackToNeutral()
	{
		Play play = Play.NewGame();
		var bonus = new List<Thing>();
		foreach (string type in new[] { "Circle healer", "Frenzy mage", "Mermaid Lord" })
			bonus.Add(play.Make(type, play.Start, 1));
		// Three bonus units bring the human's regen factor to 9 and cooldown factor to 0.85 ×
		// 0.75, while player 2 stays at 1.
		Assert.Equal(9, play.Start.realRegenFactors[1]);
		Assert.Equal(0.85f * 0.75f, play.Start.realCoolDownFactors[1], 5);
		Assert.Equal(1, play.Start.realRegenFactors[2]);
		// Destroying the units divides each factor back out to exactly 1.
		foreach (Thing t in bonus) t.Destroy(null);
		Assert.Equal(1, play.Start.realRegenFactors[1]);
		Assert.Equal(1, play.Start.realCoolDownFactors[1]);

		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		play.Make("Circle healer", play.Start, 1);
		play.Run("press ShowIngameMenu", "press SaveGame", "press ShowIngameMenu", "press LoadGame");
		// After a save and load, one circle healer gives 3 rather than a doubled bonus. Destroying
		// the loaded copy returns the factor to 1.
		Assert.Equal(3, play.Start.realRegenFactors[1]);
		play.Find("Circle healer", 1).Destroy(null);
		Assert.Equal(1, play.Start.realRegenFactors[1]);
	}

	[Fact]
	public void HealersHealFourTimesAsMuchWithNoHostilesNear()
	{
		Play play = Play.NewGame();
		foreach (Circle c in play.Start.connectedCircles) c.WipeOutEverything();
		Thing storehouse = play.Make("Storehouse", play.Start, 1);
		play.Make("Healer", play.Start, 1, storehouse.currentPos.x - play.Start.currentPos.x + 0.8f, storehouse.currentPos.y - play.Start.currentPos.y);
		// The healer stands 0.8 units to the right of the storehouse. Its first heal is 120 with
		// no hostiles near, and a quarter of that, 30, once an idle zombie stands in the
		// neighbouring circle.
		Assert.Equal(120, FirstHeal(play, storehouse));
		play.Make("Zombie", play.Start.connectedCircles[0], 2).enabled = false;
		Assert.Equal(30, FirstHeal(play, storehouse));
	}

	/// <summary>
	/// Sets hp to 100, runs up to 300 frames until hp first changes, and returns the gain.
	/// </summary>
	static float FirstHeal(Play play, Thing target)
	{
		target.hp = 100;
		for (int i = 0; i < 300 && target.hp == 100; i++) play.Run("run 1");
		return target.hp - 100;
	}

	[Fact]
	public void GatheringPrefersTheChosenResourceLeavesRubbleAndMultipliesDropOffs()
	{
		Play play = Play.NewGame();
		List<Thing> workers = play.Start.things.FindAll(t => t.thingType.name == "Worker");
		workers[1].enabled = false;
		Thing worker = workers[0];
		worker.targetThing = null;
		worker.carringResourceAmount = 0;
		worker.preferredResource = play.general.manageContent.resourceTypes[0];
		// With the other worker off, and this one empty-handed and preferring resource 0, its next
		// target is a tree.
		for (int i = 0; i < 100 && worker.targetThing == null; i++) play.Run("run 1");
		Thing tree = worker.targetThing;
		Assert.Equal("Tree", tree.thingType.name);

		tree.resourceAmountTotal = 5;
		// A tree holding 5 is used up, the worker carries all 5, and wood rubble remains.
		for (int i = 0; i < 100 && tree != null; i++) play.Run("run 10");
		Assert.True(tree == null);
		Assert.Equal(5, worker.carringResourceAmount);
		Assert.Contains(play.Start.things, t => t.thingType.name == "Wood rubble");

		play.Make("Profitable Storehouse", play.Start, 1);
		// With a Profitable Storehouse present, dropping off the 5 carried adds 6 wood.
		for (int i = 0; i < 100 && play.Human.resources[0] == 500; i++) play.Run("run 10");
		Assert.Equal(506, play.Human.resources[0]);
	}

	[Fact]
	public void ANecromancerRaisesItsResultsFromItsTarget()
	{
		Play play = Play.NewGame();
		Circle corner = Corner(play);
		Thing farm = play.Make("Farm", corner, 0, 1, 0);
		play.Make("Pumpkin necromancer", corner, 2);
		// Player 2's pumpkin necromancer destroys player 0's farm beside it and raises two
		// Pumpkin-Men for player 2.
		for (int i = 0; i < 100 && farm != null; i++) play.Run("run 10");
		Assert.True(farm == null);
		Assert.Equal(2, corner.things.FindAll(t => t.thingType.name == "Pumpkin-Man" && t.player.id == 2).Count);
	}

	[Fact]
	public void XpAtTheLastLevelHealsFullyInstead()
	{
		Play play = Play.NewGame();
		Thing tower = play.Find("Tower", 1);
		tower.hp = 10;
		// At the last level, GainXp returns 0 until xp reaches 100. It then returns 1, heals to
		// the full 150, zeroes xp and counts a level gained.
		Assert.Equal(0, tower.GainXp(99));
		Assert.Equal(99, tower.xp);
		Assert.Equal(1, tower.GainXp(1));
		Assert.Equal(150, tower.hp);
		Assert.Equal(0, tower.xp);
		Assert.Equal(1, play.Human.levelsGainedEver);
	}

	[Fact]
	public void ACircleHidesItsThingsAndShowsTheSameOnesAgain()
	{
		Play play = Play.NewGame();
		Circle circle = play.general.circles.Find(c => c.isDiscovered == 0);
		circle.Discover(0);
		var things = new List<Thing>(circle.things);
		// UnDiscover hides the circle and its things. Discovering it again shows the very same
		// things. Of the circle visual and the four connection visuals, one plus one per link must
		// be shown.
		circle.UnDiscover();
		Assert.False(circle.visualCircle.activeSelf);
		Assert.All(things, t => Assert.False(t.visualGroup.activeSelf));
		circle.Discover(0);
		Assert.Equal(things, circle.things);
		Assert.All(things, t => Assert.True(t.visualGroup.activeSelf));
		Assert.Equal(circle.connectedCircles.Count + 1, 5 - HiddenConnectionVisuals(circle));
	}

	/// <summary>
	/// Counts how many of the circle visual and its four direction visuals are inactive.
	/// </summary>
	static int HiddenConnectionVisuals(Circle c)
	{
		int hidden = 0;
		foreach (GameObject o in new[] { c.visualCircle, c.visualConnectionRight, c.visualConnectionUp, c.visualConnectionLeft, c.visualConnectionDown })
			if (!o.activeSelf) hidden++;
		return hidden;
	}

	[Fact]
	public void AllDiscoveredWithNoHostilesLeftIsVictory()
	{
		Play play = Play.NewGame();
		foreach (Circle c in play.general.circles) c.Discover(0);
		foreach (Thing t in play.general.allThings.ToArray())
			if (t.player != play.Human) t.Destroy(null);
		// With every circle discovered and every non-human thing destroyed, 260 frames bring
		// victory: result 1, the game paused and the victory screen shown.
		play.Run("run 260");
		Assert.Equal(1, play.general.levelFinishResult);
		Assert.Equal(1, play.general.isPaused);
		Assert.Equal("Victory! Try harder difficulty?", play.UI.finishedTitleText.text);
		Assert.True(play.UI.victoryButtons.activeSelf);
	}

	[Fact]
	public void NoDiscoveredCircleLeftIsDefeat()
	{
		Play play = Play.NewGame();
		play.Start.WipeOutEverything();
		// With the start circle wiped, the level is still running after 400 frames and ends in
		// defeat, result 0, by frame 550.
		play.Run("run 400");
		Assert.Equal(0, play.general.levelIsFinished);
		play.Run("run 150");
		Assert.Equal(1, play.general.levelIsFinished);
		Assert.Equal(0, play.general.levelFinishResult);
		Assert.Equal("You're dead. Try again?", play.UI.finishedTitleText.text);
		Assert.True(play.UI.defeatButtons.activeSelf);
	}

	[Fact]
	public void LoadNeedsASavesFolderAndRefusesForeignTypes()
	{
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Play play = Play.NewGame();
		List<Circle> circles = new List<Circle>(play.general.circles);
		// Loading without a Saves folder changes nothing.
		play.Run("press ShowIngameMenu", "press LoadGame");
		Assert.Equal(circles, play.general.circles);

		Directory.CreateDirectory("Saves");
		using (FileStream file = File.Create("Saves/savegame.sav"))
			new BinaryFormatter().Serialize(file, new System.Collections.Hashtable());
		// A file holding a BinaryFormatter Hashtable makes Load throw SerializationException. The
		// circles stay as they were and the loading flag stays off.
		Assert.Throws<SerializationException>(() => play.general.saving.Load());
		Assert.Equal(circles, play.general.circles);
		Assert.Equal(0, play.general.saving.loadingIsInProgress);
		// Opening the file again shows that Load left no handle open on it.
		File.Open("Saves/savegame.sav", FileMode.Open).Close();
	}
}
