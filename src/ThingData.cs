/*
 * A serializable snapshot of one Thing, keyed by its index in General.allThings. The constructor
 * stores only that index. Refresh then reads the live Thing and copies its state, storing
 * references to other objects as list indices or ids and splitting the movement path into two
 * float lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ThingData
{
	public int id;

	public float x;

	public float y;

	public int thingTypeId;

	public float vspeed;

	public float hspeed;

	public int targetThingId;
	
	public int ignoreTargetSeekingUntilStop;
	
	public int facingDirection;	
	
	public float visualRotation;
	
	public float visualScale;
	
	public float targetVisualScale;

	public float hp;

	public int circleId;
	
	public int carringResourceTypeId;
	
	public int carringResourceAmount;
	
	public int resourceAmountTotal;
	
	public int playerId;

	public int connectionId;
	
	public float coolDown;

	public float nonFightActivityCoolDown;
	
	public float regenCoolDown;
	
	public int preferredResourceId;

	public int preferredTargetThingId;
	
	/// <summary>
	/// movementListX[i] and movementListY[i] together hold point i of the Thing's movement list.
	/// </summary>
	public List<float> movementListX = new List<float>();
	public List<float> movementListY = new List<float>();	

	public float moveAgainToTargetTimer;	
	
	public float xp;
	
	public float poisonDuration;
	public float poisonDps;
	public int lastThingThatAppliedPoisonId;

	public float burnDuration;
	public float burnDps;
	public int lastThingThatAppliedBurnId;

	public float freezeDuration;
	public float freezeFactor;	
	
	public float seekTargetTimer;
	
	/// <summary>
	/// tid must be a valid index into general.allThings, because Refresh indexes that list directly
	/// with it.
	/// </summary>
	public ThingData(int tid)
	{
		id = tid;
	}

	public void Refresh()
	{
		GameObject managerObject = GameObject.Find("Manager");
		General general = managerObject.GetComponent<General>();
		ManageContent manageContent = managerObject.GetComponent<ManageContent>();
		
		Thing thing = general.allThings[id];
						
		x = thing.transform.position.x;
		y = thing.transform.position.y;
		thingTypeId = thing.thingType.id;
		vspeed = thing.vspeed;
		hspeed = thing.hspeed;
		// IndexOf returns -1 when the target is not in allThings, so -1 means no matching target.
		// The same applies to the circle, connection, preferred target, and last poison and burn
		// sources below.
		targetThingId = general.allThings.IndexOf(thing.targetThing);
		ignoreTargetSeekingUntilStop = thing.ignoreTargetSeekingUntilStop;
		facingDirection = thing.facingDirection;		
		visualRotation = thing.visualRotation;
		visualScale = thing.visualScale;
		targetVisualScale = thing.targetVisualScale;
		hp = thing.hp;
		circleId = general.circles.IndexOf(thing.circle);
		
		// A value of -1 means nothing is carried, and it is replaced only when a resource type is
		// set.
		carringResourceTypeId = -1;
		
		if(thing.carringResourceType != null)
		{
			carringResourceTypeId = thing.carringResourceType.id;	
		}
		
		carringResourceAmount = thing.carringResourceAmount;
		resourceAmountTotal = thing.resourceAmountTotal;
		
		// The player and the preferred resource are stored by their own id fields, not by list
		// position.
		playerId = thing.player.id;
		connectionId = general.connections.IndexOf(thing.connection);
		
		coolDown = thing.coolDown;	
		nonFightActivityCoolDown = thing.nonFightActivityCoolDown;
		regenCoolDown = thing.regenCoolDown;
		
		preferredResourceId = thing.preferredResource.id;
		
		preferredTargetThingId = general.allThings.IndexOf(thing.preferredTargetThing);
		
		// Points are appended to whatever the lists already hold, one X and one Y per point, so
		// both lists stay the same length.
		foreach(Vector2 v in thing.movementList)
		{
			movementListX.Add(v.x);
			movementListY.Add(v.y);	
		}
		
		moveAgainToTargetTimer = thing.moveAgainToTargetTimer;
		
		xp = thing.xp;
		
		poisonDuration = thing.poisonDuration;
		poisonDps = thing.poisonDps;
		lastThingThatAppliedPoisonId = general.allThings.IndexOf(thing.lastThingThatAppliedPoison);

		burnDuration = thing.burnDuration;
		burnDps = thing.burnDps;
		lastThingThatAppliedBurnId = general.allThings.IndexOf(thing.lastThingThatAppliedBurn);		
		
		freezeDuration = thing.freezeDuration;
		freezeFactor = thing.freezeFactor;
		seekTargetTimer = thing.seekTargetTimer;
	}	
}
