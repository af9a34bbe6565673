/*
 * Player keeps one entry per resource type and per thing type, in the order ManageContent lists
 * them. Its constructor sizes these lists and fills the first four resources from General's start
 * values. That needs the Manager object, at least four resource types, and a player colour for the
 * id. PlayerData is a serializable record that Refresh fills from general.players[id] by assigning
 * list references, so it shares lists with the live Player.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player {

    public int id;
    public List<int> resources = new List<int>();
    public List<int> resourcesHarvestedEver = new List<int>();
    public Color color;
    public List<Thing> things = new List<Thing>();
    public List<int> thingsOfType = new List<int>();
    public List<int> thingsOfTypeCreatedEver = new List<int>();
    public List<int> thingsOfTypeFraggedEver = new List<int>();
    public int levelsGainedEver;

    public Player(int tid) {
        GameObject manager = GameObject.Find("Manager");
        General general = manager.GetComponent<General>();
        ManageContent manageContent = manager.GetComponent<ManageContent>();
        id = tid;
        // The id doubles as an index into ManageUI's playerColors.
        color = GameObject.Find("Manager").GetComponent<ManageUI>().playerColors[id];
        levelsGainedEver = 0;
        for ( int r = 0; r < manageContent.resourceTypes.Count; r++) {
            resources.Add(0);
            resourcesHarvestedEver.Add(0);
        }
        resources[0] = general.startWood;
        resources[1] = general.startFood;
        resources[2] = general.startGold;
        resources[3] = general.startDiamonds;

        for ( int t = 0; t < manageContent.thingTypes.Count; t++) {
            thingsOfType.Add(0);
            thingsOfTypeCreatedEver.Add(0);
            thingsOfTypeFraggedEver.Add(0);
        }
    }

    /// <summary>
    /// Adds to both the current amount and the lifetime total. A negative amount lowers both.
    /// </summary>
    public void GetResource(int resourceTypeId, int tamount) {
        resources[resourceTypeId] += tamount;
        resourcesHarvestedEver[resourceTypeId] += tamount;
    }
}

[System.Serializable]
public class PlayerData {

    public int id;
    public List<int> resources = new List<int>();
    public List<int> resourcesHarvestedEver = new List<int>();
    public List<int> thingsOfTypeCreatedEver = new List<int>();
    public List<int> thingsOfTypeFraggedEver = new List<int>();
    public int levelsGainedEver;

    /// <summary>
    /// Only the id is set. The lists stay empty until Refresh is called.
    /// </summary>
    public PlayerData(int tid) {
        id = tid;
    }

    public void Refresh() {
        General general = GameObject.Find("Manager").GetComponent<General>();
        Player player = general.players[id];
        levelsGainedEver = player.levelsGainedEver;
        // Assigning the list gives PlayerData the same List object as the Player, so later changes
        // to the player show here.
        resources = player.resources;
        resourcesHarvestedEver = player.resourcesHarvestedEver;
        thingsOfTypeCreatedEver = player.thingsOfTypeCreatedEver;
        thingsOfTypeFraggedEver = player.thingsOfTypeFraggedEver;
    }
}
