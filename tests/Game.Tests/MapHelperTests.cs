/*
 * Checks the map helpers of Circle, GenerateMap, Thing and ManageUI, each on a new small game. The
 * helpers cover wiping a circle, dropping a random link, picking a wall side, finding a connection
 * near a point, testing free spots, querying things per player and making random colours. The
 * tests that wipe a circle run one frame afterwards, so that the destroyed things have left its
 * list before the next check.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Job 15: the map helpers, with the three slips of issue 4.</summary>
public class MapHelperTests
{
	[Fact]
	public void WipeOutEverythingRemovesEveryThingOfTheCircle()
	{
		Play play = Play.NewGame();
		List<Thing> things = new List<Thing>(play.Start.things);
		// The start circle holds more than its three starting units, so the wipe has other things
		// to remove as well.
		Assert.True(things.Count > 3);
		play.Start.WipeOutEverything();
		// Destruction lands after a frame. The saved references then compare equal to null.
		play.Run("run 1");
		Assert.Empty(play.Start.things);
		Assert.All(things, t => Assert.True(t == null));
	}

	[Fact]
	public void DisconnectARandomConnectionCanRemoveAnyLinkButKeepsTheMinimum()
	{
		Play play = Play.NewGame();
		// The test needs a circle with two or more links: the start circle if it has them,
		// otherwise the first circle that does.
		Circle circle = play.Start.connectedCircles.Count >= 2 ? play.Start : play.general.circles.Find(c => c.connectedCircles.Count >= 2);
		var removed = new HashSet<Circle>();
		for (int i = 0; i < 80; i++)
		{
			var before = new List<Circle>(circle.connectedCircles);
			// The call changes both ends of a link, so the lists of the circle and of every
			// neighbour are copied before each draw.
			var lists = new List<(Circle, List<Circle>, List<int>, List<Rect>)>();
			foreach (Circle c in before)
				lists.Add((c, new List<Circle>(c.connectedCircles), new List<int>(c.connectedCircleDirections), new List<Rect>(c.connectedCircleRects)));
			lists.Add((circle, before, new List<int>(circle.connectedCircleDirections), new List<Rect>(circle.connectedCircleRects)));
			circle.DisconnectARandomConnection(0);
			// The dropped neighbour is the one that is missing afterwards, and the link must be
			// gone from its side too.
			Circle gone = before.Find(c => !circle.connectedCircles.Contains(c));
			Assert.DoesNotContain(circle, gone.connectedCircles);
			removed.Add(gone);
			// Putting every copied list back restores the link, so each of the 80 draws starts
			// from the same graph.
			foreach ((Circle c, List<Circle> circles, List<int> directions, List<Rect> rects) in lists)
			{
				c.connectedCircles = circles;
				c.connectedCircleDirections = directions;
				c.connectedCircleRects = rects;
			}
		}
		// Every link must have been drawn at least once. With four links, the chance of missing
		// one is about 4 × 0.75^80, which is below one in a billion.
		Assert.Equal(circle.connectedCircles.Count, removed.Count);

		int count = circle.connectedCircles.Count;
		// When the minimum equals the current link count, nothing is removed.
		circle.DisconnectARandomConnection(count);
		Assert.Equal(count, circle.connectedCircles.Count);
	}

	[Fact]
	public void WallLocationFacesThePoint()
	{
		Play play = Play.NewGame();
		Circle circle = play.Start;
		float x = circle.currentPos.x, y = circle.currentPos.y;
		GenerateMap map = play.general.generateMap;
		// The wall lies 5 units from the centre on the side the point leans toward. A point at
		// (-3, +1) from the centre, mostly to the left, maps to the left wall.
		Assert.Equal(new Vector2(5, 0), map.WallLocationFromCircleAndPoint(circle, x + 3, y));
		Assert.Equal(new Vector2(0, 5), map.WallLocationFromCircleAndPoint(circle, x, y + 3));
		Assert.Equal(new Vector2(-5, 0), map.WallLocationFromCircleAndPoint(circle, x - 3, y + 1));
		Assert.Equal(new Vector2(0, -5), map.WallLocationFromCircleAndPoint(circle, x, y - 3));
	}

	[Fact]
	public void ConnectionCloseToPointFindsTheNearestWithinHalfACircle()
	{
		Play play = Play.NewGame();
		Connection connection = play.general.connections[0];
		GenerateMap map = play.general.generateMap;
		// A point half a unit off on both axes still finds the connection, while a point far
		// outside the map finds none.
		Assert.Same(connection, map.ConnectionCloseToPoint(connection.x + 0.5f, connection.y + 0.5f));
		Assert.Null(map.ConnectionCloseToPoint(-20, -20));
	}

	[Fact]
	public void IsFreePositionRefusesOccupiedSpotsAndSpotsOutsideTheCircle()
	{
		Play play = Play.NewGame();
		Thing worker = play.Find("Worker", 1);
		Thing other = play.Start.things.Find(t => t != worker);
		// A spot 0.2 units beside another thing counts as occupied, and a spot 4.6 units from the
		// centre counts as outside the circle.
		Assert.Equal(0, worker.IsFreePosition(other.currentPos.x + 0.2f, other.currentPos.y));
		Assert.Equal(0, worker.IsFreePosition(play.Start.currentPos.x + 4.6f, play.Start.currentPos.y));
		play.Start.WipeOutEverything();
		play.Run("run 1");
		// Once the circle is empty, a spot 4.4 units from the centre is free, so the edge lies
		// between 4.4 and 4.6.
		Assert.Equal(1, worker.IsFreePosition(play.Start.currentPos.x + 4.4f, play.Start.currentPos.y));
	}

	[Fact]
	public void CircleQueriesFindThingsByPlayerTypeAndConnection()
	{
		Play play = Play.NewGame();
		Circle circle = play.Start;
		// The human has things and a tower here but no storehouse yet, and player 2 has nothing.
		Assert.Equal(1, circle.HasPlayersThings(play.Human));
		Assert.Equal(0, circle.HasPlayersThings(play.general.players[2]));
		Assert.Equal(1, circle.HasThingOfPlayer(play.Type("Tower"), play.Human));
		Assert.Equal(0, circle.HasThingOfPlayer(play.Type("Tower"), play.general.players[2]));
		Assert.Equal(0, circle.HasThingOfPlayer(play.Type("Storehouse"), play.Human));

		Connection connection = circle.connections[0];
		Thing guard = play.Make("Guard", circle, 2);
		guard.transform.position = new Vector3(connection.x, connection.y, 0);
		guard.currentPos = connection.currentPos;
		// A player 2 guard on the connection is found as hostile to the human within distance 1.
		// For player 2 itself the guard is not hostile, so the query returns null.
		Assert.Same(guard, circle.HostileMobilesAndBuildingsNearConnection(play.Human, connection, 1));
		Assert.Null(circle.HostileMobilesAndBuildingsNearConnection(play.general.players[2], connection, 1));
	}

	[Fact]
	public void RandomColorIsOpaqueWithChannelsInRange()
	{
		for (int i = 0; i < 20; i++)
		{
			// Over 20 draws, each colour must be fully opaque with every channel between 0 and 1.
			Color color = ManageUI.RandomColor();
			Assert.Equal(1, color.a);
			Assert.InRange(color.r, 0, 1);
			Assert.InRange(color.g, 0, 1);
			Assert.InRange(color.b, 0, 1);
		}
	}
}
