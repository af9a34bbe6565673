/*
 * Builds and tears down the playing map. GenerationProcess lays a square grid of circles through
 * CreateCircle, picks a start circle and a distant boss circle, scores every other circle with
 * GetDifficulty and GetRandomTerrainType, links neighbours through CreateInitialConnections and
 * places the player's first things with CreateThing. All map state sits in lists on the shared
 * General component (circles, connections, allThings); the creation helpers append to these lists
 * and RemoveAllGameObjects empties them. startPos must be set before difficulties are scored, and
 * ListConnectionsForCircles runs only after every connection exists. Connection is the runtime
 * link between two circles, and ConnectionData stores one as list indices for saving.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateMap : MonoBehaviour
{
	public GameObject thingsGroup;
	public GameObject prefThing;
	public GameObject prefCircle;
	public GameObject prefSplashEffect;

	public int mapWidth;
	public int mapHeight;

	private GameObject manager;
	private General general;
	private ManageContent manageContent;
	private ManageUI manageUI;


	/// <summary>
	/// Caches the components of the object named "Manager"; every other method dereferences these
	/// references.
	/// </summary>
	void Awake() 
	{ 
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageContent = manager.GetComponent<ManageContent>();
		manageUI = manager.GetComponent<ManageUI>();
	}


	/// <summary>
	/// Generates a map sized by general.mapSize; it appends to general.circles and
	/// general.connections without clearing them, and RemoveAllGameObjects is what empties them.
	/// </summary>
	public void GenerationProcess()
	{
		int x;
		int y;
		TerrainType terrainType;
		float tdifficulty;
		float trichness;
		Vector2 mapPosition;
		int terrainTypeIdMetal = -1;
		int terrainTypeIdStone = -1;

		mapWidth = general.mapSize;
		mapHeight = general.mapSize;

		for(y = 0; y < mapWidth; y++)
		{
			for(x = 0; x < mapHeight; x++)
			{
				// The grid step is circleSizeInNodes + halfConnectionLength; with 4 and 2, grid
				// indices y=2, x=1 give the position (12, 6) before CreateCircle snaps it with
				// ToGrid.
				mapPosition.x = y * (general.circleSizeInNodes + general.halfConnectionLength);
				mapPosition.y = x * (general.circleSizeInNodes + general.halfConnectionLength);

				// Every circle starts with the first terrain type and the minimum base richness as
				// both difficulty and richness; the scoring loop below overwrites these for all
				// circles except the start and boss circles.
				CreateCircle(mapPosition.x, mapPosition.y, manageContent.terrainTypes[0], general.circleBaseRichnessMin, general.circleBaseRichnessMin, 0);
			}
		}

		// Retry budget for the random picks below, e.g. 250 attempts on a 5x5 map; when it runs
		// out the last pick is kept and a message is logged.
		int tsafety = 10 * general.mapSize * general.mapSize;

		// This is the float overload of Random.Range, so flooring a value in [0, Count - 0.001]
		// gives an index from 0 to Count - 1; 25 circles yield 0..24.
		general.playerStartCircle = general.circles[Mathf.RoundToInt(Mathf.Floor(Random.Range(0, general.circles.Count - 0.001f)))];

		if(general.mapSize > 2)
		{
			// Rejects circles whose centre lies within circleSizeInNodes of the grid's outer edge,
			// so the start is on an inner ring; a size 2 map has no inner circle, which is why the
			// check is skipped there.
			while(general.playerStartCircle.currentPos.x < general.circleSizeInNodes || 
				  general.playerStartCircle.currentPos.x > (mapWidth - 1) * (general.circleSizeInNodes + general.halfConnectionLength) - general.circleSizeInNodes ||
				  general.playerStartCircle.currentPos.y < general.circleSizeInNodes ||
				  general.playerStartCircle.currentPos.y > (mapHeight - 1) * (general.circleSizeInNodes + general.halfConnectionLength) - general.circleSizeInNodes)
			{
				general.playerStartCircle = general.circles[Mathf.RoundToInt(Mathf.Floor(Random.Range(0, general.circles.Count - 0.001f)))];
				tsafety--;
				if(tsafety <= 0)
				{
					Debug.Log("Failed to find start circle");
					break;
				}
			}
		}

		general.playerStartCircle.terrainType = manageContent.terrainTypes[0];
		general.playerStartCircle.RefreshWithTerrainType();

		// Set before the scoring loop, because GetDifficulty with a zero override measures
		// distance from startPos.
		general.startPos = general.playerStartCircle.currentPos;

		tsafety = 10 * general.mapSize * general.mapSize;

		// The boss is redrawn until it differs from the start and lies at least half the map's
		// span away, e.g. 6 * 0.5 * 5 = 15 units on a 5x5 map with a step of 6; a size 2 map skips
		// this, so the boss may land on the start circle.
		general.bossCircle = general.circles[Mathf.RoundToInt(Mathf.Floor(Random.Range(0f, general.circles.Count - 0.001f)))];

		// Prevent boss circle from being too close to the start circle
		while(general.mapSize > 2 && (general.playerStartCircle == general.bossCircle ||
			Vector2.Distance(general.bossCircle.currentPos, general.playerStartCircle.currentPos) < (general.circleSizeInNodes + general.halfConnectionLength) * 0.5 * general.mapSize))
		{
			general.bossCircle = general.circles[Mathf.RoundToInt(Mathf.Floor(Random.Range(0f, general.circles.Count - 0.001f)))];
			tsafety--;
			if(tsafety <= 0)
			{
				Debug.Log("Failed to find boss circle");
				break;
			}
		}


		// The boss is scored as if it sat exactly at that minimum distance, then scaled by
		// bossDifficultyMultiplier, so its difficulty does not depend on where it actually landed.
		float tdistance = (general.circleSizeInNodes + general.halfConnectionLength) * 0.5f * general.mapSize;

		general.bossCircle.difficulty = general.bossDifficultyMultiplier * GetDifficulty(general.bossCircle, tdistance);

		foreach(Circle tcircle in general.circles)
		{
			if(tcircle != general.playerStartCircle && tcircle != general.bossCircle)
			{
				tdifficulty = GetDifficulty(tcircle, 0);
				// Richness is a random 50 to 200 but never below the circle's difficulty;
				// difficulty 300 gives richness 300.
				trichness = Mathf.Max(tdifficulty, Random.Range(50f, 200f));
				// Can be null when no terrain type passes its rarity and difficulty test.
				terrainType = GetRandomTerrainType(tdifficulty);

				tcircle.difficulty = tdifficulty;
				tcircle.richness = trichness;

				tcircle.terrainType = terrainType;
				tcircle.RefreshWithTerrainType();
			}
		}


		// Runs only after all positions are final, since both the neighbour test and the
		// connection midpoints read circle positions.
		CreateInitialConnections();


		for(x = 0; x < 2; x++)
		{
			// Places two things of the first thing type for players[1] at the start circle's
			// centre, counted in the player's lists like any other created thing.
			CreateThing(general.playerStartCircle.transform.position.x, general.playerStartCircle.transform.position.y, manageContent.thingTypes[0], general.playerStartCircle, general.players[1], null, 0);
		}

		general.playerStartCircle.RemoveHostiles();

		manageUI.CameraToCircle(general.playerStartCircle);
	}


	/// <summary>
	/// Draws a random remaining candidate and accepts it when a roll between 0 and its rarity is
	/// under 1 and the circle difficulty reaches the type's minimum; otherwise the candidate is
	/// dropped, so each type is tried at most once per call. A rarity of 4 passes about one roll in
	/// four.
	/// </summary>
	TerrainType GetRandomTerrainType(float tdifficulty)
	{
		// Works on a copy so the removals below never touch manageContent.terrainTypes.
		List<TerrainType> possibleTerrainTypes = new List<TerrainType>(manageContent.terrainTypes);

		while(possibleTerrainTypes.Count > 0)
		{
			int terrainTypesListIndex = Mathf.RoundToInt(Mathf.Floor(Random.Range(0, possibleTerrainTypes.Count - 0.01f)));

			if(Random.Range(0f, possibleTerrainTypes[terrainTypesListIndex].rarity) < 1 && possibleTerrainTypes[terrainTypesListIndex].minCircleDifficultyToSpawnIn <= tdifficulty)
			{
				return possibleTerrainTypes[terrainTypesListIndex];
			}
			else
			{
				possibleTerrainTypes.RemoveAt(terrainTypesListIndex);
			}
		}

		Debug.Log("Failed to find terrain type");
		return null;	// We didn't find any terrain, so return null
	}


	/// <summary>
	/// Computes (0.1 * distance + 1) to the power difficultyProgressionPower, doubles it, floors it
	/// at circleBaseDifficultyMin, multiplies it by general.difficulty and rounds it. Distance 10
	/// with power 2 gives 2 * 4 = 8, which becomes 16 on difficulty 2 if the minimum is at most 8.
	/// A zero override means the real distance is used.
	/// </summary>
	public float GetDifficulty(Circle tcircle, float OverWriteDistance)
	{
		float tdifficulty;
		float tdistance;
		if(OverWriteDistance == 0)
		{
			tdistance = Vector2.Distance(tcircle.currentPos, general.startPos);
		}
		else
		{
			tdistance = OverWriteDistance;
		}
		tdistance = (float)Mathf.Pow(0.1f * tdistance + 1f, general.difficultyProgressionPower);
		tdifficulty = 2 * tdistance;
		tdifficulty = Mathf.Max(general.circleBaseDifficultyMin, tdifficulty);
		tdifficulty *= general.difficulty;
		tdifficulty = Mathf.Round(tdifficulty);

		
		return(tdifficulty);
	}



	/// <summary>
	/// Destroys the arrows, things, circles and thing buttons of the current map and empties
	/// general's lists; connections are plain objects, so only their list is cleared.
	/// </summary>
	public void RemoveAllGameObjects()
	{
		// Remove all game objects
			
		List<GameObject> allArrowGameObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
		
		for(int x = 0; x < allArrowGameObjects.Count; x++)
		{
			Destroy(allArrowGameObjects[x].gameObject);
		}

		for(int x = 0; x < general.allThings.Count; x++)
		{
			Destroy(general.allThings[x].gameObject);
		}
		general.allThings.Clear();
		
		for(int x = 0; x < general.circles.Count; x++)
		{
			Destroy(general.circles[x].gameObject);
		}
		general.circles.Clear();
		
		List<ThingButton> tallThingButtons = new List<ThingButton>(manageUI.thingButtonsGroup.GetComponentsInChildren<ThingButton>());
		
		for(int x = 0; x < tallThingButtons.Count; x++)
		{
			Destroy(tallThingButtons[x].gameObject);
		}

		general.connections.Clear();

	}


	/// <summary>
	/// The thing is placed at the connection's midpoint when a connection is given, otherwise at
	/// (xx, yy), and is registered with the circle, general.allThings and the owning player.
	/// thingsOfType is indexed by type id, and thingsOfTypeCreatedEver is not raised while a save
	/// is loading.
	/// </summary>
	public Thing CreateThing(float xx, float yy, ThingType tthingType, Circle tcircle, Player tplayer, Connection tconnection, int ignoreFreePlaceFinding)
	{
		Vector3 tpos;
		if(tconnection == null)
		{
			tpos = new Vector3(xx, yy, 0);
		}
		else
		{
			tpos = new Vector3(tconnection.x, tconnection.y, 0);
		}

		GameObject tthing = Instantiate(prefThing, tpos, Quaternion.identity) as GameObject;
		tthing.transform.SetParent(thingsGroup.transform);
		Thing tthingscript = tthing.GetComponent<Thing>();

		if(!tcircle.things.Contains(tthingscript))
		{
			tcircle.things.Add(tthingscript);
		}

		tthingscript.Init(tthingType, tcircle, tplayer, tconnection, ignoreFreePlaceFinding);

		if(!general.allThings.Contains(tthingscript))
		{
			general.allThings.Add(tthingscript);
		}
		
		tplayer.things.Add(tthingscript);

		tplayer.thingsOfType[tthingType.id]++;

		if(general.saving.loadingIsInProgress == 0)
		{
			tplayer.thingsOfTypeCreatedEver[tthingType.id]++;
		}

		return(tthingscript);
	}


	/// <summary>
	/// The position is snapped with general.ToGrid, and the circle joins general.circles before
	/// Init, so its index there is its creation order, the index ConnectionData saves.
	/// </summary>
	public Circle CreateCircle(float xx, float yy, TerrainType tterrainType, float tdifficulty, float trichness, int dontUnDiscover)
	{
		Vector3 tpos = new Vector3(general.ToGrid(xx), general.ToGrid(yy), 0);

		GameObject tcircle = Instantiate(prefCircle, tpos, Quaternion.identity) as GameObject;
		tcircle.transform.SetParent(thingsGroup.transform);
		Circle tcirclescript = tcircle.GetComponent<Circle>();
		
		general.circles.Add(tcirclescript);

		tcirclescript.Init(tterrainType, tdifficulty, trichness, dontUnDiscover);

		return(tcirclescript);
	}


	public SplashEffect CreateSplashEffect(float xx, float yy, ThingType tthingType)
	{
		Vector3 tpos = new Vector3(xx, yy, 0);
		
		GameObject tsplasheffect = Instantiate(prefSplashEffect, tpos, Quaternion.identity) as GameObject;
		tsplasheffect.transform.SetParent(thingsGroup.transform);
		SplashEffect tsplasheffectscript = tsplasheffect.GetComponent<SplashEffect>();
		
		tsplasheffectscript.Init(tthingType);
		
		return(tsplasheffectscript);		
	}


	/// <summary>
	/// Succeeds only for players[1] when HasResourcesToBuy returns 1; the thing is created first
	/// and the cost is removed afterwards; otherwise it returns null and changes nothing.
	/// </summary>
	public Thing Buy(float xx, float yy, ThingType tthingType, Circle tcircle, Connection destinationConnection)
	{
		if(general.HasResourcesToBuy(general.players[1], tthingType) == 1)
		{
			Thing tthingscript = CreateThing(xx, yy, tthingType, tcircle, general.players[1], destinationConnection, 0);

			general.RemoveResourcesForBuying(general.players[1], tthingType);

			return(tthingscript);
		}
		else
		{
			return(null);
		}
	}


	/// <summary>
	/// PointDirection gives a direction code, and the switch shifts half a circle size toward +x
	/// for 0, +y for 1, -x for 2 and -y for 3; with size 8 and a point to the right the result is
	/// (4, 0), and any other code gives (0, 0).
	/// </summary>
	public Vector2 WallLocationFromCircleAndPoint(Circle tcircle, float xx, float yy)
	{
		int tdirection;
		float tshiftedx;
		float tshiftedy;
		
		tdirection = General.PointDirection(tcircle.transform.position.x, tcircle.transform.position.y, xx, yy);
		
		tshiftedx = 0;
		tshiftedy = 0;
		
		
		switch(tdirection)
		{
		case 0:
			tshiftedx = general.circleSizeInNodes / 2;
			break;
		case 1:
			tshiftedy = general.circleSizeInNodes / 2;
			break;
		case 2:
			tshiftedx = -general.circleSizeInNodes / 2;
			break;
		case 3:
			tshiftedy = -general.circleSizeInNodes / 2;
			break;
		}
		
		
		return(new Vector2(tshiftedx, tshiftedy));	// To be translated by circle position
	}

	/// <summary>
	/// Returns 1 only for two different circles within 1.2 circle sizes that are not already linked
	/// in either order, and 0 otherwise.
	/// </summary>
	public int ValidForNewConnection(Circle c1, Circle c2)
	{
		if(c1 == c2)
		{
			return(0);
		}

		// Object too far away
		if(Vector2.Distance(c1.currentPos, c2.currentPos) > 1.2 * general.circleSizeInNodes)
		{
			return(0);
		}



		foreach(Connection tconnection in general.connections)	// Same connection
		{
			if(
				(tconnection.circle1 == c1 && tconnection.circle2 == c2) ||
				(tconnection.circle2 == c1 && tconnection.circle1 == c2)
				)
			{
				return(0);
			}
		}

		return(1);
	}


	/// <summary>
	/// For each circle, gathers at most four other circles within 1.2 circle sizes and then makes
	/// up to four link attempts. A pick that fails ValidForNewConnection stays in the list, so that
	/// attempt is spent. All links are owned by players[2] and carry no thing.
	/// </summary>
	public void CreateInitialConnections()
	{
		List<Circle> nearbyCircles = new List<Circle>();
		int tconnectionscount;

		foreach(Circle tcircle in general.circles)
		{
			nearbyCircles.Clear();

			foreach(Circle tcircle2 in general.circles)
			{
				if(tcircle != tcircle2)	// Circle itself
				{
					if(Vector2.Distance(tcircle.currentPos, tcircle2.currentPos) <= 1.2 * general.circleSizeInNodes)
					{
						nearbyCircles.Add(tcircle2);
					}
				}

				if(nearbyCircles.Count >= 4)
				{
					break;
				}
			}

			tconnectionscount = ConnectionsWithCircle(tcircle);

			for(int x = 0; x < 4; x++)
			{
				if(nearbyCircles.Count <= 0)
				{
					break;
				}

				// Random.Range with int arguments excludes its upper bound, so a circle with no
				// links always tries, one with 1 link never stops here, and one with 3 links stops
				// two times in three.
				if(tconnectionscount > 0 && Random.Range(0, tconnectionscount) > 0.1)
				{
					break;
				}

				int tid = Mathf.RoundToInt(Mathf.Floor(Random.Range(0, nearbyCircles.Count - 0.01f)));

				if(ValidForNewConnection(tcircle, nearbyCircles[tid]) == 1)
				{
					CreateConnection(tcircle, nearbyCircles[tid], null, general.players[2]);
					nearbyCircles.RemoveAt(tid);

					tconnectionscount++;
				}
			}


		}

		// Runs once, after all links exist, because it appends each link to both circles' lists; a
		// second call would add them twice.
		ListConnectionsForCircles();
	}


	/// <summary>
	/// Registers the link in general.connections and in both circles, and can put a thing of the
	/// given type on its midpoint, listed on c1. rectEntire is a 2 by 2 square centred on the
	/// midpoint, and rectC1 and rectC2 are its halves on the c1 and c2 sides: for a horizontal link
	/// with c1 on the left and midpoint (10, 5), rectC1 spans x 9 to 10 and rectC2 spans x 10 to
	/// 11, both over y 4 to 6.
	/// </summary>
	public Connection CreateConnection(Circle c1, Circle c2, ThingType tthingType, Player tplayer)
	{
		Connection tconnection = new Connection(c1, c2);


		general.connections.Add(tconnection);
		c1.connections.Add(tconnection);
		c2.connections.Add(tconnection);
		
		if(tthingType != null)
		{
			tconnection.thing = CreateThing(0, 0, tthingType, c1, tplayer, tconnection, 0);
		}

		int direction = General.PointDirection(c1.transform.position.x, c1.transform.position.y, c2.transform.position.x, c2.transform.position.y);
		if(direction == 0 || direction == 2)
		{
			tconnection.isHorisontal = 1;
		}

		float tcirclesize = 2;

		tconnection.rectEntire = new Rect(new Vector2(tconnection.x - 1, tconnection.y - 1), new Vector2(tcirclesize, tcirclesize));
		if(tconnection.isHorisontal == 1)
		{
			if(c1.currentPos.x < c2.currentPos.x)
			{
				tconnection.rectC1 = new Rect(new Vector2(tconnection.x - 1, tconnection.y - 1), new Vector2(tcirclesize * 0.5f, tcirclesize));
				tconnection.rectC2 = new Rect(new Vector2(tconnection.x, tconnection.y - 1), new Vector2(tcirclesize * 0.5f, tcirclesize));
			}
			else
			{
				tconnection.rectC1 = new Rect(new Vector2(tconnection.x, tconnection.y - 1), new Vector2(tcirclesize * 0.5f, tcirclesize));
				tconnection.rectC2 = new Rect(new Vector2(tconnection.x - 1, tconnection.y - 1), new Vector2(tcirclesize * 0.5f, tcirclesize));
			}
		}
		else
		{
			if(c1.currentPos.y < c2.currentPos.y)
			{
				tconnection.rectC1 = new Rect(new Vector2(tconnection.x - 1, tconnection.y - 1), new Vector2(tcirclesize, tcirclesize * 0.5f));
				tconnection.rectC2 = new Rect(new Vector2(tconnection.x - 1, tconnection.y), new Vector2(tcirclesize, tcirclesize * 0.5f));
			}
			else
			{
				tconnection.rectC1 = new Rect(new Vector2(tconnection.x - 1, tconnection.y), new Vector2(tcirclesize, tcirclesize * 0.5f));
				tconnection.rectC2 = new Rect(new Vector2(tconnection.x - 1, tconnection.y - 1), new Vector2(tcirclesize, tcirclesize * 0.5f));
			}

		}

		
		return(tconnection);
	}


	/// <summary>
	/// Scans every link, so the cost grows with the total number of links.
	/// </summary>
	public int ConnectionsWithCircle(Circle tcircle)
	{
		int tcount = 0;

		foreach(Connection tconnection in general.connections)
		{
			if(ConnectionHasCircle(tconnection, tcircle) == 1)
			{
				tcount++;
			}
		}

		return(tcount);
	}


	/// <summary>
	/// For each link, circle1 gets circle2, the direction toward it and rectC1, and circle2 gets
	/// the mirrored data and rectC2, so each circle's three lists stay index-aligned;
	/// HideNonExistingConnectionVisuals is then called on every circle.
	/// </summary>
	public void ListConnectionsForCircles()
	{
		int tdirection;

		foreach(Connection tconnection in general.connections)
		{
			tdirection = General.PointDirection(tconnection.circle1.transform.position.x, tconnection.circle1.transform.position.y, tconnection.circle2.transform.position.x, tconnection.circle2.transform.position.y);
			int tdirection2 = General.PointDirection(tconnection.circle2.transform.position.x, tconnection.circle2.transform.position.y, tconnection.circle1.transform.position.x, tconnection.circle1.transform.position.y);

			tconnection.circle1.connectedCircles.Add(tconnection.circle2);
			tconnection.circle1.connectedCircleDirections.Add(tdirection);
			tconnection.circle1.connectedCircleRects.Add(tconnection.rectC1);
			
			tconnection.circle2.connectedCircles.Add(tconnection.circle1);
			tconnection.circle2.connectedCircleDirections.Add(tdirection2);
			tconnection.circle2.connectedCircleRects.Add(tconnection.rectC2);
			

		}


		foreach(Circle tcircle in general.circles)
		{
			tcircle.HideNonExistingConnectionVisuals();
		}
	}


	public int ConnectionHasCircle(Connection tconnection, Circle tcircle)
	{
		if(tconnection.circle1 == tcircle)
		{
			return(1);
		}
		if(tconnection.circle2 == tcircle)
		{
			return(1);
		}
		return(0);
	}


	/// <summary>
	/// Logs a message and returns null for a missing or identical pair; otherwise it searches only
	/// c1's own list and returns null when the two are not linked.
	/// </summary>
	public Connection ConnectionBetweenCircles(Circle c1, Circle c2)
	{
		if(c1 == null || c2 == null)
		{
			Debug.Log("Connection Between Circles, c1: " + c1 + " c2: " + c2);
			return(null);
		}

		if(c1 == c2)
		{
			Debug.Log("c1 = c2");
			return(null);
		}

		foreach(Connection tconnection in c1.connections)
		{
			if(ConnectionHasCircle(tconnection, c2) == 1)
			{
				return(tconnection);
			}
		}

		return(null);
	}


	/// <summary>
	/// Returns the link whose midpoint is nearest to (xx, yy) while lying closer than half a circle
	/// size, or null if none does.
	/// </summary>
	public Connection ConnectionCloseToPoint(float xx, float yy)
	{
		Connection tconnection = null;
		Vector2 tpos = new Vector2(xx, yy);
		float tdist = general.circleSizeInNodes / 2;
		float td;

		foreach(Connection tconnection2 in general.connections)
		{
			td = Vector2.Distance(tpos, tconnection2.currentPos);
			if(td < tdist)
			{
				tdist = td;
				tconnection = tconnection2;
			}
		}

		return(tconnection);
	}


}


/// <summary>
/// A link between two circles; x, y and currentPos hold the midpoint of the two circles' transforms
/// and are fixed at construction.
/// </summary>
public class Connection
{
	public int isHorisontal;	// Otherwise vertical

	public float x;
	public float y;
	public Vector2 currentPos;

	public Rect rectEntire;
	public Rect rectC1;
	public Rect rectC2;

	public Vector2 circle1Point;	// Relative points
	public Vector2 circle2Point;

	public Circle circle1;
	public Circle circle2;

	public Thing thing;

	public Connection(Circle tcircle1, Circle tcircle2)
	{
		circle1 = tcircle1;
		circle2 = tcircle2;

		thing = null;

		isHorisontal = 0;

		x = (tcircle1.transform.position.x + tcircle2.transform.position.x) / 2;
		y = (tcircle1.transform.position.y + tcircle2.transform.position.y) / 2;
		currentPos = new Vector2(x, y);

		circle1Point = currentPos + General.TranslateTowardsPoint(circle2.currentPos, circle1.currentPos, 1f);
		circle2Point = currentPos + General.TranslateTowardsPoint(circle1.currentPos, circle2.currentPos, 1f);

	}
}

/// <summary>
/// Save form of a link, storing its circles and thing as indices into general.circles and
/// general.allThings, which stay meaningful only while those lists keep their order.
/// </summary>
[System.Serializable]
public class ConnectionData
{
	public int id;
	public float x;
	public float y;
	public int circle1Id;
	public int circle2Id;

	public int thingId;


	/*
	 * Initialization function for savings
	 * 
	 */
	public ConnectionData(int tid)
	{
		id = tid;
	}
	/// <summary>
	/// id must be a valid index into general.connections; IndexOf returns -1 for any value not in
	/// the list.
	/// </summary>
	public void Refresh()
	{
		General tgeneral = GameObject.Find("Manager").GetComponent<General>();

		Connection tconnection = tgeneral.connections[id];

		x = tgeneral.connections[id].x;
		y = tgeneral.connections[id].y;
		circle1Id = tgeneral.circles.IndexOf(tconnection.circle1);
		circle2Id = tgeneral.circles.IndexOf(tconnection.circle2);

		thingId = tgeneral.allThings.IndexOf(tconnection.thing);
	}


}
