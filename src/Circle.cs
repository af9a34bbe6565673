/*
 * Represents one node of the map graph as a Unity component. It holds its terrain, difficulty and
 * richness, the things standing in it, and its links to neighbouring circles, kept in three
 * parallel lists (circle, direction code, rect) that must stay aligned by index. Awake finds the
 * shared Manager components and sizes the per-player factor lists, so it has to run before Init or
 * RefreshWithTerrainType index them. Discover spawns natural and AI content once, shows the
 * visuals and starts a countdown; Update then hides the circle again through UnDiscover once
 * player 1 has nothing here or in any neighbour. CircleData copies a circle's state into a
 * serializable record keyed by the circle's index in General's circle list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Circle : MonoBehaviour
{
    public float aStarF;
    public float aStarG;
    public float aStarH;
    public Circle aStarParent;

    public GameObject visualCircle;
    public GameObject visualConnectionRight;
    public GameObject visualConnectionUp;
    public GameObject visualConnectionLeft;
    public GameObject visualConnectionDown;

    public SpriteRenderer spriteRendererCircle;
    public SpriteRenderer spriteRendererCRight;
    public SpriteRenderer spriteRendererCUp;
    public SpriteRenderer spriteRendererCLeft;
    public SpriteRenderer spriteRendererCDown;

    /// <summary>
    /// Reference to this same component, fetched in Awake. The class compares against it to find
    /// itself in a neighbour's lists and to test whether it is the boss circle.
    /// </summary>
    public Circle thisCircle;
    /// <summary>
    /// connectedCircleRects, connectedCircles and connectedCircleDirections are parallel: entry i
    /// in each describes the same neighbour, and DisconnectFromConnectedCircleNr removes the same
    /// index from all three.
    /// </summary>
    public List<Rect> connectedCircleRects = new List<Rect>();
    public List<Thing> things = new List<Thing>();
    public List<Circle> connectedCircles = new List<Circle>();
    public List<int> connectedCircleDirections = new List<int>();
    public List<Connection> connections = new List<Connection>();
    public Vector2 currentPos;

    private GameObject manager;
    public ManageContent manageContent;
    public GenerateMap generateMap;
    public General general;

    /// <summary>
    /// isDiscovered and contentIsCreated are 0/1 flags. Only Discover sets contentIsCreated to 1,
    /// so rediscovering a circle never spawns its content a second time.
    /// </summary>
    public int isDiscovered;
    public int contentIsCreated;
    /// <summary>
    /// Seconds left before the circle may hide itself. The value -999 marks the countdown as
    /// stopped, and Update skips the countdown entirely while the timer holds it.
    /// </summary>
    public float reUnDiscoverTimer;

    public TerrainType terrainType;
    public float difficulty;
    public float richness;

    public float poisonDurationMultiplier;
    public float poisonEffectMultiplier;
    public float burnDurationMultiplier;
    public float burnEffectMultiplier;
    public float freezeDurationMultiplier;
    public float freezeEffectMultiplier;

    /// <summary>
    /// Per-player factors indexed by player id, with one entry per player added in Awake. Speed
    /// comes from the terrain, while regen and cooldown are products of the bonuses of that
    /// player's things in this circle.
    /// </summary>
    public List<float> realSpeedFactors = new List<float>();
    public List<float> realRegenFactors = new List<float>();
    public List<float> realCoolDownFactors = new List<float>();

    public int hasBeenOwnedMyPlayer1;

    /// <summary>
    /// Depends on a GameObject named Manager that carries ManageContent, GenerateMap and General,
    /// and on child objects with exactly the names below. If any Find returns null, the following
    /// member access throws at startup.
    /// </summary>
    private void Awake()
    {
        manager = GameObject.Find("Manager");
        manageContent = manager.GetComponent<ManageContent>();
        generateMap = manager.GetComponent<GenerateMap>();
        general = manager.GetComponent<General>();
        thisCircle = GetComponent<Circle>();

        visualCircle = transform.Find("VisualCircle").gameObject;
        visualConnectionRight = transform.Find("VisualConnectionRight").gameObject;
        visualConnectionUp = transform.Find("VisualConnectionUp").gameObject;
        visualConnectionLeft = transform.Find("VisualConnectionLeft").gameObject;
        visualConnectionDown = transform.Find("VisualConnectionDown").gameObject;

        spriteRendererCircle = visualCircle.GetComponent<SpriteRenderer>();
        spriteRendererCRight = visualConnectionRight.GetComponent<SpriteRenderer>();
        spriteRendererCUp = visualConnectionUp.GetComponent<SpriteRenderer>();
        spriteRendererCLeft = visualConnectionLeft.GetComponent<SpriteRenderer>();
        spriteRendererCDown = visualConnectionDown.GetComponent<SpriteRenderer>();

        currentPos = new Vector2(transform.position.x, transform.position.y);

        isDiscovered = 0;
        contentIsCreated = 0;
        reUnDiscoverTimer = -999;
        hasBeenOwnedMyPlayer1 = 0;

        // Filling one entry per player here is what lets later code index these lists by player
        // id. RefreshWithTerrainType overwrites the entries but never resizes the lists.
        for (int i = 0; i < general.players.Count; i++)
        {
            realSpeedFactors.Add(1.0f);
            realRegenFactors.Add(1.0f);
            realCoolDownFactors.Add(1.0f);
        }
    }

    /// <summary>
    /// Stores terrain and budgets, recolours the circle and resets its factors for the new terrain,
    /// then hides it, so a freshly placed circle starts undiscovered.
    /// </summary>
    public void Init(TerrainType tterrainType, float tdifficulty, float trichness, int dontUnDiscover)
    {
        terrainType = tterrainType;
        richness = trichness;
        difficulty = tdifficulty;

        RefreshWithTerrainType();
        UnDiscover();
    }

    /// <summary>
    /// Drives the self-hiding countdown, which does nothing while paused or while the timer holds
    /// -999. At zero, player 1's presence in this circle or in any neighbour restarts the countdown
    /// at general.timeBeforeCircleUnDiscoversItself. Otherwise the timer is stopped and the circle
    /// hides. For example, with a 10 second delay and no player 1 things nearby, the circle hides
    /// after about 10 seconds of unpaused time following Discover.
    /// </summary>
    public void Update()
    {
        if (general.isPaused != 0)
        {
            return;
        }

        //UnDiscover

        if (reUnDiscoverTimer != -999)
        {
            reUnDiscoverTimer -= Time.deltaTime;

            if (reUnDiscoverTimer <= 0)
            {
                if (ContainsPlayerThings(general.players[1]) == 1)
                {
                    reUnDiscoverTimer = general.timeBeforeCircleUnDiscoversItself;
                }
                else
                {
                    int containsConnectedCircleThings = 0;
                    foreach (Circle item in connectedCircles)
                    {
                        if (item.ContainsPlayerThings(general.players[1]) == 1)
                        {
                            containsConnectedCircleThings = 1;
                            break;
                        }
                    }

                    if (containsConnectedCircleThings == 1)
                    {
                        reUnDiscoverTimer = general.timeBeforeCircleUnDiscoversItself;
                    }
                    else
                    {
                        // Stopping the timer before hiding keeps Update from calling UnDiscover
                        // again on later frames.
                        reUnDiscoverTimer = -999;
                        UnDiscover();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Folds a thing's circle bonuses into its owner's factors by multiplication, so several things
    /// stack: two things with a regen factor of 1.5 give 2.25. Things whose two factors are both
    /// 1.0 are skipped, since they would change nothing.
    /// </summary>
    public void AddToCircleBonuses(Thing tthing)
    {
        if (tthing.thingType.circleCoolDownFactor == 1.0f && tthing.thingType.circleRegenFactor == 1.0f)
        {
            return;
        }

        realCoolDownFactors[tthing.player.id] *= tthing.thingType.circleCoolDownFactor;
        realRegenFactors[tthing.player.id] *= tthing.thingType.circleRegenFactor;

        RoundAndCapCircleBonuses(tthing.player.id);
        Debug.Log("Gain factors. Regen factor: " + realRegenFactors[tthing.player.id] + "   Cooldown factor: " + realCoolDownFactors[tthing.player.id]);
    }

    /// <summary>
    /// Undoes AddToCircleBonuses by dividing by the same factors, so it must be called once for
    /// each earlier add of that thing. Dividing 2.25 by 1.5 twice returns to 1.0 up to float error,
    /// which RoundAndCapCircleBonuses then removes.
    /// </summary>
    public void RemoveFromCircleBonuses(Thing tthing)
    {
        if (tthing.thingType.circleCoolDownFactor == 1.0f && tthing.thingType.circleRegenFactor == 1.0f)
        {
            return;
        }

        realCoolDownFactors[tthing.player.id] /= tthing.thingType.circleCoolDownFactor;
        realRegenFactors[tthing.player.id] /= tthing.thingType.circleRegenFactor;

        RoundAndCapCircleBonuses(tthing.player.id);
        Debug.Log("Remove factors. Regen factor: " + realRegenFactors[tthing.player.id] + "   Cooldown factor: " + realCoolDownFactors[tthing.player.id]);
    }

    /// <summary>
    /// Snaps a factor to exactly 1.0 when it lies within 0.001 of it, so float drift from repeated
    /// multiplying and dividing does not leave values like 0.9999998. Only this player's entries
    /// change, and values far from 1.0 are left untouched.
    /// </summary>
    private void RoundAndCapCircleBonuses(int playerId)
    {
        if (Mathf.Abs(realCoolDownFactors[playerId] - 1.0f) < 0.001)
        {
            realCoolDownFactors[playerId] = 1.0f;
        }

        if (Mathf.Abs(realRegenFactors[playerId] - 1.0f) < 0.001)
        {
            realRegenFactors[playerId] = 1.0f;
        }
    }

    /// <summary>
    /// Direction codes map 0 to right, 1 to up, 2 to left and 3 to down. Each visual with no
    /// neighbour in its direction is switched off, while visuals that do have a neighbour are left
    /// as they are.
    /// </summary>
    public void HideNonExistingConnectionVisuals()
    {
        if (ConnectionInDirectionExists(0) == 0)
        {
            visualConnectionRight.SetActive(false);
        }
        if (ConnectionInDirectionExists(1) == 0)
        {
            visualConnectionUp.SetActive(false);
        }
        if (ConnectionInDirectionExists(2) == 0)
        {
            visualConnectionLeft.SetActive(false);
        }
        if (ConnectionInDirectionExists(3) == 0)
        {
            visualConnectionDown.SetActive(false);
        }
    }

    /// <summary>
    /// Gives the circle and its four connection sprites the terrain colour, then resets every
    /// player's factors: speed to the terrain's speedFactor, regen and cooldown to 1.0. Any bonuses
    /// already added by things in this circle are dropped by this reset.
    /// </summary>
    public void RefreshWithTerrainType()
    {
        spriteRendererCircle.color = terrainType.color;
        spriteRendererCRight.color = terrainType.color;
        spriteRendererCUp.color = terrainType.color;
        spriteRendererCLeft.color = terrainType.color;
        spriteRendererCDown.color = terrainType.color;

        for (int i = 0; i < general.players.Count; i++)
        {
            realSpeedFactors[i] = terrainType.speedFactor;
            realRegenFactors[i] = 1.0f;
            realCoolDownFactors[i] = 1.0f;
        }
    }

    /// <summary>
    /// Scans the parallel lists for a neighbour stored under the given direction code. Returns 1 at
    /// the first match, and 0 when there is none or the circle has no neighbours.
    /// </summary>
    public int ConnectionInDirectionExists(int tdirection)
    {
        for (int i = 0; i < connectedCircles.Count; i++)
        {
            if (connectedCircleDirections[i] == tdirection)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns 1 when the point lies within the radius around currentPos (half of
    /// general.circleSizeInNodes, shrunk by padding) or inside any connection rect; padding does
    /// not shrink the rects. With a size of 10 and padding 1, the limit is 4: a point 4 units away
    /// counts, while one 4.5 units away counts only if a rect holds it. currentPos is the position
    /// captured in Awake.
    /// </summary>
    public int PointIsInCircle(float xx, float yy, float padding)
    {
        Vector2 point = new Vector2(xx, yy);

        if (Vector2.Distance(point, currentPos) <= ((general.circleSizeInNodes / 2) - padding))
        {
            return 1;
        }

        foreach (Rect item in connectedCircleRects)
        {
            if (item.Contains(point))
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Also accepts points inside a direct neighbour's area. The check goes one step out only;
    /// neighbours of neighbours are not checked.
    /// </summary>
    public int PointIsInCircleOrConnectedCircles(float xx, float yy, float padding)
    {
        if (PointIsInCircle(xx, yy, padding) == 1)
        {
            return 1;
        }

        foreach (Circle item in connectedCircles)
        {
            if (item.PointIsInCircle(xx, yy, padding) == 1)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Removes the link on both sides: first this circle from the neighbour's lists, then the
    /// neighbour from this circle's lists, in each case at the matching index in all three parallel
    /// lists. tnr must be a valid index into connectedCircles, and only the first matching entry on
    /// each side is removed.
    /// </summary>
    public void DisconnectFromConnectedCircleNr(int tnr)
    {
        Circle tcircle = connectedCircles[tnr];

        for (int i = 0; i < tcircle.connectedCircles.Count; i++)
        {
            if (tcircle.connectedCircles[i] == thisCircle)
            {
                tcircle.connectedCircles.RemoveAt(i);
                tcircle.connectedCircleDirections.RemoveAt(i);
                tcircle.connectedCircleRects.RemoveAt(i);
                break;
            }
        }

        for (int i = 0; i < connectedCircles.Count; i++)
        {
            if (connectedCircles[i] == tcircle)
            {
                connectedCircles.RemoveAt(i);
                connectedCircleDirections.RemoveAt(i);
                connectedCircleRects.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Removes one randomly picked neighbour, but only while the circle has more than
    /// minNrOfConnections neighbours. With a minimum of 2 and exactly 2 neighbours, nothing
    /// happens.
    /// </summary>
    public void DisconnectARandomConnection(int minNrOfConnections)
    {
        if (connectedCircles.Count > minNrOfConnections)
        {
            // UnityEngine.Random.Range(int, int) excludes the upper bound, so Count as the upper
            // bound lets every entry in connectedCircles be picked. The RoundToInt wrapper has no
            // effect on an int result.
            int rnd = Mathf.RoundToInt(Random.Range(0, connectedCircles.Count));

            DisconnectFromConnectedCircleNr(rnd);
        }
    }

    /// <summary>
    /// Spawns content on the first discovery only, marks the circle discovered, starts the
    /// self-hiding countdown and shows all visuals. An already discovered circle returns at once
    /// unless ignoreThatItsDiscovered is nonzero. In that case the countdown restarts and the
    /// visuals are shown again, without spawning content again.
    /// </summary>
    public void Discover(int ignoreThatItsDiscovered)
    {
        if (isDiscovered == 1 && ignoreThatItsDiscovered == 0)
        {
            return;
        }

        Debug.Log("Difficultry: " + difficulty);

        if (contentIsCreated == 0)
        {
            // Natural content is spawned first and goes to players[0]; AI content goes to
            // players[2].
            CreateCircleNaturalContent();
            CreateCircleAIContent(2);

            contentIsCreated = 1;
        }

        isDiscovered = 1;
        reUnDiscoverTimer = general.timeBeforeCircleUnDiscoversItself;

        ShowVisualsOfCirclesAndCircleThings();

        if (general.bossCircle == thisCircle)
        {
            Debug.Log("Bosscircle discovered, difficulty: " + thisCircle.difficulty);
        }
    }

    /// <summary>
    /// Turns all four connection visuals on before hiding the missing ones, so a circle that has
    /// lost a neighbour ends up showing the right set. Things in this circle and things on its
    /// connections are shown too; connections without a thing are skipped.
    /// </summary>
    public void ShowVisualsOfCirclesAndCircleThings()
    {
        visualCircle.SetActive(true);
        visualConnectionRight.SetActive(true);
        visualConnectionUp.SetActive(true);
        visualConnectionLeft.SetActive(true);
        visualConnectionDown.SetActive(true);
        HideNonExistingConnectionVisuals();

        foreach (Thing item in things)
        {
            item.ShowVisual();
        }

        foreach (Connection citem in connections)
        {
            if (citem.thing != null)
            {
                citem.thing.ShowVisual();
            }
        }
    }

    /// <summary>
    /// Hides the circle, its connection visuals and every thing in it or on its connections, then
    /// asks General to check its loss condition. Every hide runs that check, including the one made
    /// from Init.
    /// </summary>
    public void UnDiscover()
    {
        isDiscovered = 0;

        visualCircle.SetActive(false);
        visualConnectionRight.SetActive(false);
        visualConnectionUp.SetActive(false);
        visualConnectionLeft.SetActive(false);
        visualConnectionDown.SetActive(false);

        foreach (Thing item in things)
        {
            item.HideVisual();
        }

        foreach (Connection citem in connections)
        {
            if (citem.thing != null)
            {
                citem.thing.HideVisual();
            }
        }

        general.CheckLossCondition();
    }

    public int HasPlayersThings(Player tplayer)
    {
        foreach (Thing item in things)
        {
            if (item.player == tplayer)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the first mobile or building not owned by myPlayer that is closer than tdistance to
    /// the connection's position, or null when there is none. Ownership alone decides hostility
    /// here, and list order decides which thing is returned when several qualify.
    /// </summary>
    public Thing HostileMobilesAndBuildingsNearConnection(Player myPlayer, Connection tconnection, float tdistance)
    {
        foreach (Thing item in things)
        {
            if (item.thingType.isMobile == 1 || item.thingType.isBuilding == 1)
            {
                if (item.player != myPlayer && Vector2.Distance(item.currentPos, tconnection.currentPos) < tdistance)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Treats any non-dummy thing of another player as hostile if it can attack or can be attacked;
    /// dummies and things that can do neither are ignored. Returns 1 only when no such thing
    /// exists.
    /// </summary>
    public int HasNoHostiles(Player myPlayer)
    {
        foreach (Thing item in things)
        {
            if (item.thingType.isDummy == 0 && item.player != myPlayer)
            {
                if (item.thingType.canAttack == 1)
                {
                    return 0;
                }
                if (item.thingType.canBeAttacked == 1)
                {
                    return 0;
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// Applies HasNoHostiles to this circle and then to each direct neighbour, returning 0 at the
    /// first one that has hostiles.
    /// </summary>
    public int HasNoHostilesAlsoInConnectedCircles(Player myPlayer)
    {
        if (HasNoHostiles(myPlayer) == 0)
        {
            return 0;
        }

        foreach (Circle item in connectedCircles)
        {
            if (item.HasNoHostiles(myPlayer) == 0)
            {
                return 0;
            }
        }

        return 1;
    }

    public int HasThingOfPlayer(ThingType tthingType, Player tplayer)
    {
        foreach (Thing item in things)
        {
            if (item.player == tplayer && item.thingType == tthingType)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Spawns the terrain's natural things for players[0] from two budgets: difficulty pays each
    /// type's aiValue, and richness pays its richnessValue. Types are tried in list order, and a
    /// type is used only if both budgets cover one unit at that moment. Its count is random between
    /// the terrain's min and max, except on the boss circle, which always gets the max.
    /// </summary>
    public void CreateCircleNaturalContent()
    {
        int i;
        int j;
        float aiValueBudget = difficulty;
        float richnessBudget = richness;

        for (i = 0; i < terrainType.thingTypes.Count; i++)
        {
            if (aiValueBudget >= terrainType.thingTypes[i].aiValue && richnessBudget >= terrainType.thingTypes[i].richnessValue)
            {
                int contentCount = Mathf.RoundToInt(Random.Range(terrainType.thingTypeCountMin[i], terrainType.thingTypeCountMax[i]));

                if (thisCircle == general.bossCircle)
                {
                    contentCount = Mathf.RoundToInt(terrainType.thingTypeCountMax[i]);
                }

                for (j = 0; j < contentCount; j++)
                {
                    generateMap.CreateThing(transform.position.x, transform.position.y, terrainType.thingTypes[i], thisCircle, general.players[0], null, 0);

                    aiValueBudget -= terrainType.thingTypes[i].aiValue;
                    richnessBudget -= terrainType.thingTypes[i].richnessValue;

                    // Budgets are checked only before a type starts, so one type's count can
                    // overdraw them. With difficulty 100, an aiValue of 30 and a count of 4, all
                    // four spawn as the budget goes 70, 40, 10 and -20, and then the method
                    // returns without sharing xp.
                    if (aiValueBudget <= 0)
                    {
                        return;
                    }
                }
            }
        }

        // Whatever difficulty budget is left over becomes xp for players[0]'s things in this
        // circle.
        ShareXpToCircleContent(general.players[0], aiValueBudget);
    }

    /// <summary>
    /// Spawns AI-owned content for general.players[circlePlayerId], but only on terrains whose
    /// canBeAiStart is 1. Five fixed thing types from manageContent are tried in a fixed order, and
    /// each block is entered on a random roll or always on the boss circle. Within a block, a unit
    /// is spawned only if the remaining difficulty budget covers its aiValue, so later types get
    /// what earlier ones left. The remainder is then shared as xp.
    /// </summary>
    public void CreateCircleAIContent(int circlePlayerId)
    {
        if (terrainType.canBeAiStart != 1)
        {
            return;
        }

        float aiValueBudget = difficulty;

        // Random.value > 0.3 passes about 70% of the time. Random.Range(0, 5) on ints gives a
        // count from 0 to 4, so even the boss circle can get none of a type.
        if (Random.value > 0.3 || thisCircle == general.bossCircle)
        {
            int tthingTypeId = 7;
            int contentCount = Mathf.RoundToInt(Random.Range(0, 5));
            int i;

            for (i = 0; i < contentCount; i++)
            {
                if (aiValueBudget >= manageContent.thingTypes[tthingTypeId].aiValue)
                {
                    generateMap.CreateThing(transform.position.x, transform.position.y, manageContent.thingTypes[tthingTypeId], thisCircle, general.players[circlePlayerId], null, 0);
                    aiValueBudget -= manageContent.thingTypes[tthingTypeId].aiValue;
                }
            }
        }

        if (Random.value > 0.3 || thisCircle == general.bossCircle)
        {
            int tthingTypeId = 14;
            int contentCount2 = Mathf.RoundToInt(Random.Range(0, 5));
            int j;

            for (j = 0; j < contentCount2; j++)
            {
                if (aiValueBudget >= manageContent.thingTypes[tthingTypeId].aiValue)
                {
                    generateMap.CreateThing(transform.position.x, transform.position.y, manageContent.thingTypes[tthingTypeId], thisCircle, general.players[circlePlayerId], null, 0);
                    aiValueBudget -= manageContent.thingTypes[tthingTypeId].aiValue;
                }
            }
        }

        if (Random.value > 0.3 || thisCircle == general.bossCircle)
        {
            int tthingTypeId = 9;
            int contentCount3 = Mathf.RoundToInt(Random.Range(0, 5));
            int k;

            for (k = 0; k < contentCount3; k++)
            {
                if (aiValueBudget >= manageContent.thingTypes[tthingTypeId].aiValue)
                {
                    generateMap.CreateThing(transform.position.x, transform.position.y, manageContent.thingTypes[tthingTypeId], thisCircle, general.players[circlePlayerId], null, 0);
                    aiValueBudget -= manageContent.thingTypes[tthingTypeId].aiValue;
                }
            }
        }

        // This block and the next pass about 60% of the time, and each spawns 0 to 2 units.
        if (Random.value > 0.4 || thisCircle == general.bossCircle)
        {
            int tthingTypeId = 42;
            int contentCount4 = Mathf.RoundToInt(Random.Range(0, 3));
            int k;

            for (k = 0; k < contentCount4; k++)
            {
                if (aiValueBudget >= manageContent.thingTypes[tthingTypeId].aiValue)
                {
                    generateMap.CreateThing(transform.position.x, transform.position.y, manageContent.thingTypes[tthingTypeId], thisCircle, general.players[circlePlayerId], null, 0);
                    aiValueBudget -= manageContent.thingTypes[tthingTypeId].aiValue;
                }
            }
        }

        if (Random.value > 0.4 || thisCircle == general.bossCircle)
        {
            int tthingTypeId = 43;
            int contentCount5 = Mathf.RoundToInt(Random.Range(0, 3));
            int k;

            for (k = 0; k < contentCount5; k++)
            {
                if (aiValueBudget >= manageContent.thingTypes[tthingTypeId].aiValue)
                {
                    generateMap.CreateThing(transform.position.x, transform.position.y, manageContent.thingTypes[tthingTypeId], thisCircle, general.players[circlePlayerId], null, 0);
                    aiValueBudget -= manageContent.thingTypes[tthingTypeId].aiValue;
                }
            }
        }

        ShareXpToCircleContent(general.players[circlePlayerId], aiValueBudget);
    }

    /// <summary>
    /// Turns leftover budget into xp. Each loop pass takes 50 from the budget and gives 100 xp to a
    /// random thing of tplayer in this circle whose type has a next level. For example, a budget of
    /// 120 runs at 120, 70 and 20, giving three grants of 100 xp. A budget of zero or below, or
    /// having no eligible thing, gives nothing.
    /// </summary>
    public void ShareXpToCircleContent(Player tplayer, float aiValueBudget)
    {
        if (aiValueBudget <= 0)
        {
            return;
        }

        List<Thing> candidatesForLevelup = new List<Thing>();

        foreach (Thing item in things)
        {
            if (item.player == tplayer && item.thingType.nextLevelThingType != null)
            {
                candidatesForLevelup.Add(item);
            }
        }

        if (candidatesForLevelup.Count > 0)
        {
            float budget = aiValueBudget;

            while (budget > 0)
            {
                budget -= 50f;

                //Give xp

                int itemNr = Mathf.RoundToInt(Random.Range(0, candidatesForLevelup.Count));
                Thing item = candidatesForLevelup[itemNr];
                int levelupDone = item.GainXp(100);
                // A GainXp result of 1 means the thing levelled up, so it leaves the candidate
                // list.
                if (levelupDone == 1)
                {
                    candidatesForLevelup.RemoveAt(itemNr);
                }

                //Recheck candidatesForLevelup if necessary
                if (candidatesForLevelup.Count <= 0)
                {
                    // Once the list is empty, it is rebuilt from the current things, so any thing
                    // whose type still has a next level becomes a candidate again. If none
                    // qualifies, the loop stops with the remaining budget unused.
                    foreach (Thing titem in things)
                    {
                        if (titem.player == tplayer && titem.thingType.nextLevelThingType != null)
                        {
                            candidatesForLevelup.Add(titem);
                        }
                    }

                    if (candidatesForLevelup.Count <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys every non-dummy thing in this circle that player 1 can fight. Targets are gathered
    /// first and destroyed in a second loop, so the things list is not changed while it is being
    /// scanned.
    /// </summary>
    public void RemoveHostiles()
    {
        List<Thing> tthings = new List<Thing>();

        foreach (Thing item in things)
        {
            if (item.thingType.isDummy == 0 && item.CanBeFoughtByPlayer(general.players[1]) == 1)
            {
                tthings.Add(item);
            }
        }

        for (int i = 0; i < tthings.Count; i++)
        {
            tthings[i].Destroy(null);
        }
    }

    /// <summary>
    /// Update uses this to decide whether player 1 keeps this circle and its neighbours visible.
    /// </summary>
    public int ContainsPlayerThings(Player tplayer)
    {
        foreach (Thing item in things)
        {
            if (item.player == tplayer)
            {
                return 1;
            }
        }

        return 0;
    }

    public int ContainsPlayerThingsOfType(Player tplayer, ThingType ttype)
    {
        foreach (Thing item in things)
        {
            if (item.player == tplayer && item.thingType == ttype)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns 1 at the first non-dummy thing that tplayer can fight, whoever owns it.
    /// </summary>
    public int ContainsHostilesToPlayer(Player tplayer)
    {
        foreach (Thing item in things)
        {
            if (item.thingType.isDummy == 0 && item.CanBeFoughtByPlayer(tplayer) == 1)
            {
                return 1;
            }
        }

        return 0;
    }

    public int ContainsAutoSpawnThings(Player tplayer)
    {
        foreach (Thing item in things)
        {
            if (item.player == tplayer && item.thingType.isAutoSpawnThing == 1)
            {
                return 1;
            }
        }

        return 0;
    }

    public int ContainsBuilding(Player tplayer)
    {
        foreach (Thing item in things)
        {
            if (item.player == tplayer && item.thingType.isBuilding == 1)
            {
                return 1;
            }
        }

        return 0;
    }

    public void WipeOutEverything()
    {
        // Destroy removes each thing from things, so the first entry is taken until none is left.
        while (things.Count > 0)
        {
            things[0].Destroy(null);
        }
    }
}

/// <summary>
/// Serializable record of one Circle's state, keyed by the circle's index in general.circles.
/// Neighbours and connections are stored as indexes into General's lists instead of as references.
/// </summary>
[System.Serializable]
public class CircleData
{
    public int id;
    public float x;
    public float y;

    public int isDiscovered;
    public int contentIsCreated;
    public float reUnDiscoverTimer;

    public int terrainTypeId;
    public float difficulty;
    public float richness;

    public List<int> connectedCirclesIds = new List<int>();
    public List<int> connectedCircleDirections = new List<int>();

    public List<int> connectionsIds = new List<int>();

    public float poisonDurationMultiplier;
    public float poisonEffectMultiplier;
    public float burnDurationMultiplier;
    public float burnEffectMultiplier;
    public float freezeDurationMultiplier;
    public float freezeEffectMultiplier;

    public List<float> realSpeedFactors = new List<float>();
    public List<float> realRegenFactors = new List<float>();
    public List<float> realCoolDownFactors = new List<float>();

    public int hasBeenOwnedMyPlayer1;

    public CircleData(int tid)
    {
        id = tid;
    }

    /// <summary>
    /// Fills the record from the live circle at general.circles[id], so id must be a valid index
    /// into that list. Neighbour and connection ids are appended as list indexes, and IndexOf gives
    /// -1 for an object that is missing from General's lists.
    /// </summary>
    public void Refresh()
    {
        General tgeneral = GameObject.Find("Manager").GetComponent<General>();

        Circle tcircle = tgeneral.circles[id];
        x = tgeneral.circles[id].transform.position.x;
        y = tgeneral.circles[id].transform.position.y;

        isDiscovered = tcircle.isDiscovered;
        contentIsCreated = tcircle.contentIsCreated;
        reUnDiscoverTimer = tcircle.reUnDiscoverTimer;

        foreach (Circle item in tcircle.connectedCircles)
        {
            connectedCirclesIds.Add(tgeneral.circles.IndexOf(item));
        }

        // This assignment shares the circle's own list instead of copying it, so later changes to
        // the circle's directions also show up in this record.
        connectedCircleDirections = tcircle.connectedCircleDirections;

        foreach (Connection item in tcircle.connections)
        {
            connectionsIds.Add(tgeneral.connections.IndexOf(item));
        }

        terrainTypeId = tcircle.terrainType.id;
        difficulty = tcircle.difficulty;
        richness = tcircle.richness;

        poisonDurationMultiplier = tcircle.poisonDurationMultiplier;
        poisonEffectMultiplier = tcircle.poisonEffectMultiplier;
        burnDurationMultiplier = tcircle.burnDurationMultiplier;
        burnEffectMultiplier = tcircle.burnEffectMultiplier;
        freezeDurationMultiplier = tcircle.freezeDurationMultiplier;
        freezeEffectMultiplier = tcircle.freezeEffectMultiplier;

        hasBeenOwnedMyPlayer1 = tcircle.hasBeenOwnedMyPlayer1;

        // The three factor lists are shared with the circle the same way, so the record reflects
        // the circle's current factors rather than a snapshot.
        realSpeedFactors = tcircle.realSpeedFactors;
        realCoolDownFactors = tcircle.realCoolDownFactors;
        realRegenFactors = tcircle.realRegenFactors;
    }
}
