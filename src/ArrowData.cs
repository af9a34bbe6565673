/*
 * Serializable snapshot of one arrow. Refresh copies the live arrow at general.arrows[id] into
 * these fields and stores object references as their IndexOf positions in the General lists.
 */
using System;
using UnityEngine;

[Serializable]
public class ArrowData {
	public int id;
	public float x;
	public float y;
	public int thingTypeId;
	public float vspeed;
	public float hspeed;
	public float targetPosX;
	public float targetPosY;
	public int targetThingId;
	public int circleId;
	public int playerId;
	public int shootingThingId;
	
	public ArrowData(int tid){
		id=tid;
	}
	
	public void Refresh(){
		General general=GameObject.Find("Manager").GetComponent<General>();
		// id must still index this arrow in general.arrows when Refresh runs.
		Arrow arlZ=general.arrows[id];
		x=arlZ.transform.position.x;
		y=arlZ.transform.position.y;
		thingTypeId=arlZ.thingType.id;
		vspeed=arlZ.vspeed;
		hspeed=arlZ.hspeed;
		targetPosX=arlZ.targetPos.x;
		targetPosY=arlZ.targetPos.y;
		targetThingId=general.allThings.IndexOf(arlZ.targetThing);
		circleId=general.circles.IndexOf(arlZ.circle);
		playerId=general.players.IndexOf(arlZ.player);
		shootingThingId=general.allThings.IndexOf(arlZ.shootingThing);
	}
}
