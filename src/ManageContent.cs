/*
 * Builds the game's fixed catalog of resource types, thing types (units, buildings, harvestables,
 * enemies), terrain types and name lists once, when this component wakes. Awake finds the
 * "Manager" object, caches its components, then fills the lists in a set order. Thing types need
 * the resource list to size their price and loot lists. Terrain spawn tables and tooltips need the
 * finished thing types. Entries point at each other by list index or by direct object reference,
 * and the results are exposed as public lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// An entry's position in its list is its identity: the index passed to each constructor matches
/// its slot, and every cross-reference in this class is written as a hard-coded index, so inserting
/// or reordering entries shifts what every such index points at.
/// </summary>
public class ManageContent : MonoBehaviour
{

    /// <summary>
    /// Sprites are expected from the Inspector; CreateThingTypes copies them by reference into
    /// ThingType.sprite or arrowSprite, so a field left empty gives that type a null sprite.
    /// </summary>
    public Sprite workerSprite;
    public Sprite workerL2Sprite;
    public Sprite campFireSprite;
    public Sprite castleSprite;
    public Sprite dustSprite;
    public Sprite knightSprite;
    public Sprite knightL2Sprite;
    public Sprite knightL3Sprite;
    public Sprite guardSprite;
    public Sprite guardL2Sprite;
    public Sprite guardL3Sprite;
    public Sprite guardL4Sprite;
    public Sprite storeHouseSprite;
    public Sprite storeHouseL2Sprite;
    public Sprite storeHouseL3Sprite;
    public Sprite zombieSprite;
    public Sprite zombieKingSprite;
    public Sprite treeSprite;
    public Sprite woodSprite;
    public Sprite berrieBushSprite;
    public Sprite blueBerrieBushSprite;
    public Sprite wallWoodenForVertSprite;
    public Sprite wallWoodenForHorSprite;
    public Sprite fishSprite;
    public Sprite goldSprite;
    public Sprite mermaidSprite;
    public Sprite archerSprite;
    public Sprite archerL2Sprite;
    public Sprite archerL3Sprite;
    public Sprite arrowSprite;
    public Sprite healerSprite;
    public Sprite healerL2Sprite;
    public Sprite mermaidPriestSprite;
    public Sprite pumpkinSprite;
    public Sprite woodRubbleSprite;
    public Sprite golemSprite;
    public Sprite wizardSprite;
    public Sprite wizardL2Sprite;
    public Sprite wizardArrowSprite;
    public Sprite pureGoldSprite;
    public Sprite pumpkinManSprite;
    public Sprite pumpkinNecromancerSprite;
    public Sprite towerSprite;
    public Sprite goldFishSprite;
    public Sprite mermaidArcherSprite;
    public Sprite mermaidSpearmanSprite;
    public Sprite mermaidSpearmanArrowSprite;
    public Sprite mermaidLordSprite;
    public Sprite zombiePoisonSprite;
    public Sprite dragonSprite;
    public Sprite dragonArrowSprite;
    public Sprite necroMancerSprite;
    public Sprite necroArrowSprite;
    public Sprite dummySprite;
    public Sprite dummyL2Sprite;
    public Sprite circleRegenFactorerSprite;
    public Sprite circleCoolDownFactorerSprite;
    public Sprite diamondsSprite;
    /// <summary>
    /// These two lack the Sprite suffix but are used the same way: as the projectile sprite for the
    /// Sharpshooter and for the Circle healer and Frenzy mage.
    /// </summary>
    public Sprite sharpShooterArrow;
    public Sprite boosterArrow;

    /// <summary>
    /// Any value set in the Inspector is replaced in Awake by the result of GameObject.Find.
    /// </summary>
    public GameObject manager;
    public GenerateMap generateMap;
    /// <summary>
    /// CreateThingTypes reads harvestingMultiplier and circleSizeInNodes from this, so it has to be
    /// assigned before that call, and whatever those fields hold at that moment is copied into the
    /// thing types.
    /// </summary>
    public General general;
    public ManageUI manageUI;

    /// <summary>
    /// Filled by CreateThingTypes with 51 entries, indices 0 to 50. Terrain spawn tables, upgrade
    /// chains, unlock requirements and drop or frag links all refer to entries here by index.
    /// </summary>
    public List<ThingType> thingTypes = new List<ThingType>();
    /// <summary>
    /// Index order is 0 Wood, 1 Food, 2 Gold, 3 Diamonds; every ThingType's prices and loots list
    /// is indexed the same way, so prices[1] means Food.
    /// </summary>
    public List<ResourceType> resourceTypes = new List<ResourceType>();

    /// <summary>
    /// Filled by CreateNames; Add appends to whatever the list already holds, including any entries
    /// serialized from the Inspector.
    /// </summary>
    public List<string> maleNames = new List<string>();
    public List<string> femaleNames = new List<string>();
    /// <summary>
    /// Seven terrain entries from CreateTerrainTypes, each carrying parallel lists of spawnable
    /// thing types with minimum and maximum counts.
    /// </summary>
    public List<TerrainType> terrainTypes = new List<TerrainType>();

    /// <summary>
    /// Unity calls this once per component instance before Start. The body's order is a dependency
    /// chain, and moving a call earlier than the data it reads would index empty lists or read
    /// unset fields.
    /// </summary>
    private void Awake()
    {
        // If no object named "Manager" exists, Find returns null and the GetComponent call on the
        // next line throws, so nothing below runs.
        manager = GameObject.Find("Manager");
        generateMap = manager.GetComponent<GenerateMap>();
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();

        // Must come first: CreateThingTypes sizes each price and loot list by resourceTypes.Count
        // and indexes resourceTypes[0..3] directly.
        CreateResourceTypes();
        // Builds all thing types; the next three calls read them.
        CreateThingTypes();
        // Runs before tooltips and after thing creation because it reads each type's level and
        // aiValue, which are only set inside CreateThingTypes.
        CalculateThingXps();
        // Needs both resource names and thing prices, so it follows both creation steps.
        CreateThingToolTips();
        // Must follow CreateThingTypes, since every spawn table entry is an element of thingTypes
        // taken by index; running it earlier would throw an out-of-range exception.
        CreateTerrainTypes();
        CreateNames();
    }

    /// <summary>
    /// Creates exactly four resource types and gives each a display name and a color; the names are
    /// what CreateThingToolTips prints in price lines.
    /// </summary>
    private void CreateResourceTypes()
    {
        // Every ThingType gets one price, loot and loot-chance slot per entry counted here, so
        // changing this number changes the length of all those lists.
        int nrOfResTypes = 4;
        for (int i = 0; i < nrOfResTypes; i++)
        {
            // The id passed in equals the list position, keeping resourceTypes[i] and id i in
            // step.
            resourceTypes.Add(new ResourceType(i));
        }
        resourceTypes[0].name = "Wood";
        // HexToColor is a static helper on ManageUI, so no ManageUI instance is needed here; it
        // takes a six-digit hex string without a leading '#'.
        resourceTypes[0].color = ManageUI.HexToColor("77b713");
        resourceTypes[1].name = "Food";
        resourceTypes[1].color = ManageUI.HexToColor("ff8a22");
        resourceTypes[2].name = "Gold";
        resourceTypes[2].color = ManageUI.HexToColor("e8bb07");
        resourceTypes[3].name = "Diamonds";
        resourceTypes[3].color = ManageUI.HexToColor("7fb8c0");
    }

    /// <summary>
    /// Creates seven terrain types and fills each one's spawn table. Fields not set here keep
    /// whatever the TerrainType constructor gives them, so only the terrains that differ set
    /// speedFactor, flags, rarity or colors.
    /// </summary>
    private void CreateTerrainTypes()
    {
        // The indices 0 to 6 assigned below must all exist, so this count must stay at least 7.
        int nrOfTerTypes = 7;
        for (int i = 0; i < nrOfTerTypes; i++)
        {
            // Each constructor gets its own index as id, same convention as resources and things.
            terrainTypes.Add(new TerrainType(i));
        }

        // Each spawn entry is three Add calls: one thing type, one minimum count, one maximum
        // count. The three lists are matched by position, so an entry missing one of its three
        // calls misaligns every later entry of that terrain.
        terrainTypes[0].name = "Sunny Forest";
        terrainTypes[0].color = ManageUI.HexToColor("1c6635");
        // thingTypes[1] is the Tree; here min and max are both 5.
        terrainTypes[0].thingTypes.Add(thingTypes[1]);
        terrainTypes[0].thingTypeCountMin.Add(5);
        terrainTypes[0].thingTypeCountMax.Add(5);
        terrainTypes[0].thingTypes.Add(thingTypes[17]);
        terrainTypes[0].thingTypeCountMin.Add(3);
        terrainTypes[0].thingTypeCountMax.Add(5);
        terrainTypes[0].thingTypes.Add(thingTypes[4]);
        terrainTypes[0].thingTypeCountMin.Add(0);
        terrainTypes[0].thingTypeCountMax.Add(2);
        // Index 40 is the Training dummy. The maximum here is fractional (0.7), so the count lists
        // hold floating-point values rather than whole numbers.
        terrainTypes[0].thingTypes.Add(thingTypes[40]);
        terrainTypes[0].thingTypeCountMin.Add(0);
        terrainTypes[0].thingTypeCountMax.Add(0.7f);

        terrainTypes[1].name = "Fishy Lake";
        // Fishy Lake and the two 0.7 terrains are the only ones that set speedFactor; the rest
        // keep the constructor default.
        terrainTypes[1].speedFactor = 0.3f;
        // These flags are ints used as booleans, 1 for true and 0 for false, as are the ThingType
        // flags set elsewhere in this class.
        terrainTypes[1].isWater = 1;
        terrainTypes[1].isGround = 0;
        terrainTypes[1].canBeAiStart = 0;
        terrainTypes[1].rarity = 1.25f;
        terrainTypes[1].color = ManageUI.HexToColor("0071bd");
        // Index 11 is Fish, the lake's main food source at 4 to 12; the following entries are
        // Gold-Fish and the water-only mermaid family (13, 16, 32, 37, 47).
        terrainTypes[1].thingTypes.Add(thingTypes[11]);
        terrainTypes[1].thingTypeCountMin.Add(4);
        terrainTypes[1].thingTypeCountMax.Add(12);
        terrainTypes[1].thingTypes.Add(thingTypes[31]);
        terrainTypes[1].thingTypeCountMin.Add(0);
        terrainTypes[1].thingTypeCountMax.Add(2);
        terrainTypes[1].thingTypes.Add(thingTypes[13]);
        terrainTypes[1].thingTypeCountMin.Add(0);
        terrainTypes[1].thingTypeCountMax.Add(5);
        terrainTypes[1].thingTypes.Add(thingTypes[16]);
        terrainTypes[1].thingTypeCountMin.Add(0);
        terrainTypes[1].thingTypeCountMax.Add(3);
        terrainTypes[1].thingTypes.Add(thingTypes[32]);
        terrainTypes[1].thingTypeCountMin.Add(0);
        terrainTypes[1].thingTypeCountMax.Add(8);
        terrainTypes[1].thingTypes.Add(thingTypes[37]);
        terrainTypes[1].thingTypeCountMin.Add(0);
        terrainTypes[1].thingTypeCountMax.Add(8);
        // Index 47 is the Mermaid Lord, with min and max both 1.
        terrainTypes[1].thingTypes.Add(thingTypes[47]);
        terrainTypes[1].thingTypeCountMin.Add(1);
        terrainTypes[1].thingTypeCountMax.Add(1);

        // Sandy Desert's only spawn entry is Gold (index 12), with 0 to 12.
        terrainTypes[2].name = "Sandy Desert";
        terrainTypes[2].speedFactor = 0.7f;
        terrainTypes[2].color = ManageUI.HexToColor("c69c6c");
        terrainTypes[2].thingTypes.Add(thingTypes[12]);
        terrainTypes[2].thingTypeCountMin.Add(0);
        terrainTypes[2].thingTypeCountMax.Add(12);

        // Dark forest spawns Trees plus Zombies (5), Poison Zombies (33), Necro (35), Diamonds
        // (44) and the Frenzy mage (43).
        terrainTypes[3].name = "Dark forest";
        terrainTypes[3].canBeAiStart = 0;
        terrainTypes[3].color = ManageUI.HexToColor("0e442a");
        terrainTypes[3].thingTypes.Add(thingTypes[1]);
        terrainTypes[3].thingTypeCountMin.Add(8);
        terrainTypes[3].thingTypeCountMax.Add(12);
        terrainTypes[3].thingTypes.Add(thingTypes[5]);
        terrainTypes[3].thingTypeCountMin.Add(0);
        terrainTypes[3].thingTypeCountMax.Add(8);
        terrainTypes[3].thingTypes.Add(thingTypes[33]);
        terrainTypes[3].thingTypeCountMin.Add(0);
        terrainTypes[3].thingTypeCountMax.Add(5);
        terrainTypes[3].thingTypes.Add(thingTypes[35]);
        terrainTypes[3].thingTypeCountMin.Add(0);
        terrainTypes[3].thingTypeCountMax.Add(5);
        terrainTypes[3].thingTypes.Add(thingTypes[44]);
        terrainTypes[3].thingTypeCountMin.Add(0);
        terrainTypes[3].thingTypeCountMax.Add(4);
        // Index 43, the Frenzy mage, also appears in Red plains and Pumpkin field, with its own
        // min and max in each table.
        terrainTypes[3].thingTypes.Add(thingTypes[43]);
        terrainTypes[3].thingTypeCountMin.Add(0);
        terrainTypes[3].thingTypeCountMax.Add(3);

        terrainTypes[4].name = "Winter is coming";
        terrainTypes[4].color = ManageUI.HexToColor("cdd6dc");
        terrainTypes[4].thingTypes.Add(thingTypes[1]);
        terrainTypes[4].thingTypeCountMin.Add(3);
        terrainTypes[4].thingTypeCountMax.Add(5);
        // Index 41 is the Better Dummy, again with a fractional maximum of 0.55.
        terrainTypes[4].thingTypes.Add(thingTypes[41]);
        terrainTypes[4].thingTypeCountMin.Add(0);
        terrainTypes[4].thingTypeCountMax.Add(0.55f);

        terrainTypes[5].name = "Red plains";
        terrainTypes[5].canBeAiStart = 0;
        // Red plains is the only terrain that sets minCircleDifficultyToSpawnIn; the others keep
        // the constructor value.
        terrainTypes[5].minCircleDifficultyToSpawnIn = 250;
        terrainTypes[5].rarity = 1.5f;
        terrainTypes[5].speedFactor = 0.7f;
        terrainTypes[5].color = ManageUI.HexToColor("9c3414");
        terrainTypes[5].thingTypes.Add(thingTypes[20]);
        terrainTypes[5].thingTypeCountMin.Add(0);
        terrainTypes[5].thingTypeCountMax.Add(12);
        terrainTypes[5].thingTypes.Add(thingTypes[6]);
        terrainTypes[5].thingTypeCountMin.Add(1);
        terrainTypes[5].thingTypeCountMax.Add(3);
        terrainTypes[5].thingTypes.Add(thingTypes[19]);
        terrainTypes[5].thingTypeCountMin.Add(1);
        terrainTypes[5].thingTypeCountMax.Add(3);
        terrainTypes[5].thingTypes.Add(thingTypes[34]);
        terrainTypes[5].thingTypeCountMin.Add(0);
        terrainTypes[5].thingTypeCountMax.Add(5);
        terrainTypes[5].thingTypes.Add(thingTypes[42]);
        terrainTypes[5].thingTypeCountMin.Add(0);
        terrainTypes[5].thingTypeCountMax.Add(3);
        terrainTypes[5].thingTypes.Add(thingTypes[43]);
        terrainTypes[5].thingTypeCountMin.Add(0);
        terrainTypes[5].thingTypeCountMax.Add(2);

        terrainTypes[6].name = "Pumpkin field";
        // Uses the same hex color as Sunny Forest, so the two can only be told apart by name and
        // contents.
        terrainTypes[6].color = ManageUI.HexToColor("1c6635");
        terrainTypes[6].canBeAiStart = 0;
        terrainTypes[6].rarity = 4;
        terrainTypes[6].thingTypes.Add(thingTypes[1]);
        terrainTypes[6].thingTypeCountMin.Add(0);
        terrainTypes[6].thingTypeCountMax.Add(3);
        // Index 3 is the Farm. The Pumpkin necromancer (22) spawned in this same terrain lists
        // Farm among its necromancyTargets, so the two are placed together here.
        terrainTypes[6].thingTypes.Add(thingTypes[3]);
        terrainTypes[6].thingTypeCountMin.Add(3);
        terrainTypes[6].thingTypeCountMax.Add(6);
        terrainTypes[6].thingTypes.Add(thingTypes[21]);
        terrainTypes[6].thingTypeCountMin.Add(1);
        terrainTypes[6].thingTypeCountMax.Add(3);
        terrainTypes[6].thingTypes.Add(thingTypes[22]);
        terrainTypes[6].thingTypeCountMin.Add(0);
        terrainTypes[6].thingTypeCountMax.Add(1);
        terrainTypes[6].thingTypes.Add(thingTypes[42]);
        terrainTypes[6].thingTypeCountMin.Add(0);
        terrainTypes[6].thingTypeCountMax.Add(2);
        terrainTypes[6].thingTypes.Add(thingTypes[43]);
        terrainTypes[6].thingTypeCountMin.Add(0);
        terrainTypes[6].thingTypeCountMax.Add(2);

    }

    /// <summary>
    /// Creates all 51 thing types, then sets each one's stats by index. Fields not assigned for an
    /// entry keep the ThingType constructor defaults; in particular xpForFight and xpForFrag are
    /// left for CalculateThingXps to derive unless set here.
    /// </summary>
    private void CreateThingTypes()
    {
        // Fixes the catalog size; every index used below and in CreateTerrainTypes must be below
        // this count.
        int nrOfThingTypes = 51;
        for (int i = 0; i < nrOfThingTypes; i++)
        {
            // All objects are created in this loop before any are configured, which is what lets
            // an entry refer forward to a later one, as with the Worker's upgrade pointing at
            // index 45.
            thingTypes.Add(new ThingType(i));
            // Runs once per resource type, so with four resources each type ends up with four
            // prices and four loots, all 0, and four loot chances, all 4. The price and loot
            // writes below only overwrite individual slots.
            for (int j = 0; j < resourceTypes.Count; j++)
            {
                thingTypes[i].prices.Add(0);
                thingTypes[i].loots.Add(0);
                thingTypes[i].lootChances.Add(4);
            }
        }

        //Worker
        thingTypes[0].name = "Worker";
        thingTypes[0].description = "Gathers resources";
        thingTypes[0].sprite = workerSprite;
        thingTypes[0].hp = 25;
        thingTypes[0].damage = 3;
        thingTypes[0].isMobile = 1;
        thingTypes[0].isWorker = 1;
        thingTypes[0].canAttack = 1;
        thingTypes[0].canBeAttacked = 1;
        thingTypes[0].isBuildable = 1;
        // Slot 1 is Food, so a Worker costs 80 Food and nothing else.
        thingTypes[0].prices[1] = 80;
        thingTypes[0].locked = 1;
        // Adds a reference to the Storehouse object itself, not a copy of its data.
        thingTypes[0].unlockRequirements.Add(thingTypes[2]);
        thingTypes[0].xpToNextLevel = 220;
        // Upgrade links and their xpToNextLevel thresholds form chains such as Guard 7 → 26 → 27 →
        // 46 and Storehouse 2 → 38 → 39.
        thingTypes[0].nextLevelThingType = thingTypes[45]; // Stronger worker

        //Tree
        thingTypes[1].name = "Tree";
        thingTypes[1].sprite = treeSprite;
        thingTypes[1].isHarvestable = 1;
        // Stores the ResourceType object from resourceTypes, which is why resource creation must
        // precede this method.
        thingTypes[1].resourceType = resourceTypes[0];
        thingTypes[1].resourceAmountTotal = 200;
        // Links to index 18 before that entry is configured; it works because the object already
        // exists and is filled in later in this method.
        thingTypes[1].dropsThingType = thingTypes[18]; //wood rubble

        //StoreHouse
        thingTypes[2].name = "Storehouse";
        thingTypes[2].description = "Needed for gathering resources";
        thingTypes[2].sprite = storeHouseSprite;
        thingTypes[2].hp = 500;
        thingTypes[2].canBeAttacked = 1;
        thingTypes[2].isDropOff = 1;
        thingTypes[2].isBuildable = 1;
        // The Storehouse is the only type in this method that sets multiBuild.
        thingTypes[2].multiBuild = 0;
        thingTypes[2].prices[0] = 50;
        thingTypes[2].isBuilding = 1;
        thingTypes[2].xpToNextLevel = 300;
        thingTypes[2].nextLevelThingType = thingTypes[38]; //Profitable Storehouse

        //Farm
        thingTypes[3].name = "Farm";
        thingTypes[3].description = "Can be harvested for food"; //pumpkin
        thingTypes[3].sprite = pumpkinSprite;
        thingTypes[3].isBuildable = 1;
        thingTypes[3].prices[0] = 200;
        thingTypes[3].hp = 50;
        thingTypes[3].isHarvestable = 1;
        thingTypes[3].resourceType = resourceTypes[1];
        thingTypes[3].resourceAmountTotal = 180;
        thingTypes[3].locked = 1;
        thingTypes[3].unlockRequirements.Add(thingTypes[2]);

        //Berrie bush
        thingTypes[4].name = "Blue Berrie Bush";
        thingTypes[4].description = "Fast food source";
        thingTypes[4].sprite = blueBerrieBushSprite;
        thingTypes[4].isHarvestable = 1;
        thingTypes[4].resourceType = resourceTypes[1];
        // The multiplier is applied once here. For example, with a harvestingMultiplier of 2 this
        // bush yields 30 per harvest, and changing the multiplier later does not update the stored
        // value.
        thingTypes[4].resourceAmountPerHarvest = 15 * general.harvestingMultiplier;
        thingTypes[4].resourceAmountTotal = 300;

        //Zombie
        thingTypes[5].name = "Zombie";
        thingTypes[5].sprite = zombieSprite;
        thingTypes[5].aiValue = 15;
        thingTypes[5].isMobile = 1;
        thingTypes[5].speed = 0.015f;
        thingTypes[5].hp = 120;
        thingTypes[5].canAttack = 1;
        thingTypes[5].canBeAttacked = 1;
        thingTypes[5].iterateTimerMax = 10;
        thingTypes[5].loots[0] = 10;
        // The Zombie's fragCreateThingType points at its own entry; the Poison Zombie and Necro
        // below point at the same index 5.
        thingTypes[5].fragCreateThingType = thingTypes[5];
        thingTypes[5].xpToNextLevel = 400;

        //golem
        thingTypes[6].name = "Golem";
        thingTypes[6].sprite = golemSprite;
        thingTypes[6].aiValue = 40;
        thingTypes[6].isMobile = 1;
        thingTypes[6].speed = 0.015f;
        thingTypes[6].hp = 400;
        thingTypes[6].damage = 15;
        // The Golem is the only melee type here with a splash radius, so its hits can cover a 1.5
        // radius.
        thingTypes[6].splashRadius = 1.5f;
        thingTypes[6].canAttack = 1;
        thingTypes[6].canBeAttacked = 1;
        thingTypes[6].loots[2] = 20;



        // guard
        thingTypes[7].name = "Guard";
        thingTypes[7].description = "Basic hand-to-hand unit";
        thingTypes[7].sprite = guardSprite;
        thingTypes[7].aiValue = 20;
        thingTypes[7].isMobile = 1;
        thingTypes[7].hp = 300;
        thingTypes[7].canAttack = 1;
        thingTypes[7].canBeAttacked = 1;
        thingTypes[7].isBuildable = 1;
        thingTypes[7].prices[1] = 120;
        thingTypes[7].loots[0] = 20;
        thingTypes[7].locked = 1;
        thingTypes[7].unlockRequirements.Add(thingTypes[2]);
        // The basic Guard needs 120 xp to become a Big Guard, the lowest upgrade threshold set in
        // this method.
        thingTypes[7].xpToNextLevel = 120;
        thingTypes[7].nextLevelThingType = thingTypes[26]; //big guard


        //knight
        thingTypes[9].name = "Knight";
        thingTypes[9].description = "Fast melee unit";
        thingTypes[9].sprite = knightSprite;
        thingTypes[9].aiValue = 65;
        thingTypes[9].isMobile = 1;
        // Knight, Grand Knight, Champion and Dragon all use 0.05, the highest speed set in this
        // method.
        thingTypes[9].speed = 0.05f;
        thingTypes[9].hp = 500;
        thingTypes[9].damage = 12;
        thingTypes[9].canAttack = 1;
        thingTypes[9].canBeAttacked = 1;
        thingTypes[9].isBuildable = 1;
        thingTypes[9].prices[1] = 600;
        thingTypes[9].prices[2] = 300;
        thingTypes[9].locked = 1;
        thingTypes[9].unlockRequirements.Add(thingTypes[2]);
        thingTypes[9].xpToNextLevel = 300;
        thingTypes[9].nextLevelThingType = thingTypes[28];

        //Fish
        thingTypes[11].name = "Fish";
        thingTypes[11].sprite = fishSprite;
        thingTypes[11].isHarvestable = 1;
        thingTypes[11].resourceType = resourceTypes[1];
        thingTypes[11].isMobile = 1;
        thingTypes[11].speed = 0.02f;

        //Gold
        thingTypes[12].name = "Gold";
        thingTypes[12].sprite = goldSprite;
        thingTypes[12].isHarvestable = 1;
        thingTypes[12].resourceType = resourceTypes[2];
        thingTypes[12].resourceAmountTotal = 200;
        // Plain Gold yields only 2 × multiplier per harvest, against 10 × for Pure Gold and 50 ×
        // for Gold-Fish.
        thingTypes[12].resourceAmountPerHarvest = 2 * general.harvestingMultiplier;


        //mermaid
        thingTypes[13].name = "Evil Mermaid";
        thingTypes[13].sprite = mermaidSprite;
        thingTypes[13].aiValue = 22;
        thingTypes[13].isMobile = 1;
        thingTypes[13].speed = 0.1f;
        // All mermaid types set canWalkOnGround to 0, matching their appearance only in the water
        // terrain's spawn table.
        thingTypes[13].canWalkOnGround = 0;
        thingTypes[13].hp = 140;
        thingTypes[13].damage = 12;
        thingTypes[13].canAttack = 1;
        thingTypes[13].canBeAttacked = 1;
        thingTypes[13].loots[0] = 20;

        //archer
        thingTypes[14].name = "Archer";
        thingTypes[14].description = "Very useful ranged unit";
        thingTypes[14].sprite = archerSprite;
        thingTypes[14].aiValue = 20;
        thingTypes[14].isMobile = 1;
        thingTypes[14].hp = 40;
        // The range is copied from General once, here; changing circleSizeInNodes afterwards does
        // not update it.
        thingTypes[14].range = general.circleSizeInNodes;
        thingTypes[14].arrowSprite = arrowSprite;
        thingTypes[14].canAttack = 1;
        thingTypes[14].canBeAttacked = 1;
        thingTypes[14].isBuildable = 1;
        thingTypes[14].prices[0] = 100;
        thingTypes[14].prices[1] = 100;
        thingTypes[14].locked = 1;
        thingTypes[14].unlockRequirements.Add(thingTypes[2]);
        // The Archer upgrades to the Master Archer at index 24.
        thingTypes[14].nextLevelThingType = thingTypes[24]; //master archer

        // Healer
        thingTypes[15].name = "Healer";
        thingTypes[15].description = "Heals units and buildings. Heals faster when no hostiles are nearby.";
        thingTypes[15].sprite = healerSprite;
        thingTypes[15].aiValue = 30;
        thingTypes[15].isMobile = 1;
        thingTypes[15].hp = 400;
        thingTypes[15].damage = 3;
        // Healers set healAmount instead of relying on damage; the Healer still has a small damage
        // of 3.
        thingTypes[15].healAmount = 30;
        thingTypes[15].canAttack = 1;
        thingTypes[15].canBeAttacked = 1;
        thingTypes[15].isBuildable = 1;
        thingTypes[15].prices[1] = 100;
        thingTypes[15].prices[2] = 500;
        thingTypes[15].locked = 1;
        thingTypes[15].unlockRequirements.Add(thingTypes[2]);
        thingTypes[15].xpToNextLevel = 350;
        thingTypes[15].nextLevelThingType = thingTypes[36]; //master healer

        //Mermaid Priest
        thingTypes[16].name = "Mermaid Priest";
        thingTypes[16].description = "Heals wounded units.";
        thingTypes[16].sprite = mermaidPriestSprite;
        thingTypes[16].aiValue = 40;
        thingTypes[16].isMobile = 1;
        thingTypes[16].speed = 0.1f;
        thingTypes[16].canWalkOnGround = 0;
        thingTypes[16].hp = 160;
        thingTypes[16].healAmount = 15;
        thingTypes[16].canAttack = 1;
        thingTypes[16].canBeAttacked = 1;
        thingTypes[16].loots[0] = 20;

        //Berrie bush - for the forest
        thingTypes[17].name = "Berrie Bush";
        thingTypes[17].sprite = berrieBushSprite;
        thingTypes[17].isHarvestable = 1;
        // The forest Berrie Bush sets a per-harvest amount but no resourceAmountTotal, so its
        // total stays at the constructor default.
        thingTypes[17].resourceAmountPerHarvest = 10 * general.harvestingMultiplier;
        thingTypes[17].resourceType = resourceTypes[1];

        //wood rubble
        thingTypes[18].name = "Wood rubble";
        thingTypes[18].description = "Very slow wood source";
        thingTypes[18].sprite = woodRubbleSprite;
        thingTypes[18].isHarvestable = 1;
        // Wood rubble yields 1 × multiplier per harvest from a total of 50.
        thingTypes[18].resourceAmountPerHarvest = 1 * general.harvestingMultiplier;
        thingTypes[18].resourceAmountTotal = 50;
        thingTypes[18].resourceType = resourceTypes[0];

        //Wizard
        thingTypes[19].name = "Wizard";
        thingTypes[19].description = "Ranged unit with splash damage";
        thingTypes[19].sprite = wizardSprite;
        thingTypes[19].aiValue = 150;
        thingTypes[19].isMobile = 1;
        thingTypes[19].hp = 400;
        thingTypes[19].damage = 35;
        // The Wizard has splash radius 3 and costs 4000 Gold.
        thingTypes[19].coolDown = 1.5f;
        thingTypes[19].splashRadius = 3;
        thingTypes[19].range = general.circleSizeInNodes;
        thingTypes[19].arrowSprite = wizardArrowSprite;
        thingTypes[19].canAttack = 1;
        thingTypes[19].canBeAttacked = 1;
        thingTypes[19].isBuildable = 1;
        thingTypes[19].prices[2] = 4000;
        thingTypes[19].locked = 1;
        thingTypes[19].unlockRequirements.Add(thingTypes[2]);
        thingTypes[19].xpToNextLevel = 1200;
        thingTypes[19].nextLevelThingType = thingTypes[30]; //red wizard

        //Pure Gold
        thingTypes[20].name = "Pure Gold";
        thingTypes[20].description = "High quality gold source";
        thingTypes[20].sprite = pureGoldSprite;
        // richnessValue is set only on Pure Gold, the Better Dummy and Diamonds.
        thingTypes[20].richnessValue = 70;
        thingTypes[20].isHarvestable = 1;
        thingTypes[20].resourceType = resourceTypes[2];
        thingTypes[20].resourceAmountTotal = 400;
        thingTypes[20].resourceAmountPerHarvest = 10 * general.harvestingMultiplier;

        //Pumpkin man
        thingTypes[21].name = "Pumpkin-Man";
        thingTypes[21].description = "Born from pumpkins";
        thingTypes[21].sprite = pumpkinManSprite;
        thingTypes[21].aiValue = 20;
        thingTypes[21].isMobile = 1;
        thingTypes[21].hp = 200;
        thingTypes[21].canAttack = 1;
        thingTypes[21].canBeAttacked = 1;
        thingTypes[21].isBuildable = 0;
        thingTypes[21].loots[1] = 20;

        //Pumpkin Necromancer
        thingTypes[22].name = "Pumpkin necromancer";
        thingTypes[22].description = "Commands over the pumpkin people";
        thingTypes[22].sprite = pumpkinNecromancerSprite;
        thingTypes[22].aiValue = 50;
        // The Pumpkin necromancer is the only type here with nonFightActivityCoolDown set.
        thingTypes[22].nonFightActivityCoolDown = 30;
        thingTypes[22].isMobile = 1;
        thingTypes[22].hp = 150;
        thingTypes[22].speed = 0.015f;
        thingTypes[22].canAttack = 1;
        thingTypes[22].canBeAttacked = 1;
        thingTypes[22].isBuildable = 0;
        thingTypes[22].loots[1] = 100;
        // The necromancy fields work as a set: isNecromancer enables the behavior,
        // necromancyResult is the type produced (Pumpkin-Man, index 21), necromancyResultsNr is
        // how many (2), and necromancyTargets is the list of types it acts on (Farm).
        thingTypes[22].isNecromancer = 1;
        thingTypes[22].necromancyResult = thingTypes[21];
        thingTypes[22].necromancyResultsNr = 2;
        thingTypes[22].necromancyTargets.Add(thingTypes[3]);

        //Tower
        thingTypes[23].name = "Tower";
        thingTypes[23].description = "Defensive building. You automatically get one in every new circle you obtain";
        thingTypes[23].sprite = towerSprite;
        thingTypes[23].aiValue = 20;
        thingTypes[23].hp = 150;
        thingTypes[23].damage = 10;
        thingTypes[23].isBuilding = 1;
        // The Tower has isBuildable 0 but still has Wood and Gold prices, and CreateThingToolTips
        // prints any non-zero price whether or not the type is buildable.
        thingTypes[23].isAutoSpawnThing = 1;
        thingTypes[23].range = general.circleSizeInNodes;
        thingTypes[23].arrowSprite = arrowSprite;
        thingTypes[23].canAttack = 1;
        thingTypes[23].canBeAttacked = 1;
        thingTypes[23].isBuildable = 0;
        thingTypes[23].prices[0] = 200;
        thingTypes[23].prices[2] = 200;

        //Master Archer
        thingTypes[24].name = "Master Archer";
        thingTypes[24].description = "Archer who has got some practice";
        thingTypes[24].sprite = archerL2Sprite;
        thingTypes[24].aiValue = 50;
        // Level 2 makes CreateThingToolTips append a Level line and gives a derived xpForFight of
        // 2.
        thingTypes[24].level = 2;
        thingTypes[24].isMobile = 1;
        thingTypes[24].hp = 300;
        thingTypes[24].damage = 10;
        thingTypes[24].range = general.circleSizeInNodes;
        thingTypes[24].arrowSprite = arrowSprite;
        thingTypes[24].canAttack = 1;
        thingTypes[24].canBeAttacked = 1;
        thingTypes[24].loots[1] = 100;
        thingTypes[24].xpToNextLevel = 500;
        thingTypes[24].nextLevelThingType = thingTypes[25]; //sharpshooter

        //Sharpshooter
        thingTypes[25].name = "Sharpshooter";
        thingTypes[25].description = "Ultimate archer";
        thingTypes[25].sprite = archerL3Sprite;
        thingTypes[25].aiValue = 250;
        thingTypes[25].level = 3;
        thingTypes[25].isMobile = 1;
        thingTypes[25].hp = 500;
        thingTypes[25].damage = 30;
        thingTypes[25].range = general.circleSizeInNodes;
        // The Sharpshooter has its own projectile sprite; the Archer, Master Archer and Tower
        // share arrowSprite.
        thingTypes[25].arrowSprite = sharpShooterArrow;
        thingTypes[25].canAttack = 1;
        thingTypes[25].canBeAttacked = 1;
        thingTypes[25].loots[1] = 50;
        thingTypes[25].xpToNextLevel = 500;

        //Big guard
        thingTypes[26].name = "Big Guard";
        thingTypes[26].description = "Experienced guard";
        thingTypes[26].sprite = guardL2Sprite;
        thingTypes[26].aiValue = 40;
        thingTypes[26].level = 2;
        thingTypes[26].isMobile = 1;
        thingTypes[26].hp = 500;
        thingTypes[26].damage = 15;
        thingTypes[26].canAttack = 1;
        thingTypes[26].canBeAttacked = 1;
        thingTypes[26].loots[0] = 40;
        thingTypes[26].xpToNextLevel = 450;
        thingTypes[26].nextLevelThingType = thingTypes[27]; //huge guard

        //Huge guard
        thingTypes[27].name = "Huge Guard";
        thingTypes[27].description = "A very though guard";
        thingTypes[27].sprite = guardL3Sprite;
        thingTypes[27].aiValue = 80;
        thingTypes[27].level = 3;
        thingTypes[27].isMobile = 1;
        thingTypes[27].hp = 800;
        thingTypes[27].damage = 30;
        thingTypes[27].canAttack = 1;
        thingTypes[27].canBeAttacked = 1;
        thingTypes[27].loots[0] = 100;
        thingTypes[27].xpToNextLevel = 900;
        thingTypes[27].nextLevelThingType = thingTypes[46]; //royal guard

        //Grand Knight
        thingTypes[28].name = "Grand Knight";
        thingTypes[28].description = "Experienced knight";
        thingTypes[28].sprite = knightL2Sprite;
        thingTypes[28].aiValue = 100;
        thingTypes[28].level = 2;
        thingTypes[28].isMobile = 1;
        thingTypes[28].speed = 0.05f;
        thingTypes[28].hp = 800;
        thingTypes[28].damage = 25;
        thingTypes[28].canAttack = 1;
        thingTypes[28].canBeAttacked = 1;
        thingTypes[28].xpToNextLevel = 500;
        thingTypes[28].nextLevelThingType = thingTypes[29]; //Champion

        //Champion
        thingTypes[29].name = "Champion";
        thingTypes[29].description = "The best kind of knight";
        thingTypes[29].sprite = knightL3Sprite;
        thingTypes[29].aiValue = 200;
        thingTypes[29].level = 3;
        thingTypes[29].isMobile = 1;
        thingTypes[29].speed = 0.05f;
        thingTypes[29].hp = 1200;
        thingTypes[29].damage = 40;
        thingTypes[29].canAttack = 1;
        thingTypes[29].canBeAttacked = 1;
        thingTypes[29].xpToNextLevel = 1000;

        //Red wizard
        thingTypes[30].name = "Red Wizard";
        thingTypes[30].description = "Extremely dangerous ranged unit with splash damage.";
        thingTypes[30].sprite = wizardL2Sprite;
        thingTypes[30].aiValue = 600;
        thingTypes[30].level = 2;
        thingTypes[30].isMobile = 1;
        thingTypes[30].hp = 600;
        thingTypes[30].damage = 80;
        thingTypes[30].coolDown = 1.5f;
        thingTypes[30].splashRadius = 3;
        // The Red Wizard adds burning on top of the Wizard's stats: 10 damage per second for 8.
        thingTypes[30].burnDuration = 8;
        thingTypes[30].burnDps = 10;
        thingTypes[30].range = general.circleSizeInNodes;
        thingTypes[30].arrowSprite = wizardArrowSprite;
        thingTypes[30].canAttack = 1;
        thingTypes[30].canBeAttacked = 1;
        thingTypes[30].xpToNextLevel = 5000;

        //goldfish
        thingTypes[31].name = "Gold-Fish";
        thingTypes[31].sprite = goldFishSprite;
        thingTypes[31].isHarvestable = 1;
        thingTypes[31].resourceType = resourceTypes[2];
        thingTypes[31].resourceAmountTotal = 300;
        thingTypes[31].resourceAmountPerHarvest = 50 * general.harvestingMultiplier;
        thingTypes[31].isMobile = 1;
        thingTypes[31].speed = 0.02f;

        //mermaid archer
        thingTypes[32].name = "Mermaid archer";
        thingTypes[32].sprite = mermaidArcherSprite;
        thingTypes[32].aiValue = 60;
        thingTypes[32].isMobile = 1;
        thingTypes[32].speed = 0.1f;
        thingTypes[32].canWalkOnGround = 0;
        thingTypes[32].hp = 200;
        thingTypes[32].damage = 15;
        thingTypes[32].canAttack = 1;
        thingTypes[32].canBeAttacked = 1;
        thingTypes[32].range = general.circleSizeInNodes;
        // Freeze is set as a duration and a factor; the Mermaid archer uses 8 and 0.5, the Necro 5
        // and 0.4, the Mermaid Lord 10 and 0.2.
        thingTypes[32].freezeDuration = 8;
        thingTypes[32].freezeFactor = 0.5f;
        thingTypes[32].arrowSprite = arrowSprite;
        thingTypes[32].loots[0] = 20;

        //poison zombie
        thingTypes[33].name = "Poison Zombie";
        thingTypes[33].sprite = zombiePoisonSprite;
        thingTypes[33].aiValue = 150;
        // Setting xpForFrag here, to 70, keeps CalculateThingXps from replacing it, since that
        // method only fills values still at -1.
        thingTypes[33].xpForFrag = 70;
        thingTypes[33].isMobile = 1;
        thingTypes[33].speed = 0.025f;
        thingTypes[33].hp = 400;
        thingTypes[33].canAttack = 1;
        thingTypes[33].canBeAttacked = 1;
        thingTypes[33].poisonDuration = 30;
        thingTypes[33].splashRadius = 1;
        thingTypes[33].poisonDps = 3;
        thingTypes[33].loots[0] = 30;
        // Slot 0 is Wood, so a Poison Zombie drops 30 Wood; its fragCreateThingType is the plain
        // Zombie at index 5.
        thingTypes[33].fragCreateThingType = thingTypes[5];

        //dragon
        thingTypes[34].name = "Dragon";
        thingTypes[34].description = "Damages all hostiles in the line of fire";
        thingTypes[34].sprite = dragonSprite;
        thingTypes[34].aiValue = 1000;
        thingTypes[34].isMobile = 1;
        thingTypes[34].speed = 0.05f;
        thingTypes[34].hp = 1200;
        thingTypes[34].damage = 300;
        thingTypes[34].coolDown = 2;
        thingTypes[34].splashRadius = 2;
        // This copies the value 2 once; changing splashRadius later leaves lineAttackRadius at 2.
        thingTypes[34].lineAttackRadius = thingTypes[34].splashRadius;
        thingTypes[34].burnDuration = 10;
        thingTypes[34].burnDps = 30;
        thingTypes[34].range = general.circleSizeInNodes;
        // The Dragon sets no projectile sprite and sets arrowParticles to 1 instead.
        thingTypes[34].arrowSprite = null;
        thingTypes[34].arrowParticles = 1;
        thingTypes[34].canAttack = 1;
        thingTypes[34].canBeAttacked = 1;
        thingTypes[34].isBuildable = 1;
        thingTypes[34].prices[0] = 20000;
        thingTypes[34].locked = 1;
        thingTypes[34].unlockRequirements.Add(thingTypes[2]);
        thingTypes[34].xpToNextLevel = 5000;
        thingTypes[34].loots[0] = 1000; //Wood

        //necro mancer
        thingTypes[35].name = "Necro";
        thingTypes[35].description = "Anyone it kill's will become zombie";
        thingTypes[35].sprite = necroMancerSprite;
        thingTypes[35].aiValue = 700;
        thingTypes[35].isMobile = 1;
        thingTypes[35].hp = 900;
        thingTypes[35].damage = 40;
        thingTypes[35].coolDown = 1.5f;
        thingTypes[35].splashRadius = 2;
        thingTypes[35].freezeDuration = 5;
        thingTypes[35].freezeFactor = 0.4f;
        thingTypes[35].range = general.circleSizeInNodes;
        thingTypes[35].arrowSprite = necroArrowSprite;
        thingTypes[35].canAttack = 1;
        thingTypes[35].canBeAttacked = 1;
        // The Necro also uses fragCreateThingType 5, the Zombie entry.
        thingTypes[35].fragCreateThingType = thingTypes[5];
        thingTypes[35].loots[2] = 500;
        thingTypes[35].isBuildable = 1;
        thingTypes[35].prices[1] = 15000;
        thingTypes[35].locked = 1;
        thingTypes[35].unlockRequirements.Add(thingTypes[2]);
        thingTypes[35].xpToNextLevel = 1200;

        thingTypes[36].name = "Master Healer";
        thingTypes[36].description = "Excellent at healing.";
        thingTypes[36].sprite = healerL2Sprite;
        thingTypes[36].aiValue = 100;
        thingTypes[36].level = 2;
        thingTypes[36].isMobile = 1;
        thingTypes[36].hp = 700;
        thingTypes[36].damage = 3;
        thingTypes[36].healAmount = 50;
        thingTypes[36].canAttack = 1;
        thingTypes[36].canBeAttacked = 1;
        thingTypes[36].xpToNextLevel = 800;

        thingTypes[37].name = "Mermaid Spearman";
        thingTypes[37].sprite = mermaidSpearmanSprite;
        thingTypes[37].aiValue = 250;
        thingTypes[37].isMobile = 1;
        thingTypes[37].speed = 0.1f;
        thingTypes[37].canWalkOnGround = 0;
        thingTypes[37].hp = 400;
        thingTypes[37].damage = 20;
        thingTypes[37].canAttack = 1;
        thingTypes[37].canBeAttacked = 1;
        thingTypes[37].range = general.circleSizeInNodes;
        thingTypes[37].poisonDuration = 60;
        thingTypes[37].poisonDps = 5;
        thingTypes[37].arrowSprite = mermaidSpearmanArrowSprite;
        thingTypes[37].loots[1] = 50;

        //storehouses
        thingTypes[38].name = "Profitable Storehouse";
        thingTypes[38].level = 2;
        thingTypes[38].sprite = storeHouseL2Sprite;
        thingTypes[38].hp = 1000;
        thingTypes[38].canBeAttacked = 1;
        thingTypes[38].isDropOff = 1;
        // Drop-off multipliers rise along the storehouse chain: the Profitable Storehouse sets 1.1
        // and the Ultimate Storehouse 1.3.
        thingTypes[38].dropOffMultiplier = 1.1f;
        thingTypes[38].isBuilding = 1;
        thingTypes[38].xpToNextLevel = 600;
        thingTypes[38].nextLevelThingType = thingTypes[39]; //ultimate storehouse

        thingTypes[39].name = "Ultimate Storehouse";
        thingTypes[39].level = 3;
        thingTypes[39].sprite = storeHouseL3Sprite;
        thingTypes[39].hp = 1000;
        thingTypes[39].canBeAttacked = 1;
        thingTypes[39].isDropOff = 1;
        thingTypes[39].dropOffMultiplier = 1.3f;
        thingTypes[39].isBuilding = 1;
        thingTypes[39].xpToNextLevel = 1000;

        // dummy
        thingTypes[40].name = "Training dummy";
        thingTypes[40].description = "Units can attack this to gain xp";
        thingTypes[40].sprite = dummySprite;
        thingTypes[40].hp = 1000;
        // Both dummies set their fight and frag xp explicitly, so CalculateThingXps leaves them
        // alone.
        thingTypes[40].xpForFight = 2;
        thingTypes[40].xpForFrag = 1;
        thingTypes[40].canBeAttacked = 1;
        thingTypes[40].isDummy = 1;
        thingTypes[40].xpToNextLevel = 100;

        // dummy level 2
        thingTypes[41].name = "Better Dummy";
        thingTypes[41].description = "Units can attack this to gain xp";
        thingTypes[41].sprite = dummyL2Sprite;
        thingTypes[41].level = 2;
        thingTypes[41].richnessValue = 300;
        thingTypes[41].hp = 2000;
        thingTypes[41].xpForFight = 3;
        thingTypes[41].xpForFrag = 1;
        thingTypes[41].canBeAttacked = 1;
        thingTypes[41].isDummy = 1;
        thingTypes[41].xpToNextLevel = 100;

        //Circle regen factorer (healer)
        thingTypes[42].name = "Circle healer";
        thingTypes[42].sprite = circleRegenFactorerSprite;
        thingTypes[42].aiValue = 1200;
        thingTypes[42].isMobile = 1;
        thingTypes[42].hp = 1000;
        thingTypes[42].damage = 20;
        thingTypes[42].coolDown = 1.5f;
        thingTypes[42].range = general.circleSizeInNodes;
        thingTypes[42].arrowSprite = boosterArrow;
        thingTypes[42].canAttack = 1;
        thingTypes[42].canBeAttacked = 1;
        thingTypes[42].loots[2] = 500;
        thingTypes[42].isBuildable = 1;
        // Slot 3 is Diamonds, so the Circle healer costs 250 Diamonds and the Frenzy mage 150.
        thingTypes[42].prices[3] = 250;
        thingTypes[42].locked = 1;
        thingTypes[42].unlockRequirements.Add(thingTypes[2]);
        thingTypes[42].xpToNextLevel = 1200;
        // The Circle healer sets circleRegenFactor and the Frenzy mage sets circleCoolDownFactor;
        // the Mermaid Lord sets both.
        thingTypes[42].circleRegenFactor = 3;

        // Circle Cooldown Factorer
        thingTypes[43].name = "Frenzy mage";
        thingTypes[43].sprite = circleCoolDownFactorerSprite;
        thingTypes[43].aiValue = 1200;
        thingTypes[43].isMobile = 1;
        thingTypes[43].hp = 1000;
        thingTypes[43].damage = 20;
        thingTypes[43].coolDown = 1.5f;
        thingTypes[43].range = general.circleSizeInNodes;
        thingTypes[43].arrowSprite = boosterArrow;
        thingTypes[43].canAttack = 1;
        thingTypes[43].canBeAttacked = 1;
        thingTypes[43].loots[2] = 500;
        thingTypes[43].isBuildable = 1;
        thingTypes[43].prices[3] = 150;
        thingTypes[43].locked = 1;
        thingTypes[43].unlockRequirements.Add(thingTypes[2]);
        thingTypes[43].xpToNextLevel = 1200;
        // The Frenzy mage uses 0.85 and the Mermaid Lord 0.75.
        thingTypes[43].circleCoolDownFactor = 0.85f;

        // Diamonds
        thingTypes[44].name = "Diamonds";
        thingTypes[44].sprite = diamondsSprite;
        thingTypes[44].richnessValue = 600;
        thingTypes[44].isHarvestable = 1;
        thingTypes[44].resourceType = resourceTypes[3];
        thingTypes[44].resourceAmountTotal = 60;
        thingTypes[44].resourceAmountPerHarvest = 1 * general.harvestingMultiplier;

        // Worker level 2
        thingTypes[45].name = "Stronger worker";
        thingTypes[45].description = "Gathers resources";
        thingTypes[45].sprite = workerL2Sprite;
        thingTypes[45].hp = 300;
        thingTypes[45].damage = 3;
        thingTypes[45].isMobile = 1;
        thingTypes[45].isWorker = 1;
        // The Stronger worker sets a speed of 0.035; the basic Worker sets none and keeps the
        // constructor default.
        thingTypes[45].speed = 0.035f;
        thingTypes[45].canAttack = 1;
        thingTypes[45].canBeAttacked = 1;

        //Guard level 4
        thingTypes[46].name = "Royal Guard";
        thingTypes[46].description = "Ultimate guard";
        thingTypes[46].sprite = guardL4Sprite;
        thingTypes[46].aiValue = 200;
        thingTypes[46].level = 4;
        thingTypes[46].isMobile = 1;
        thingTypes[46].hp = 1300;
        thingTypes[46].damage = 50;
        thingTypes[46].canAttack = 1;
        thingTypes[46].canBeAttacked = 1;
        thingTypes[46].loots[0] = 150;
        thingTypes[46].xpToNextLevel = 1300;


        //Mermaid lord
        thingTypes[47].name = "Mermaid Lord";
        thingTypes[47].sprite = mermaidLordSprite;
        thingTypes[47].aiValue = 1400;
        thingTypes[47].isMobile = 1;
        thingTypes[47].speed = 0.1f;
        thingTypes[47].canWalkOnGround = 0;
        thingTypes[47].hp = 1000;
        thingTypes[47].damage = 90;
        thingTypes[47].canAttack = 1;
        thingTypes[47].canBeAttacked = 1;
        thingTypes[47].freezeDuration = 10;
        thingTypes[47].freezeFactor = 0.2f;
        thingTypes[47].loots[1] = 400;
        // Both circle factors are set on this one type.
        thingTypes[47].circleCoolDownFactor = 0.75f;
        thingTypes[47].circleRegenFactor = 3;
    }

    /// <summary>
    /// Builds each thing type's toolTip from its name, optional description, non-zero prices and,
    /// if the level is not 1, its level. The string is assigned fresh from the name on each pass,
    /// so a second run would not double it, but it is only correct after prices and levels are
    /// final.
    /// </summary>
    private void CreateThingToolTips()
    {
        foreach (ThingType thingType in thingTypes)
        {
            thingType.toolTip = thingType.name;
            // Compares against string.Empty only, so the description line is skipped just for an
            // empty string.
            if (thingType.description != string.Empty)
            {
                thingType.toolTip += "\n" + thingType.description;
            }
            // The "Price:" label is appended for every type, so a type with all prices at 0, such
            // as a Tree, ends its tooltip with an empty price line.
            thingType.toolTip += "\nPrice: ";
            for (int j = 0; j < resourceTypes.Count; j++)
            {
                if (thingType.prices[j] != 0)
                {
                    // Each non-zero price adds "Name: amount " with a trailing space. For the
                    // Knight (prices 600 Food and 300 Gold) this gives "Price: Food: 600 Gold: 300
                    // ". For the Tower it gives "Price: Wood: 200 Gold: 200 ".
                    thingType.toolTip += resourceTypes[j].name + ": " + thingType.prices[j] + " ";
                }
            }
            // For example, the Grand Knight (level 2) gets a final line "Level: 2".
            if (thingType.level != 1)
            {
                thingType.toolTip += "\nLevel: " + thingType.level;
            }
        }
    }

    /// <summary>
    /// Fills in fight and frag xp for every type whose value is still -1, leaving explicitly set
    /// values unchanged. It reads level and aiValue, so it must run after CreateThingTypes.
    /// </summary>
    private void CalculateThingXps()
    {
        foreach (ThingType thingType in thingTypes)
        {
            if (thingType.xpForFight == -1)
            {
                // Fight xp equals the level rounded to an int, so a level 2 Master Archer gets 2
                // and a level 3 Champion gets 3.
                thingType.xpForFight = Mathf.RoundToInt(thingType.level);
            }
            if (thingType.xpForFrag == -1)
            {
                // Frag xp is half the aiValue rounded up, with a floor of 1. For example, Zombie
                // aiValue 15 gives 15/2 = 7.5, ceil 8. Dragon 1000 gives 500. An aiValue of 0
                // still yields 1 because of the Max.
                thingType.xpForFrag = Mathf.RoundToInt(Mathf.Max(1, Mathf.Ceil(thingType.aiValue/2f)));
            }
        }
    }

    /// <summary>
    /// Appends a fixed set of first names, eighteen male and eighteen female, in a fixed order.
    /// Nothing clears the lists first, so calling this again would add duplicates.
    /// </summary>
    private void CreateNames()
    {
        maleNames.Add("John");
        maleNames.Add("Peter");
        maleNames.Add("Clyde");
        maleNames.Add("Tony");
        maleNames.Add("Robert");
        maleNames.Add("Martin");
        maleNames.Add("Jack");
        maleNames.Add("Bob");
        maleNames.Add("Steve");
        maleNames.Add("Carl");
        maleNames.Add("Cris");
        maleNames.Add("Edwin");
        maleNames.Add("Rob");
        maleNames.Add("Wilson");
        maleNames.Add("Wallace");
        maleNames.Add("David");
        maleNames.Add("Hugo");
        maleNames.Add("Samuel");

        // Same size as the male list, eighteen entries.
        femaleNames.Add("Kaia");
        femaleNames.Add("Kate");
        femaleNames.Add("Mary");
        femaleNames.Add("Stacy");
        femaleNames.Add("Donna");
        femaleNames.Add("Jacky");
        femaleNames.Add("Janet");
        femaleNames.Add("Wendy");
        femaleNames.Add("Susy");
        femaleNames.Add("Emma");
        femaleNames.Add("Hillary");
        femaleNames.Add("Margaret");
        femaleNames.Add("Lisa");
        femaleNames.Add("Monica");
        femaleNames.Add("Sophia");
        femaleNames.Add("Olivia");
        femaleNames.Add("Zoe");
        femaleNames.Add("Chloe");
    }

}
