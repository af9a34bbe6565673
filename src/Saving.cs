using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

public class Saving : MonoBehaviour{
    public int loadingIsInProgress;                         //This is set to 1 while loading, to avoid errors for getting component when generateMap hasn't generated map yet
    //References, used in many functions
    private General general;
    private GenerateMap generateMap;
    private ManageContent manageContent;
    //Lists for data, that has to be refreshed before saving
    public List<ThingData> thingDatas = new List<ThingData>();
    public List<CircleData> circleDatas = new List<CircleData>();
    public List<ArrowData> arrowDatas = new List<ArrowData>();
    public List<ConnectionData> connectionDatas = new List<ConnectionData>();
    public List<PlayerData> playerDatas = new List<PlayerData>();

    void Awake(){
        general = GetComponent<General>();
        generateMap = GetComponent<GenerateMap>();
        manageContent = GetComponent<ManageContent>();
        loadingIsInProgress = 0;        // We don't have to do this, everything would be fine without. We can just BE ASSURED, that we don't try to load something before save is loaded
    }
    public void Save(){    
        Debug.Log("Saving...");
        if (!Directory.Exists("Saves")){             //Create new folder, if we don't have it already
           Directory.CreateDirectory("Saves");
        }

        BinaryFormatter bformatter = new BinaryFormatter();
        // File.Create overwrites any earlier save, so only one save slot exists.
        FileStream file = File.Create("Saves/savegame.sav");            //Creats file to save to
        GameState gameState = new GameState();
        // The data lists are rebuilt right before writing, so the save reflects the current game
        // state.
        RefreshAllDatas();
        TransferDataToGameState(gameState);
        bformatter.Serialize(file, gameState);
        file.Close();       //This is how saving works
        Debug.Log("Save allthings count: "+general.allThings.Count);

        Debug.Log("Successfully saved");     //debugging
    }
    public void Load() {
        if (!Directory.Exists("Saves")) {             //We don't save "hasvesit save file" or somekind, but we could
            return;
        }
        Debug.Log("Loading..");

        // The save is read and closed before anything is destroyed, so a missing or unreadable
        // save file leaves the game as it was.
        BinaryFormatter bformatter = new BinaryFormatter();
        bformatter.Binder = new SaveGameBinder();                       //Only the game's own save types may be read back
        GameState d;
        // FileMode.Open throws when only the folder exists and the file does not.
        using (FileStream file = File.Open("Saves/savegame.sav", FileMode.Open)) {
            d = (GameState)bformatter.Deserialize(file);
        }
        Debug.Log("Load things to create: "+d.thingDatas.Count);

        // Stays 1 for the whole rebuild and goes back to 0 at the end, even when the rebuild throws.
        loadingIsInProgress = 1;

        DestroyEverythingSavable();         //So we can create and maintain the conectivity option etc. 

        try {
            ReCreateEverythingFromLoad(d);
        } finally {
            loadingIsInProgress = 0;
        }
        Debug.Log("Siia võiks lisada: thingbuttonite refresh, kaamera refresh, selectioni refresh");

        Debug.Log("Successfully loaded");        //Debugging
    }
    private void ClearListsOfDatas() {
        thingDatas.Clear();
        circleDatas.Clear();
        arrowDatas.Clear();
        connectionDatas.Clear();
        playerDatas.Clear();
    }
    /// <summary>
    /// Objects are found by tag, and Destroy only takes effect at the end of the frame, so the
    /// general lists are cleared by hand to start the rebuild from empty at once.
    /// </summary>
    private void DestroyEverythingSavable() {                           //We just destroy everything we can, after that we just create again, I think that's simpliest way, because only Start() is ran for things
        general.manageUI.creatingThing.thingType = null;
        ClearListsOfDatas();

        List<GameObject> destroyList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Thing"));        //Finds all objects in game, but They are also reided in circle visually
        if (destroyList.Count > 0) {
            Debug.Log("Destroying things. Things count: " + destroyList.Count);
        }
        for (int j = 0; j < destroyList.Count; j++) {
            Destroy(destroyList[j]);
        }
        general.allThings.Clear();

        destroyList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Circle"));
        for (int j = 0; j < destroyList.Count; j++) {
            Destroy(destroyList[j]);
        }
        general.circles.Clear();

        destroyList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
        for (int j = 0; j < destroyList.Count; j++) {
            Destroy(destroyList[j]);
        }
        general.arrows.Clear();

        general.connections.Clear();

        general.players.Clear();
    }
    /// <summary>
    /// Each data object is built from its index first and filled in a second pass, so every list
    /// exists in full before any Refresh runs.
    /// </summary>
    private void RefreshAllDatas() {
        ClearListsOfDatas();

        for (int i = 0; i < general.allThings.Count; i++) {
            thingDatas.Add(new ThingData(i));
        }
        for (int i = 0; i < general.circles.Count; i++) {
            circleDatas.Add(new CircleData(i));
        }
        for (int i = 0; i < general.arrows.Count; i++) {
            arrowDatas.Add(new ArrowData(i));
        }
        for (int i = 0; i < general.connections.Count; i++) {
            connectionDatas.Add(new ConnectionData(i));
        }
        for (int i = 0; i < general.players.Count; i++) {
            playerDatas.Add(new PlayerData(i));
        }
        foreach (ThingData data in thingDatas) {
            data.Refresh();
        }
        foreach (CircleData data in circleDatas) {
            data.Refresh();
        }
        foreach (ArrowData data in arrowDatas) {
            data.Refresh();
        }
        foreach (ConnectionData data in connectionDatas) {
            data.Refresh();
        }
        foreach (PlayerData data in playerDatas) {
            data.Refresh();
        }
   }
    void TransferDataToGameState(GameState tgameState) {                            //We put most stuf in separate data classes, for saving things, but some stuff we can just configure here
        tgameState.levelDuration = general.levelDuration;
        tgameState.difficulty = general.difficulty;
        tgameState.mapSize = general.mapSize;
        tgameState.startPosX = general.startPos.x;
        tgameState.startPosY = general.startPos.y;
        // IndexOf gives -1 when the circle is not in the list; on load that -1 would be used
        // directly as an index and throw.
        tgameState.playerStartCircleId = general.circles.IndexOf(general.playerStartCircle);             //Finds id of a circle
        tgameState.bossCircleId = general.circles.IndexOf(general.bossCircle);

        tgameState.cameraDistance = general.cameraDistance;
        tgameState.cameraX = Camera.main.transform.position.x;
        tgameState.cameraY = Camera.main.transform.position.y;
        tgameState.cameraZ = Camera.main.transform.position.z;

        tgameState.thingDatas = thingDatas;
        tgameState.circleDatas = circleDatas;
        tgameState.arrowDatas = arrowDatas;
        tgameState.connectionDatas = connectionDatas;
        tgameState.playerDatas = playerDatas;

        tgameState.levelDuration = general.levelDuration;
        tgameState.difficulty = general.difficulty;
        tgameState.mapSize = general.mapSize;
    }
    void ReCreateEverythingFromLoad (GameState d){
        int i, j;

        generateMap.mapWidth = d.mapSize;
        generateMap.mapHeight = d.mapSize;
        general.startPos = new Vector2(d.startPosX, d.startPosY);
        general.difficulty = d.difficulty;
        general.mapSize = d.mapSize;
        // This is set again after the map values, since creating the map resets the level
        // duration.
        general.levelDuration = d.levelDuration;                            //Level duration resets when map is created, so we need to set it back

        general.cameraDistance = d.cameraDistance;
        Camera.main.transform.position = new Vector3(d.cameraX, d.cameraY, d.cameraZ);

        // Players are added first because things look up their owner by playerId in
        // general.players.
        for (i = 0; i < d.playerDatas.Count; i++) {
            general.players.Add(new Player(i));
            Player player = general.players[i];                                     //This isn't needed for now, but can be used later, looks prettier
            player.levelsGainedEver = d.playerDatas[i].levelsGainedEver;
            player.resources = d.playerDatas[i].resources;
            player.resourcesHarvestedEver = d.playerDatas[i].resourcesHarvestedEver;
            player.thingsOfTypeCreatedEver = d.playerDatas[i].thingsOfTypeCreatedEver;
            player.thingsOfTypeFraggedEver = d.playerDatas[i].thingsOfTypeFraggedEver;
        }

        // Circles are created first and in saved order, so general.circles[i] lines up with
        // circleDatas[i]; the start, boss, thing and connection ids below all index into this list
        // and rely on that order.
        for (i = 0; i < d.circleDatas.Count; i++) {         //Actually we need to create all circles before creating connections or other stuff
            CircleData data = d.circleDatas[i];
            Circle circle = generateMap.CreateCircle(data.x, data.y, manageContent.terrainTypes[data.terrainTypeId], data.difficulty, data.richness, 1);
        }
        general.playerStartCircle = general.circles[d.playerStartCircleId];
        general.bossCircle = general.circles[d.bossCircleId];

        // A second pass copies the state that CreateCircle does not take as arguments.
        for (i = 0; i < d.circleDatas.Count; i++) {         //Refresh circle data, since it doesn't count visual things
            CircleData data = d.circleDatas[i];
            Circle circle = general.circles[i];                             //This isn't needed for now, but can be used later, looks prettier
            circle.isDiscovered = data.isDiscovered;
            circle.contentIsCreated = data.contentIsCreated;
            circle.reUnDiscoverTimer = data.reUnDiscoverTimer;
            circle.terrainType = manageContent.terrainTypes[data.terrainTypeId];
            circle.difficulty = data.difficulty;
            circle.richness = data.richness;
            circle.poisonDurationMultiplier = data.poisonDurationMultiplier;
            circle.poisonEffectMultiplier = data.poisonEffectMultiplier;
            circle.burnDurationMultiplier = data.burnDurationMultiplier;
            circle.burnEffectMultiplier = data.burnEffectMultiplier;
            circle.freezeDurationMultiplier = data.freezeDurationMultiplier;
            circle.freezeEffectMultiplier = data.freezeEffectMultiplier;
            circle.hasBeenOwnedMyPlayer1 = data.hasBeenOwnedMyPlayer1;
            circle.realSpeedFactors = data.realSpeedFactors;
        }

        // Connections are created before things, so a thing's connectionId finds its connection in
        // general.connections; their things are set further down.
        for (i = 0; i < d.connectionDatas.Count; i++) {
            generateMap.CreateConnection(general.circles[d.connectionDatas[i].circle1Id], general.circles[d.connectionDatas[i].circle2Id], null, null);
        }
        // Things are recreated in saved order so general.allThings[i] matches thingDatas[i].
        for (i = 0; i < d.thingDatas.Count; i++) {          //Searching for a connecion isn't optimized, but doesn't matter
            Connection spawnConnection = null;
            if (d.thingDatas[i].connectionId >= 0) {
                spawnConnection = general.connections[d.thingDatas[i].connectionId];
            }
            Circle spawnCircle = null;
            if (d.thingDatas[i].circleId >= 0) {
                spawnCircle = general.circles[d.thingDatas[i].circleId];
            }
            Debug.Log("manageContent.thingTypes[d.thingDatas[i].thingTypeId]: "+ manageContent.thingTypes[d.thingDatas[i].thingTypeId]);
            Debug.Log("general.players[d.thingDatas[i].playerId]: "+ general.players[d.thingDatas[i].playerId] );
            Debug.Log("Spawncircle "+ spawnCircle);
            Debug.Log("SpawnConnection: "+ spawnConnection);
            Thing thing = generateMap.CreateThing(d.thingDatas[i].x, d.thingDatas[i].y, manageContent.thingTypes[d.thingDatas[i].thingTypeId], spawnCircle, general.players[d.thingDatas[i].playerId], spawnConnection, 1);
            Debug.Log("Thing created, yea"  );
        }
        // Thing references are set in a second pass because a target, preferred target or last
        // poison or burn source can point to a thing with a higher index that did not exist yet
        // during the first pass.
        for (i = 0; i < d.thingDatas.Count; i++) {
            ThingData data = d.thingDatas[i];
            Thing thing = general.allThings[i];
            thing.vspeed = data.vspeed;
            thing.hspeed = data.hspeed;
            if (data.targetThingId >= 0) {
                thing.targetThing = general.allThings[data.targetThingId];
            }
            thing.ignoreTargetSeekingUntilStop = data.ignoreTargetSeekingUntilStop;
            thing.facingDirection = data.facingDirection;
            thing.visualRotation = data.visualRotation;
            thing.visualScale = data.visualScale;
            thing.targetVisualScale = data.targetVisualScale;
            thing.hp = data.hp;
            if (data.carringResourceTypeId >= 0) {
                thing.carringResourceType = manageContent.resourceTypes[data.carringResourceTypeId];
            }
            thing.carringResourceAmount = data.carringResourceAmount;
            thing.resourceAmountTotal = data.resourceAmountTotal;
            thing.coolDown = data.coolDown;
            thing.nonFightActivityCoolDown = data.nonFightActivityCoolDown;
            thing.regenCoolDown = data.regenCoolDown;
            if (data.preferredResourceId >= 0) {
                thing.preferredResource = manageContent.resourceTypes[data.preferredResourceId];
            }
            if (data.preferredTargetThingId >= 0) {
                thing.preferredTargetThing = general.allThings[data.preferredTargetThingId];
            }
            // movementListX and movementListY are parallel lists; a Y list shorter than X would
            // throw here.
            for (j = 0; j < data.movementListX.Count; j++) {
                thing.movementList.Add(new Vector2(data.movementListX[j], data.movementListY[j]));
           }
            thing.moveAgainToTargetTimer = data.moveAgainToTargetTimer;
            thing.xp = data.xp;
            thing.poisonDuration = data.poisonDuration;
            thing.poisonDps = data.poisonDps;
            if (data.lastThingThatAppliedPoisonId >= 0) {
                thing.lastThingThatAppliedPoison = general.allThings[data.lastThingThatAppliedPoisonId];
            }
            thing.burnDuration = data.burnDuration;
            thing.burnDps = data.burnDps;
            if (data.lastThingThatAppliedBurnId >= 0) {
                thing.lastThingThatAppliedBurn = general.allThings[data.lastThingThatAppliedBurnId];
            }
            thing.freezeDuration = data.freezeDuration;
            thing.freezeFactor = data.freezeFactor;
            thing.seekTargetTimer = data.seekTargetTimer;
            thing.UpdateVisualsByFreezeEtc();
        }
        // Connection things are set after things so connection.thing can point to an already created
        // thing; thingId below 0 leaves the connection without one.
        for (i = 0; i < d.connectionDatas.Count; i++) {
            Thing connectionThing = null;           //Can't just get ThingType, since thing us in other 
            ThingType thingType = null;
            if (d.connectionDatas[i].thingId >= 0) {    
                connectionThing = general.allThings[d.connectionDatas[i].thingId];
                thingType = connectionThing.thingType;
            }
            Connection connection = general.connections[i];
            connection.thing = connectionThing;
        }
        // Called once after every connection exists, so each circle gets its connection list built
        // from the full set.
        generateMap.ListConnectionsForCircles();

        foreach (Circle circle in general.circles) {
            // Only discovered circles get their visuals refreshed, since circles are created
            // undiscovered.
            if (circle.isDiscovered == 1) {                             //Circles are created undiscoverd etc, and isDiscovered - stuff can cause bugs, we just need to refresh visuals
                circle.ShowVisualsOfCirclesAndCircleThings();
            }
        }
    }
}
/// <summary>
/// Every type named in the save file passes through here before the formatter creates it; anything
/// not listed below makes Load throw a SerializationException.
/// </summary>
sealed class SaveGameBinder : SerializationBinder {                 //Lets the formatter create only save data types, nothing else from the file
    public override Type BindToType(string assemblyName, string typeName) {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (!IsAllowed(type)) {
            throw new SerializationException("Type not allowed in save file: " + typeName);
        }
        return type;
    }
    /// <summary>
    /// Allowed types are primitives, string, decimal, DateTime, types from the game's own assembly,
    /// arrays of allowed types, and System.Collections.Generic types whose type arguments are all
    /// allowed. An unresolvable name gives null and is refused.
    /// </summary>
    private static bool IsAllowed(Type type) {
        if (type == null) {
            return false;
        }
        if (type.IsArray) {
            return IsAllowed(type.GetElementType());
        }
        if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)) {
            return true;
        }
        if (type.Assembly == typeof(GameState).Assembly) {
            return true;
        }
        // Generic collections are checked through their type arguments, so List<ThingData> passes
        // but List of an outside type does not.
        if (type.IsGenericType && type.Assembly == typeof(List<>).Assembly && type.Namespace == "System.Collections.Generic") {
            foreach (Type argument in type.GetGenericArguments()) {
                if (!IsAllowed(argument)) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
}
[Serializable]                                                              
public class GameState {                                               //The class that we give to binaryFormatter, so we can bulild the one file
    //Multiple diffrent variables and lists
    public float levelDuration;
    public float difficulty;
    public int mapSize;
    public float startPosX;
    public float startPosY;
    public int playerStartCircleId;
    public int bossCircleId;
    public float cameraDistance;
    public float cameraX;
    public float cameraY;
    public float cameraZ;

    public List<ThingData> thingDatas = new List<ThingData>();
    public List<CircleData> circleDatas = new List<CircleData>();
    public List<ArrowData> arrowDatas = new List<ArrowData>();
    public List<ConnectionData> connectionDatas = new List<ConnectionData>();
    public List<PlayerData> playerDatas = new List<PlayerData>();
}
