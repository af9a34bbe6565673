/*
 * Flies a projectile from its spawn point toward a target Thing and applies damage and status
 * effects on arrival or along the way. Awake looks up the manager components and the sprite child,
 * so Init must come after it; Init fixes the aim point, velocity and sprite rotation once. Each
 * unpaused FixedUpdate calls MoveAround, which checks whether the arrow leaves its circle,
 * resolves hits and moves it by (hspeed, vspeed). Remove takes the arrow out of general.arrows and
 * destroys its object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour {
	public Arrow arrow;
	public GameObject visual;
	public SpriteRenderer spriteRenderer;
	public Vector2 currentPos;
	public float realSpeed;
	private Vector2 unitVector;
	private GameObject manager;
	public ManageContent manageContent;
	public GenerateMap generateMap;
	public General general;
	public ManageUI manageUI;
	public ThingType thingType;
	public float vspeed; public float hspeed;
	public Vector2 targetPos;
	public Thing targetThing;
	public Circle circle;
	public Player player;
	public Thing shootingThing;

	private void Awake() {
		manager=GameObject.Find("Manager");
		arrow=GetComponent<Arrow>();
		manageContent=manager.GetComponent<ManageContent>();
		generateMap=manager.GetComponent<GenerateMap>();
		general=manager.GetComponent<General>();
		manageUI=manager.GetComponent<ManageUI>();
		visual=transform.FindChild("Visual").gameObject;
		spriteRenderer=visual.GetComponent<SpriteRenderer>();
		hspeed=0;
		vspeed=0;
	}
	public void Init(ThingType tthingType, Circle tcircle, Player tplayer, Thing ttargetThing, Thing tshootingThing) {
		thingType=tthingType;
		circle=tcircle;
		player=tplayer;
		spriteRenderer.sprite=thingType.arrowSprite;
		
		targetThing=ttargetThing;
		shootingThing=tshootingThing;
		currentPos=new Vector2(transform.position.x,transform.position.y);
		
		// Aims where the target will be after one more step at its own speed, which leads a moving
		// target.
		float tx=targetThing.transform.position.x+targetThing.hspeed;
		float ty=targetThing.transform.position.y+targetThing.vspeed;
		
		// A power of 1 leaves the value unchanged, so sway is accuracyLack times distance: 0.05
		// over 10 units allows ±0.5 on each axis.
		float sway=Mathf.Pow((float)thingType.accuracyLack*Vector2.Distance(currentPos,new Vector2(tx,ty)),1);

		tx+=UnityEngine.Random.Range(-sway,sway);
		ty+=UnityEngine.Random.Range(-sway,sway);
		
		targetPos=new Vector2(tx,ty);
		
		realSpeed=(float)thingType.arrowSpeed;
		unitVector=targetPos-currentPos;
		// Dividing by the magnitude gives a unit direction, so each step covers exactly realSpeed.
		unitVector/=unitVector.magnitude;
		hspeed=realSpeed*unitVector.x;
		vspeed=realSpeed*unitVector.y;
		Vector3 dif=new Vector3(tx,ty,transform.position.z)-transform.position;
		float rotateDif=(float)Math.Atan2(dif.y,dif.x)*Mathf.Rad2Deg;
		// Only the Visual child is turned to face the aim point.
		visual.transform.rotation=Quaternion.AngleAxis(rotateDif, Vector3.forward);
		if(thingType.arrowParticles==0){
			visual.GetComponent<ParticleSystem>().enableEmission=false;
		}
	}
	void FixedUpdate() {
		if(general.isPaused==0){
			MoveAround();
		}
	}
	private void MoveAround(){
		currentPos=new Vector2(transform.position.x,transform.position.y);
		// The arrow is dropped if its next position lies outside its circle and the connected
		// circles, with a 0.2 margin.
		if(circle.PointIsInCircleOrConnectedCircles(transform.position.x+hspeed,transform.position.y+vspeed,0.2f)==0){
			Remove();
		}

		// The arrow counts as arrived when the aim point is within one step.
		if(Vector2.Distance(currentPos,targetPos)<=realSpeed*1){
			//arrived
			float damageX=thingType.damage;
			if(thingType.splashRadius<=0){
				// A single-target hit needs the target within 1.7 steps of the impact point, so a
				// target that moved away can be missed.
				if(targetThing!=null&&Vector2.Distance(currentPos,targetThing.currentPos)<realSpeed*1.7f){
					ApplyPoisonsAndOthers(targetThing);
					// The knockback source is one step back along the flight line.
					targetThing.TakeDamage(damageX,shootingThing,0,0,currentPos-realSpeed*unitVector,thingType.knockBackDistance);
				}
			} else {
				if(thingType.lineAttackRadius<=0){
					generateMap.CreateSplashEffect(currentPos.x,currentPos.y,thingType);
				}
				// The loop runs from the end, so if a hit removes a thing from things, the indices
				// still to visit stay valid.
				for(int i=circle.things.Count-1; i>=0; i--){
					if(circle.things[i].CanBeFoughtByPlayer(player)==1){
						if(Vector2.Distance(currentPos,circle.things[i].currentPos)<=thingType.splashRadius){
							ApplyPoisonsAndOthers(circle.things[i]);
							circle.things[i].TakeDamage(damageX,shootingThing,0,0,currentPos-realSpeed*unitVector,thingType.knockBackDistance);
						}
					}
				}
				// Splash also reaches things in connected circles, because the radius can cross
				// the edge of the arrow's own circle.
				foreach(Circle tcircle in circle.connectedCircles){
					for(int j=tcircle.things.Count-1; j>=0; j--){
						if(tcircle.things[j].CanBeFoughtByPlayer(player)==1){
							if(Vector2.Distance(currentPos,tcircle.things[j].currentPos)<=thingType.splashRadius){
								ApplyPoisonsAndOthers(tcircle.things[j]);
								tcircle.things[j].TakeDamage(damageX,shootingThing,0,0,currentPos-realSpeed*unitVector,thingType.knockBackDistance);
							}
						}
					}
				}
			}
			Remove();
		} else if(thingType.lineAttackRadius>0){
			//attack what's in line upon walk
			float damageX=thingType.damage*Time.deltaTime;
			for(int i=circle.things.Count-1; i>=0; i--){
				if(circle.things[i].CanBeFoughtByPlayer(player)==1){
					if(Vector2.Distance(currentPos,circle.things[i].currentPos)<=thingType.lineAttackRadius){
						ApplyPoisonsAndOthers(circle.things[i]);
						circle.things[i].TakeDamage(damageX,shootingThing,0,0,currentPos-realSpeed*unitVector,thingType.knockBackDistance);
					}
				}
			}
			foreach(Circle tcircle in circle.connectedCircles){
				for(int j=tcircle.things.Count-1; j>=0; j--){
					if(tcircle.things[j].CanBeFoughtByPlayer(player)==1){
						if(Vector2.Distance(currentPos,tcircle.things[j].currentPos)<=thingType.lineAttackRadius){
							ApplyPoisonsAndOthers(tcircle.things[j]);
							tcircle.things[j].TakeDamage(damageX,shootingThing,0,0,currentPos-realSpeed*unitVector,thingType.knockBackDistance);
						}
					}
				}
			}
		}
		
		if((hspeed!=0)||(vspeed!=0)){
			transform.Translate(new Vector3(hspeed,vspeed,0));
		}
	}
	private void ApplyPoisonsAndOthers(Thing tthing){
		// Each effect is applied only when its duration is positive, with shootingThing as the
		// source.
		if(thingType.poisonDuration>0){
			tthing.ApplyPoison(thingType.poisonDuration,thingType.poisonDps,shootingThing);
		}
		if(thingType.burnDuration>0){
			tthing.ApplyBurn(thingType.burnDuration,thingType.burnDps,shootingThing);
		}
		if(thingType.freezeDuration>0){
			tthing.ApplyFreeze(thingType.freezeDuration,thingType.freezeFactor,shootingThing);
		}
	}
	public void Remove(){
		general.arrows.Remove(arrow);
		Destroy(gameObject);
	}
}
