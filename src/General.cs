/*
 * Holds the shared game state on the Manager object: the tuning constants, plus the lists of
 * circles, things, arrows, players and connections. Awake sets the constants, caches the sibling
 * managers and starts the game paused. StartGame clears the previous game, creates players,
 * relocks thing types, generates the map, builds the in-game UI and unpauses. While unpaused,
 * Update adds to the level time and checks for victory every 5 seconds. Player 1 is treated as the
 * side that must clear the map.
 */
using System.Collections.Generic;
using UnityEngine;

public class General : MonoBehaviour {

    public List<Thing> allThings = new List<Thing>();
    public int debug;
    public int cheatMode;
    public int nodeSize;
    public int circleSizeInNodes;
    public int halfConnectionLength;
    public int vspeedLimit;
    public int levelInitDone;
    public int roomWidth;
    public int playersNr;
    public int startWood;
    public int startFood;
    public int startGold;
    public int startDiamonds;
    public int testResources;
    public float workdDistance;
    public float gravityConstant;
    public List<Circle> circles = new List<Circle>();
    public float circleRefreshTimer;
    public int layerNrBuildings;
    public int layerNrMobiles;
    public float meleeRange;
    public float moveAgainToTargetTimer;
    public float timeBeforeCircleUnDiscoversItself;
    public float difficultyVariationMin, difficultyVariationMax;
    public int isPaused;
    public float levelDuration;
    public float difficulty;
    public float difficultyProgressionPower;
    public float circleBaseDifficultyMin;
    public float circleBaseRichnessMin;
    public float speedMax;
    public float slowTimer;
    public int levelIsFinished;
    public int levelFinishResult;
    public int harvestingMultiplier;
    public float bossDifficultyMultiplier;

    public ManageUI manageUI;
    public ManageContent manageContent;
    public GenerateMap generateMap;
    public AStar aStar;
    public Saving saving;

    public int mapSize;
    public Vector2 startPos;
    public Circle playerStartCircle;
    public Circle bossCircle;
    public float cameraDistance;
    public List<Arrow> arrows = new List<Arrow>();
    public List<Player> players = new List<Player>();
    public List<Connection> connections = new List<Connection>();

    void Awake () {
        Debug.Log("Notes");
        debug = 1;
        testResources = 0;
        cheatMode = 0;
        nodeSize = 128;
        circleSizeInNodes = 10;
        halfConnectionLength = 1;
        // With nodeSize 128 this is 32.
        vspeedLimit = nodeSize/4;
        levelInitDone = 0;
        gravityConstant = 0.01f;
        roomWidth = 500;
        workdDistance = 1.2f;
        playersNr = 3;
        // testResources was set to 0 just above, so play starts with 500 wood, 500 food, 0 gold
        // and 0 diamonds.
        startWood = 500 + testResources;
        startFood = 500 + testResources;
        startGold = 0 + testResources;
        startDiamonds = 0 + testResources;
        circleRefreshTimer = 0.1f;
        layerNrBuildings = 23;
        layerNrMobiles = 26;
        meleeRange = 1.2f;
        moveAgainToTargetTimer = 1.0f;
        timeBeforeCircleUnDiscoversItself = 10f;
        levelDuration = 0f;
        difficulty = 1f;
        difficultyProgressionPower = 4f;
        circleBaseDifficultyMin = 50f;
        circleBaseRichnessMin = 250f;
        difficultyVariationMin = 0.5f;
        difficultyVariationMax = 1f;
        // Starting paused keeps this Update, and every other Update that checks isPaused, idle
        // until StartGame runs.
        isPaused = 1;
        mapSize = 5;
        speedMax = 1.0f;
        slowTimer = 0f;
        harvestingMultiplier = 5;
        bossDifficultyMultiplier = 7f;

        manageUI = GetComponent<ManageUI>();
        manageContent = GetComponent<ManageContent>();
        generateMap = GetComponent<GenerateMap>();
        aStar = GetComponent<AStar>();
        saving = GetComponent<Saving>();
    }
	
    public void StartGame() {
        // Must run before CreatePlayers, because CreatePlayers appends to the players list instead
        // of replacing it.
        CleanLastGameStuff();
        levelDuration = 0f;
        levelIsFinished = 0;
        levelFinishResult = 0;
        CreatePlayers();
        LockThingTypes();
        generateMap.GenerationProcess();
        manageUI.CreateInGameButtons();
        manageUI.HideAllMenus();
        manageUI.inGameUI.SetActive(true);
        manageUI.CameraDistanceReset();
        // Unpausing comes last, so the paused Updates resume only after the map and UI exist.
        isPaused = 0;
    }

    void CleanLastGameStuff() {
        generateMap.RemoveAllGameObjects();
        RemovePlayers();
    }

    void Update () {
        if (isPaused != 0) {
            return;
        }

        levelDuration += Time.deltaTime;
        slowTimer += Time.deltaTime;

        // Resetting to 0 means the victory check runs about once per 5 seconds of unpaused play.
        if (slowTimer > 5f) {
            slowTimer = 0f;
            CheckVictoryCondition();
        }
    }

    void OnDrawGizmos() {
        foreach (Connection con in connections) {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere((Vector3) con.rectC1.center, 0.5f);
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere((Vector3) con.rectC2.center, 0.5f);
        }

        foreach (Circle c in circles) {
            for (int i = 0; i < c.connectedCircleRects.Count; i++) {
                Gizmos.color = c.terrainType.color;
                Rect rect = c.connectedCircleRects[i];
                Gizmos.DrawSphere((Vector3)rect.min, 0.1f);
                Gizmos.DrawSphere((Vector3)c.connectedCircleRects[i].max, 0.1f);
            }
        }
    }

    /// <summary>
    /// Mathf.RoundToInt rounds halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public int ToGrid( float t) {
        return Mathf.RoundToInt(t);
    }

    /// <summary>
    /// Returns the first circle in list order whose PointIsInCircle test, with margin 0.5, returns
    /// 1. Returns null when no circle matches.
    /// </summary>
    public Circle CircleWithPoint(float xx, float yy) {
        foreach( Circle c in circles) {
            if( c.PointIsInCircle(xx, yy, 0.5f) == 1) {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Player ids run from 0 to playersNr - 1, so the default of 3 gives players 0, 1 and 2.
    /// </summary>
    public void CreatePlayers() {
        for( int a = 0; a < playersNr; a++) {
            players.Add(new Player(a));
        }
    }

    /// <summary>
    /// An empty list returns early. Each player's resource and per-type lists are emptied before
    /// the player list itself is cleared.
    /// </summary>
    public void RemovePlayers() {
        if (players.Count <= 0) {
            return;
        }

        for ( int p = 0; p < playersNr; p++) {
            for ( int r = 0; r < manageContent.resourceTypes.Count; r++) {
                players[p].resources.Clear();
            }
            for( int t = 0; t < manageContent.thingTypes.Count; t++) {
                players[p].thingsOfType.Clear();
                players[p].thingsOfTypeCreatedEver.Clear();
                players[p].thingsOfTypeFraggedEver.Clear();
            }
        }
        players.Clear();
    }

    /// <summary>
    /// Price index a is compared with resource index a, so price positions must match resource type
    /// positions. Prices [100, 50] against resources [500, 40] return 0. The method returns 1 only
    /// when every price is covered.
    /// </summary>
    public int HasResourcesToBuy( Player tplayer, ThingType tthingType) {
        for( int a = 0; a < tthingType.prices.Count; a++) {
            if (tplayer.resources[a] < tthingType.prices[a]) {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Nothing is checked here, so calling this without HasResourcesToBuy can drive a resource
    /// below zero.
    /// </summary>
    public void RemoveResourcesForBuying(Player tplayer, ThingType tthingType) {
        for (int a = 0; a < tthingType.prices.Count; a++) {
            tplayer.resources[a] -= tthingType.prices[a];
        }
    }

    /// <summary>
    /// Clears every type's built-this-map flag and locks every type that has unlock requirements.
    /// Types without requirements keep their current locked value.
    /// </summary>
    public void LockThingTypes() {
        foreach( ThingType t in manageContent.thingTypes) {
            t.hasBeenBuiltInThisMap = 0;
            if (t.unlockRequirements.Count > 0) {
                t.locked = 1;
            }
        }
    }

    public void UnLockThingsFromNewThing(ThingType tthingType) {
        foreach( ThingType t in manageContent.thingTypes ) {
            if( t.locked == 1 && t.unlockRequirements.Count > 0)
                {
                // doUnlock becomes 1 when a requirement has not been built this map, so a value of
                // 0 means the type unlocks.
                int doUnlock = 0;
                foreach( ThingType tttype in t.unlockRequirements) {
                    if( tttype.hasBeenBuiltInThisMap == 0) {
                        doUnlock = 1;
                        break;
                    }
                }
                if( doUnlock == 0) {
                    if( t.locked == 1 && t.isBuildable == 1) {
                        // Only buildable types get a button, and each gets it once, because locked
                        // is set to 0 right after.
                        manageUI.CreateThingButton(t);
                    }
                    t.locked = 0;
                }
            }
        }
    }

    /// <summary>
    /// Returns an offset rather than a point: the unit direction from p1 to p2 scaled by distance.
    /// p1 (0,0), p2 (3,4) and distance 2 give (1.2, 1.6). Equal points with a nonzero distance
    /// divide by a zero magnitude, which gives NaN components.
    /// </summary>
    public static Vector2 TranslateTowardsPoint(Vector2 p1, Vector2 p2, float distance) {
        if (distance == 0) {
            return Vector2.zero;
        }

        Vector2 diff = p2 - p1;
        Vector2 normal = diff / diff.magnitude;
        Vector2 vector = normal * (distance);
        return vector;
    }

    /// <summary>
    /// Returns 2 when the target is to the left, which overrides any vertical difference. Otherwise
    /// it returns 1 for above, 3 for below, and 0 for right or the same point. For example, (0,0)
    /// to (-1,5) gives 2.
    /// </summary>
    public static int PointDirection(float x1, float y1, float x2, float y2) {
        int result = 0;

        if (x2 < x1) {
            result = 2;
        } else if (y2 > y1) {
            result = 1;
        } else if (y2 < y1) {
            result = 3;
        }

        return result;
    }

    public List<Circle> DoAstar(Circle startCircle, Circle targetCircle) {
        return aStar.Search(startCircle, targetCircle);
    }

    /// <summary>
    /// The player loses once no circle is discovered. This is skipped in the first 2 seconds, after
    /// the level has finished, and while a load is in progress. levelFinishResult 0 marks a loss.
    /// </summary>
    public void CheckLossCondition() {
        if (levelDuration < 2f) {
            return;
        }
        if (levelIsFinished == 1) {
            return;
        }
        if (saving.loadingIsInProgress == 1) {
            return;
        }

        int lost = 1;
        foreach( Circle c in circles) {
            if( c.isDiscovered == 1) { lost = 0; break; }
        }
        if( lost == 1) {
            levelIsFinished = 1;
            levelFinishResult = 0;
            Debug.Log("Loss!");
            Pause();
            manageUI.ShowFinished();
        }
    }

    /// <summary>
    /// Victory needs at least one circle, every circle discovered, and at least 5 seconds of play.
    /// </summary>
    public void CheckVictoryCondition() {
        if (levelIsFinished != 0) { return; }
        if (levelDuration < 5f) { return; }
        if (circles.Count <= 0) {
            return;
        }

        foreach( Circle c in circles) {
            if( c.isDiscovered == 0) {
                return;
            }
        }

        // Every thing not owned by player 1 must belong to player 0 and must not be fightable by
        // player 1. Any thing owned by player 2 blocks victory.
        foreach( Thing thing in allThings) {
            if( thing.player != players[1]) {
                if( thing.player != players[0]) {
                    return;
                }
                if( thing.CanBeFoughtByPlayer(players[1]) == 1) {
                    return;
                }
            }
        }

        levelIsFinished = 1;
        levelFinishResult = 1;
        Debug.Log("Victory!");
        Pause();
        manageUI.ShowFinished();
    }

    public void RestartLevel() {
        Debug.Log("Restart level");
        StartGame();
    }

    public void Pause() {
        isPaused = 1;
    }

    public void UnPause() {
        isPaused = 0;
    }

    /// <summary>
    /// Shuffles in place by swapping each slot with a random slot at or after it. Random.Range with
    /// int arguments excludes its maximum, so rndInt falls between i and Count - 1. The same list
    /// instance is returned, so the caller's list is reordered.
    /// </summary>
    public List<Thing> ListThingShuffled(List<Thing> tthings) {
        Thing temp;
        int rndInt;
        for (int i = 0; i < tthings.Count; i++) {
            temp = tthings[i];
            rndInt = Mathf.RoundToInt(Random.Range(i, tthings.Count));
            tthings[i] = tthings[rndInt];
            tthings[rndInt] = temp;
        }
        return tthings;
    }
}
