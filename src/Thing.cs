using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Thing : MonoBehaviour {

		public GameObject visualGroup;
		public GameObject visual, visualAura, visualBurn, visualFreeze;
		public GameObject selectionCircle, healthBarGroup, healthBarFront, xpBarGroup, xpBarFront, xpBarBack;
		public SpriteRenderer spriteRenderer, auraSpriteRenderer;
		public float realSpeed;
		public float realRegen;
		public Vector2 currentPos;
		public float locationFixingSpeed;
		public Thing thing;
		public GameObject prefArrow;
		public Material defaultMaterial;
		public Material flashMaterial;
		public Material flashHealMaterial;
		public float removeFlashTimer;

		public float doubleClickTimer;
		public int selectedStatus;
		public float selectionCircleFlashTimer;
		public Color defaultSpriteColor;
		public float delayBeforeKnockback;
		GameObject manager;
		public	ManageContent manageContent;
		public	GenerateMap generateMap;
		public	General general;
		public	ManageUI manageUI;

		public	ThingType thingType;
		public	float speedMultiplier;
		public	float coolDownMultiplier;
		public	float regenMultiplier;

		public	float vspeed;
		public	float hspeed;
		public List<Vector2> movementList = new List<Vector2>();
		public	Thing targetThing;
		public	int ignoreTargetSeekingUntilStop;
		public	int facingDirection; // 1= right, -1=left, 2=up, -2=down
		public	float visualRotation;
		public	float visualScale, targetVisualScale;
		public	float hp;
		public	Circle circle;

		public	ResourceType carringResourceType;
		public	int carringResourceAmount;
		public	int resourceAmountTotal;
		public	Player player;
		public	Connection connection;
		public	float coolDown;
		public	float nonFightActivityCoolDown;
		public	float regenCoolDown;
		public	ResourceType preferredResource;
		public	Thing preferredTargetThing;
		public	float moveAgainToTargetTimer;
		public	float xp;
		public	float poisonDuration;
		public	float poisonDps;
		public	Thing lastThingThatAppliedPoison;
		public	float burnDuration;
		public	float burnDps;
		public	Thing lastThingThatAppliedBurn;
		public	float freezeDuration;
		public	float freezeFactor;
		public	float seekTargetTimer;
		public	int beingKnockedBack;
		public Vector2 knockBackTargetPos;

		void Awake () {
				manager = GameObject.Find ("Manager");
				thing = GetComponent<Thing> ();
				manageContent = manager.GetComponent<ManageContent> ();
				generateMap = manager.GetComponent<GenerateMap> ();
				general = manager.GetComponent<General> ();
				manageUI = manager.GetComponent<ManageUI> ();

				visualGroup = transform.FindChild ("VisualGroup").gameObject;
				visual = visualGroup.transform.FindChild ("Visual").gameObject;
				visualAura = visualGroup.transform.FindChild ("VisualAura").gameObject;
				visualBurn = visualGroup.transform.FindChild ("VisualBurn").gameObject;
				visualFreeze = visualGroup.transform.FindChild ("VisualFreeze").gameObject;
				selectionCircle = visualGroup.transform.FindChild ("Selection").gameObject;
				healthBarGroup = visualGroup.transform.FindChild ("HealthBarGroup").gameObject;
				healthBarFront = healthBarGroup.transform.FindChild ("HealthBarFront").gameObject;
				xpBarGroup = visualGroup.transform.FindChild ("XpBarGroup").gameObject;
				xpBarFront = xpBarGroup.transform.FindChild ("XpBarFront").gameObject;
				xpBarBack = xpBarGroup.transform.FindChild ("XpBarBack").gameObject;

				spriteRenderer = visual.GetComponent<SpriteRenderer> ();
				auraSpriteRenderer = visualAura.GetComponent<SpriteRenderer> ();

				if (visualBurn == null) {
						Debug.Log ("Visualburn null");
				}

				hspeed = 0;
				vspeed = 0;
				visualScale = 1;
				targetVisualScale = visualScale;
				locationFixingSpeed = 0.5f;
				carringResourceType = null;
				carringResourceAmount = 0;
				connection = null;
				coolDown = 0;
				nonFightActivityCoolDown = 0;
				regenCoolDown = 0f;
				defaultMaterial = spriteRenderer.material;
				// -999 marks an idle timer; the flash and selection-flash checks skip it so they
				// reset only once.
				removeFlashTimer = -999;
				doubleClickTimer = 0;
				visualRotation = 0;
				preferredResource = manageContent.resourceTypes [1];
				selectedStatus = 0;
				selectionCircleFlashTimer = 0f;
				moveAgainToTargetTimer = 0f;
				poisonDps = 0f;
				poisonDuration = 0f;
				burnDps = 0f;
				burnDuration = 0f;
				freezeFactor = 1f;
				freezeDuration = 0f;
				defaultSpriteColor = Color.white;
				// A random start offset keeps many things from seeking targets on the same frame.
				seekTargetTimer = UnityEngine.Random.value;
				beingKnockedBack = 0;
				delayBeforeKnockback = 0f;
		}

		public	void Init (ThingType tthingType, Circle tcircle, Player tplayer, Connection tconnection, int ignoreFreePlaceFinding) {
				thingType = tthingType;
				circle = tcircle;
				player = tplayer;
				spriteRenderer.sprite = thingType.sprite;
				auraSpriteRenderer.color = player.color;

				hp = thingType.hp;
				resourceAmountTotal = thingType.resourceAmountTotal;
				xp = 0;

				facingDirection = 1;

				// Walls keep their given position; everything else looks for a free spot unless
				// told not to.
				if (ignoreFreePlaceFinding == 0 && thingType.isWall == 0) {
						int foundFreeLocation = JumpToFreeLocation ();
						if (foundFreeLocation == 0) { //failed
								Debug.Log ("Failed to find free location");
						}
				}

				currentPos = new Vector2 (transform.position.x, transform.position.y);

				healthBarGroup.SetActive (false);
				xpBarGroup.SetActive (false);

				// Things not owned by players[1] start hidden unless their circle is discovered.
				if (player != general.players [1]) {
						if (circle == null) {
								HideVisual ();
						}
						if (circle != null && circle.isDiscovered == 0) {
								HideVisual ();
						}
				}

				DiscoverMyCircle (0);

				//set layer nr
				if (thingType.isBuilding == 1) { // for now, all mobiles and buildings will be separated from each other for proper raycasting and point detection
						SetLayer (general.layerNrBuildings);
						SetSortingLayer ("Buildings");
				}
				if (thingType.isMobile == 1) {
						SetLayer (general.layerNrMobiles);
						SetSortingLayer ("Mobiles");
				}

				// A wall registers itself on its connection so that seek code can find it through
				// circle.connections.
				if (thingType.isWall == 1) {
						connection = tconnection;
						connection.thing = thing;
						visual.transform.localScale = new Vector3 (1, 1, 1);

						if (connection.isHorisontal == 1) {
								spriteRenderer.sprite = thingType.spriteForHor;
						}
				}

				// Only players[1] triggers auto-spawn and first-build unlocks. The unlock runs
				// only on the first build of a type in this map.
				if (player == general.players [1]) {
						if (thingType.isAutoSpawnThing == 0) {
								CheckToCreateAutoSpawnThing (circle, general.players [1]);
						}				

						if (thingType.hasBeenBuiltInThisMap == 0) {
								thingType.hasBeenBuiltInThisMap = 1;
								general.UnLockThingsFromNewThing (thingType);
						}
						thingType.hasBeenBuiltInThisMap = 1;
				}

				//add myself to circle bonuses
				if (circle != null) {
						circle.AddToCircleBonuses (thing);
				}


		}

		void FixedUpdate () {
				if (general.isPaused != 0) {
						return;
				}

				if (thingType.isMobile == 1) {
						MoveTheTransform ();
				}
                
		}

		void Update () {
				if (general.isPaused != 0) {
						return;
				}

				UpdatePoisonsAndOthers ();

				DoubleClicksOnThis ();

				selectedStatus = manageUI.IsSelected (thing);
				MouseMovement ();

				TweenVisuals ();

				moveAgainToTargetTimer -= Time.deltaTime;

				//speeds ===========
				speedMultiplier = Mathf.Clamp (freezeFactor *  circle.realSpeedFactors [player.id], 0.01f, 100f); //this also involves general power differences between the players
				coolDownMultiplier = Mathf.Clamp (circle.realCoolDownFactors [player.id] / freezeFactor, 0.05f, 50f);
                
				// Cooldowns tick at deltaTime divided by the multiplier. A multiplier of 2 makes
				// them run half as fast, and 0.5 makes them run twice as fast. The clamp to
				// 0.05..50 keeps the divisor away from zero.
				coolDown -= Time.deltaTime / coolDownMultiplier;
				nonFightActivityCoolDown -= Time.deltaTime / coolDownMultiplier;
                                
				realSpeed = thingType.speed * speedMultiplier;
				realSpeed = Mathf.Min (realSpeed, general.speedMax);
                
				realRegen = thingType.naturalRegen;
				// Area regen is used only for types with no natural regen of their own. A circle
				// factor of 1.5 gives +0.5 hp per tick, and 0.8 gives -0.2, which is dealt as
				// damage.
				if (realRegen == 0 && circle.realRegenFactors [player.id] != 0) {
						realRegen = circle.realRegenFactors [player.id] - 1;
						realRegen = Mathf.Clamp (realRegen, -500f, 500f);
				}

				//natural regen
				if (hp < thingType.hp && realRegen != 0) {
						regenCoolDown -= Time.deltaTime;
						if (regenCoolDown <= 0) {
								// Regen is applied in whole one-second ticks, and only while hp is
								// below max.
								regenCoolDown = 1;
								if (realRegen > 0) {
										GainHealth (realRegen, 1);
								} else {
										TakeDamage (-realRegen, null, 0, 1, new Vector2 (0, 0), 0);
								}
						}
				}

				//attack, heal, harvest etc ============
				if (beingKnockedBack == 0 || delayBeforeKnockback > 0) {
						delayBeforeKnockback -= Time.deltaTime;
						if (targetThing != null) {
								//check if we're close to it. We could well be so far that we can't move and find our way there
								float workRange = general.workdDistance;
								if (thingType.canAttack == 1 && targetThing.CanBeFoughtByPlayer (player) == 1) {
										workRange = thingType.range; 
								}
								float distance = Vector2.Distance (currentPos, targetThing.currentPos);
								if (distance <= workRange ) {
										//it doesn't matter that we might be still far away, as long as our ranged attack can hit the target
										//or is the target connected to things? In that case just go on and do stuff (try to do stuff)
										if (targetThing.circle == circle || circle.connectedCircles.Contains (targetThing.circle)) {
												if (moveAgainToTargetTimer <= 0) {
														// Stopping is skipped while the re-path timer runs,
														// so a fresh path is not cut off in the same second.
														StopAllMovements ();
												}
												NecromancyAtTarget ();
												WorkAtTarget ();
												HealAtTarget ();
												FightAtTarget ();
										} else {
												//target is not in our circle! Also, it is not connected to our circle. It means that it is too far away. We can just keep shooting at it but first try to get closer!
												if (moveAgainToTargetTimer <= 0) {
														// Things not owned by players[1] give up on targets
														// outside their circle and its neighbours instead of
														// pathing far away.
														if (player != general.players [1] && circle.PointIsInCircleOrConnectedCircles (targetThing.currentPos.x, targetThing.currentPos.y, 0) == 0) {
																StopAllMovements ();
																ResetTargetThing ();
														} else {
																// Re-path only when near the end of the current
																// path, and at most once per moveAgainToTargetTimer.
																if (movementList.Count < 2) { //don't attempt to find a new way to it constantly. 
																		StopAllMovements ();
																		MoveToThing (targetThing);
																		moveAgainToTargetTimer = general.moveAgainToTargetTimer;
																}
														}
												}
										}
								} else {
										//out of our range - move towards the target
										if (moveAgainToTargetTimer <= 0) {
												//don't attempt to find a new way to it constantly. This is because move always begins by setting our move-path to zero, and then recalculating it - this can cause a stutter of 1 frame
												//so better not to do it 60 times a second or something. Retry every N sec
												if (player != general.players [1] && circle.PointIsInCircleOrConnectedCircles (targetThing.currentPos.x, targetThing.currentPos.y, 0) == 0) {
														StopAllMovements ();
														ResetTargetThing ();
												} else {
														if (movementList.Count < 2) {
																StopAllMovements (); // to ensure that I can have a re-targeting look
																MoveToThing (targetThing);
																moveAgainToTargetTimer = general.moveAgainToTargetTimer;
														}
												}
										}
								}
						}		

						//don't stay inside a block thing - get away!
						if (IsMoving () == 0) {
								// A unit standing inside another thing steps to a random nearby
								// point once it stops.
								if (ThingThatCollidesUsAtOffset (0, 0) != null) { 
										MoveToRandomNearbyPoint ();
										moveAgainToTargetTimer = general.moveAgainToTargetTimer;
								}
						}

						//walking in general =================
						if (movementList.Count > 0) {
								// hspeed and vspeed are applied as a raw Translate each
								// FixedUpdate, not scaled by time. A waypoint counts as reached
								// within 1.5 steps. At realSpeed 0.1 that means within 0.15 units;
								// otherwise the unit would overshoot back and forth around the
								// point.
								if (Vector2.Distance (currentPos, movementList [0]) > realSpeed * 1.5) { //translate every frame is a bit imprecise as at low speeds it won't stop there good at all
										Vector2 move = movementList [0] - currentPos;
										move = move / move.magnitude;
										hspeed = realSpeed * move.x;
										vspeed = realSpeed * move.y;
								} else {
										StopThisMovement ();
								}
						}

						//seek new target - even if we're attacking stuff. AI behaves strangely if we don't seek new preffered targets constantly
						seekTargetTimer -= Time.deltaTime;
						if (seekTargetTimer <= 0) {
								// Retries between 0.5 and 1.5 s are randomised for the same
								// reason.
								seekTargetTimer = UnityEngine.Random.Range (0.5f, 1.5f);
								if (targetThing == null && ignoreTargetSeekingUntilStop == 0) {
										SeekNecromancyTarget ();
										SeekWorkTarget ();
										SeekHealTarget ();
										SeekFightTarget ();
								}
						}

				}
						
		}
		void selectWorkersInMyCircle() {
				for (int i = 0; i < circle.things.Count; i++) { //includes buildings etc. which can't actually move too
						Thing tthing = circle.things [i]; //and add to manageUI.selectedThings all ours which are workers
						if (tthing.player == player && tthing.thingType.isWorker == 1) {
								manageUI.SelectAdd (tthing);
						}
				}
		}

		void selectMeleeInMyCircle() {
				for (int i = 0; i < circle.things.Count; i++) { //includes buildings etc. which can't actually move too
						Thing tthing = circle.things [i]; //and add to manageUI.selectedThings all ours which are melee
						if (tthing.player == player && tthing.thingType.canAttack == 1 && tthing.thingType.range <= general.meleeRange && tthing.thingType.healAmount == 0 && tthing.thingType.isWorker == 0) {
								manageUI.SelectAdd (tthing);
						}
				}
		}

		void selectRangedInMyCircle() {
				for (int i = 0; i < circle.things.Count; i++) { //includes buildings etc. which can't actually move too
						Thing tthing = circle.things [i]; //and add to manageUI.selectedThings all ours which are not melee
						if (tthing.player == player && tthing.thingType.range > general.meleeRange) {
								manageUI.SelectAdd (tthing);
						}
				}
		}

		void selectSameThingTypeInMyCircle() {
				for (int i = 0; i < circle.things.Count; i++) { //includes buildings etc. which can't actually move too
						Thing tthing = circle.things [i]; //and add to manageUI.selectedThings all ours which are of the same type
						if (tthing.player == player && tthing.thingType == thingType) {
								manageUI.SelectAdd (tthing);
						}
				}
		}

		void OnMouseOver () {
				if (general.isPaused != 0) {
						return;
				}

				if (manageUI.ClickedOnUI () == 0) {
						if (player == general.players [1] && Input.GetMouseButtonDown (0)) {
								//select single/double click

								if (selectedStatus == 1 && doubleClickTimer > 0) {//select a bunch of things!
										if (thingType.isWorker == 1) {
												selectWorkersInMyCircle ();
										}
										if (thingType.range <= general.meleeRange && thingType.isWorker == 0 && thingType.healAmount == 0) {
												selectMeleeInMyCircle ();
										}
										if (thingType.range > general.meleeRange) {
												selectRangedInMyCircle ();
										}
										selectSameThingTypeInMyCircle ();

								} else {
										//show double click time span here. I.e. if we've clicked a second time already, select a bunch of things
										doubleClickTimer = manageUI.doubleClickDuration;
										manageUI.SelectOnly (thing);
								}
						}

						//only show details popup on visible things which are NOT ours to make sure it doesnt' bork out when right-clicking ourselves into an enemy (because we're no longer selected and therefore our tooltip doesn't show')
						if (player != general.players [1] && Input.GetMouseButton (0) && visualGroup.activeSelf) {
								manageUI.ShowToolTipFromWorldPoint (currentPos.x, currentPos.y, GetDetailsString ()); //updated everyframe so don't hide it...
						}


						if (Input.GetMouseButtonDown (1)) {
								//order all selected things to come here and gather or attack
								for (int i = 0; i < manageUI.selectedThings.Count; i++) {
										Thing selectedThing = manageUI.selectedThings [i];	

										//just a gui thing - show that they're moving to something
										if (ThingCanTargetOtherThing (selectedThing, thing) == 1) {
												ShowSelectionCircleFlash ();
										}

										// A right-click assigns this as a target per role:
										// attackers when it is fightable, workers when it carries
										// a resource, healers when it is damaged.
										if (selectedThing.thingType.canAttack == 1 && CanBeFoughtByPlayer (selectedThing.player) == 1) {
												selectedThing.targetThing = thing;
										}
										if (selectedThing.thingType.isWorker == 1 && thingType.resourceType != null) {
												selectedThing.preferredTargetThing = thing;
												selectedThing.targetThing = thing;
												selectedThing.preferredResource = thingType.resourceType;
										}
										if (hp < thingType.hp && selectedThing.thingType.healAmount != 0) {
												selectedThing.targetThing = thing;
										}
								}
						}
				}
		}

		int IsMoving () {
				if (hspeed != 0 || vspeed != 0) {
						return 1;
				}
				if (movementList.Count > 0) {
						return 1;
				}
				return 0;
		}

		void MoveTheTransform () {
				// Knockback takes precedence over walking. While it runs, hspeed and vspeed are
				// ignored.
				if (hspeed != 0 || vspeed != 0 || (beingKnockedBack == 1 && delayBeforeKnockback <= 0)) {
						if (beingKnockedBack == 1 && delayBeforeKnockback <= 0) {
								if (Vector2.Distance (currentPos, knockBackTargetPos) > 0.05f) {
										// Each fixed step covers 10% of the remaining gap, so the
										// push eases out. A gap of 1 becomes 0.9, then 0.81, and
										// so on until it is within 0.05, where the knockback ends
										// and normal hspeed/vspeed movement takes over again.
										Vector2 move = (knockBackTargetPos - currentPos) * 0.1f;
										transform.Translate (new Vector3 (move.x, move.y, 0));
								} else {
										beingKnockedBack = 0;
										knockBackTargetPos = new Vector2 (0, 0);
								}
						} else {
								transform.Translate (new Vector3 (hspeed, vspeed, 0));
						}

						currentPos = new Vector2 (transform.position.x, transform.position.y);
				}
				RefreshCircle ();
		}

		int ThingCanTargetOtherThing (Thing myThing, Thing otherThing) { //does not check for range
				if (otherThing == null) {
						return 0;
				}
				// a worker can target stuff with preferred resources
				if (myThing.thingType.isWorker == 1 && otherThing.thingType.resourceType != null) {
						return 1;
				}
				// an attacker can target stuff that we can fight
				if (myThing.thingType.canAttack == 1 && otherThing.CanBeFoughtByPlayer (myThing.player) == 1) {
						return 1;
				}
				// a healer can target any damaged thing
				if (myThing.thingType.healAmount != 0 && otherThing.hp < otherThing.thingType.hp) {
						return 1;
				}
				return 0;
		}

		void MouseMovement () {
				if (Input.GetMouseButtonDown (1) && manageUI.ClickedOnUI () == 0 && selectedStatus == 1) {
						Thing thingPointedAt = manageUI.GetThingUnderMouse ();
						// check that the point is not a thing I can work at!
						if (ThingCanTargetOtherThing (thing, thingPointedAt) == 0 && CanMoveToPoint (manageUI.currentMouseWorldPos.x, manageUI.currentMouseWorldPos.y) == 1) {							
								StopAllMovements (); //only if the point is walkable!
								ResetTargetThing ();
								// Set after StopAllMovements, which clears this flag.
								ignoreTargetSeekingUntilStop = 1;
								MoveToPoint (manageUI.currentMouseWorldPos.x, manageUI.currentMouseWorldPos.y);
						}
				}
		}

		/// <summary>
		/// Order matters. Loot and drops use the thing's position and circle before it is unlinked,
		/// the type count is decremented before the auto-spawn check so that check sees the circle
		/// without this thing, and the GameObject is destroyed last. A null fraggingPlayer means no
		/// loot and no drops.
		/// </summary>
		public	void Destroy (Player fraggingPlayer) {
				//gain loots
				if (fraggingPlayer != null) {
						fraggingPlayer.thingsOfTypeFraggedEver [thingType.id] += 1;
						for (int i = 0; i < thingType.loots.Count; i++) {
								if (thingType.loots [i] != 0) {
										// The drop roll succeeds when Random.Range(0, chance) is
										// below 1. A chance of 4 gives 25%; a chance of 1 or less
										// always drops.
										if (UnityEngine.Random.Range (0f, thingType.lootChances [i]) < 1f) {
												int amountDropped = thingType.loots [i];
												// amountDropped / 2 is integer division, so 5 gives
												// 2 and 1 gives 0. The owner keeps half on top of
												// what the fragging player receives.
												int amountKept = Mathf.RoundToInt (amountDropped / 2);
												fraggingPlayer.resources [i] += amountDropped;
												player.resources [i] += amountKept;
												if (fraggingPlayer == general.players [1]) {
														manageUI.CreateFlyingLabel (transform.position.x, transform.position.y, "+" + amountDropped, manageContent.resourceTypes [i].color);
												}
												if (player == general.players [1]) {
														manageUI.CreateFlyingLabel (transform.position.x, transform.position.y, "+" + amountKept, manageContent.resourceTypes [i].color);
												}
										}
								}
						}
				}

				if (connection != null && connection.thing == thing) {
						connection.thing = null;
				}
				if (circle != null) {
						circle.RemoveFromCircleBonuses (thing);
						circle.things.Remove (thing);
				}

				general.allThings.Remove (thing);

				manageUI.selectedThings.Remove (thing);

				// if this thing dropped other things, create them
				if (fraggingPlayer != null && thingType.dropsThingType != null) {
						for (int i = 0; i < thingType.dropsThingAmount; i++) {
								generateMap.CreateThing (transform.position.x, transform.position.y, thingType.dropsThingType, circle, player, connection, 0);
						}
				}

				// remove from things
				player.things.Remove (thing);
				player.thingsOfType [thingType.id] -= 1;
				CheckToCreateAutoSpawnThing (circle, general.players [1]);

				Destroy (gameObject);
		}

		public	int ThingsCollideAtOffSet (Thing thing1, Thing thing2, float offX, float offY) {
				if (thing1.circle != thing2.circle) {
						return 0;
				}
				Vector2 pos1 = new Vector2 (thing1.transform.position.x + offX, thing1.transform.position.y + offY);
				Vector2 pos2 = new Vector2 (thing2.transform.position.x, thing2.transform.position.y);
				// Things collide when their centres are within 1 unit, and only within the same
				// circle. A thing never collides with itself.
				if (Vector2.Distance (pos1, pos2) > 1) {
						return 0;
				}
				if (thing1 == thing2) {
						return 0;
				}
				return 1;
		}

		public	int ThingsCollideAtPosition (Thing thing1, Thing thing2, float xx, float yy) {
				if (thing1.circle != thing2.circle) {
						return 0;
				}
				Vector2 pos1 = new Vector2 (xx, yy);
				Vector2 pos2 = new Vector2 (thing2.transform.position.x, thing2.transform.position.y);
				if (Vector2.Distance (pos1, pos2) > 1) {
						return 0;
				}
				if (thing1 == thing2) {
						return 0;
				}
				return 1;
		}

		public	Thing ThingThatCollidesUsAtOffset (float offX, float offY) {
				for (int i = 0; i < circle.things.Count; i++) {
						if (ThingsCollideAtOffSet (thing, circle.things [i], offX, offY) == 1) {
								return circle.things [i];
						}
				}
				return null;
		}

		public	Thing ThingThatCollidesUsAtPosition (float xx, float yy) {
				for (int i = 0; i < circle.things.Count; i++) {
						if (ThingsCollideAtPosition (thing, circle.things [i], xx, yy) == 1) {
								return circle.things [i];
						}
				}
				return null;
		}

		public	int IsFreePosition (float xx, float yy) {
				Vector2 pos1 = new Vector2 (xx, yy);
				Vector2 pos2 = new Vector2 (circle.transform.position.x, circle.transform.position.y);
				// The free radius is half the circle size minus 0.5. A size of 10 allows up to 4.5
				// from the centre.
				if (Vector3.Distance (pos1, pos2) > general.circleSizeInNodes / 2 - 0.5) {
						return 0;
				}
				if (ThingThatCollidesUsAtPosition (xx, yy) != null) {
						return 0;
				}
				return 1;
		}

		public	int CanMoveToPoint (float xx, float yy) {
				Circle tcircle = general.CircleWithPoint (xx, yy);
				if (tcircle == null) {
						return 0;
				}

				if (thingType.canWalkOnGround == 0 && tcircle.terrainType.isGround == 1) {
						return 0;
				}
				if (thingType.canWalkInWater == 0 && tcircle.terrainType.isWater == 1) {
						return 0;
				}

				if (tcircle == circle) {
						return 1;
				}

				// Players[1] cannot enter undiscovered circles. Terrain rules are checked before
				// the same-circle shortcut.
				if (tcircle.isDiscovered == 0 && player == general.players [1]) { //mobile can't move onto undiscovered terrain
						return 0;
				}

				return 1;
		}

		public	void StopThisMovement () {
				movementList.RemoveAt (0);
				hspeed = 0;
				vspeed = 0;
				// Target seeking resumes only when the last waypoint is done.
				if (movementList.Count <= 0) {
						ignoreTargetSeekingUntilStop = 0;
				}
				moveAgainToTargetTimer = 0f;
		}

		public	void StopAllMovements () {
				movementList.Clear ();
				hspeed = 0;
				vspeed = 0;
				ignoreTargetSeekingUntilStop = 0;
				moveAgainToTargetTimer = 0f;
		}

		public	int JumpToFreeLocation () {
				float xx = transform.position.x;
				float yy = transform.position.y;

				// A start point outside the circle (margin 0.5) is replaced by the circle centre.
				if (circle.PointIsInCircle (xx, yy, 0.5f) == 0) {
						xx = circle.transform.position.x;
						yy = circle.transform.position.y;
				}
				Vector3 goodPos = new Vector3 (xx, yy, transform.position.z);

				// Mobiles are placed at once without any collision check.
				if (thingType.isMobile == 1) { //dirty. Mobiles should not even have to come here
						transform.position = goodPos;
						return 1;
				}

				int tooLongLoopFix = 200;
				// Up to 200 random nudges of at most locationFixingSpeed per axis. A point that
				// drifts out of the circle is reset to the start point. Returns 0 if no free spot
				// was found.
				for (int i = 0; i < tooLongLoopFix; i++) {
						if (circle.PointIsInCircle (transform.position.x, transform.position.y, 0.5f) == 0) { //half of circle. Earlier it was full circle, so now that it's half, some things didn't stay within their circle. 
								transform.position = goodPos;
						} else {
								if (ThingThatCollidesUsAtOffset (0, 0) == null) {
										return 1;
								} else {
										//move back and forward a bit
										float hspeedd = UnityEngine.Random.Range (-locationFixingSpeed, locationFixingSpeed);
										float vspeedd = UnityEngine.Random.Range (-locationFixingSpeed, locationFixingSpeed);
										transform.Translate (new Vector3 (hspeedd, vspeedd, 0));
								}
						}

				}
				return 0;
		}

		public	void MoveToRandomNearbyPoint () {
				float xx = currentPos.x;
				float yy = currentPos.y;
				while (xx == currentPos.x && yy == currentPos.y) {
						// Rounding turns each offset into -1, 0 or 1 grid steps.
						xx = currentPos.x + Mathf.RoundToInt (UnityEngine.Random.Range (-1f, 1f));
						yy = currentPos.y + Mathf.RoundToInt (UnityEngine.Random.Range (-1f, 1f)); 
				}
				// If the random point is outside the circle, no move is made this time.
				if (circle.PointIsInCircle (xx, yy, 0.5f) == 1) {
						MoveToPoint (xx, yy);
				}
		}

		public void RefreshCircle () {
				// Circle membership switches only to a directly connected circle. If the thing is
				// in none of them, it keeps its old circle.
				if (circle.PointIsInCircle (transform.position.x, transform.position.y, 0.5f) == 0) {//no longer in this circle - check which it is in now
						Circle tcircleInside = null;
						foreach (Circle tcircle in circle.connectedCircles) {
								if (tcircle.PointIsInCircle (transform.position.x, transform.position.y, 0.5f) == 1) {
										tcircleInside = tcircle;
										break;
								}
						}
						if (tcircleInside == circle) {
								Debug.Log ("New circle == circle!!");
						}
						if (tcircleInside != null) {
								circle.RemoveFromCircleBonuses (thing);
								circle.things.Remove (thing);
								circle = tcircleInside;

								//for !guaranteed transfer, make sure we cannot have two entries
								if (!circle.things.Contains (thing)) {
										circle.things.Add (thing);
										circle.AddToCircleBonuses(thing);
								}

								DiscoverMyCircle (0);

								if (circle.isDiscovered == 0 && player != general.players [1]) {
										HideVisual ();
								}
								if (player == general.players [1]) {
										CheckToCreateAutoSpawnThing (circle, player);
								}
								// if water, remove burning (this is not ideal. A burning thing can just move back and forth getting constant burning removal)
								if (circle.terrainType.isWater == 1 && burnDuration != 0) {
										RemoveBurn ();
								}
						}
				}
		}

		void CheckToCreateAutoSpawnThing (Circle tcircle, Player receivingPlayer) {
				//don't do it if doing load, we'll add them while creating the map!

				if (general.saving.loadingIsInProgress == 1) {
						return;
				}
				// check if this circle is owned by me
				if (circle.ContainsPlayerThings (receivingPlayer) == 1) {
						if (circle.ContainsHostilesToPlayer (receivingPlayer) == 0) { // if there's no hostiles, go ahead
								// if this circle does not have an autospawned unit for our player, create one
								if (circle.ContainsAutoSpawnThings (receivingPlayer) == 0) {
										tcircle.hasBeenOwnedMyPlayer1 = 1; //we won the battle there. 
										generateMap.CreateThing (tcircle.currentPos.x, tcircle.currentPos.y, manageContent.thingTypes [23], tcircle, receivingPlayer, null, 0);

										//if farm was built, create a new one. 
										if (receivingPlayer == general.players [1] && manageContent.thingTypes [2].hasBeenBuiltInThisMap == 1 && tcircle.ContainsPlayerThingsOfType (receivingPlayer, manageContent.thingTypes [2]) == 0) {
												generateMap.CreateThing (tcircle.currentPos.x, tcircle.currentPos.y, manageContent.thingTypes [2], tcircle, receivingPlayer, null, 0);
										}
								}
						}
				}
		}

		public	void MoveToThing (Thing tthing) {
				// Units aim for a random point within 0.8 of the target so a group does not stack.
				// If that point cannot be walked on, they aim at the centre instead.
				float xx = tthing.transform.position.x + UnityEngine.Random.Range (-0.8f, 0.8f);
				float yy = tthing.transform.position.y + UnityEngine.Random.Range (-0.8f, 0.8f);
				if (CanMoveToPoint (xx, yy) == 0) {
						xx = tthing.transform.position.x;
						yy = tthing.transform.position.y;
				}

				// Walls are approached even when CanMoveToPoint rejects their position.
				if (tthing.thingType.isWall == 1) {
						MoveToPoint (xx, yy);
				} else {
						if (CanMoveToPoint (xx, yy) == 1) {
								MoveToPoint (xx, yy);
						}
				}
		}

		/// <summary>
		/// This always clears the current path first, so one frame without movement follows each
		/// call.
		/// </summary>
		public	void MoveToPoint (float xx, float yy) {

				movementList.Clear ();

				Vector2 tpoint = new Vector2 (xx, yy);
				// Margin 0 uses the full circle here. Other checks use 0.5, so a point can be
				// reachable directly yet still count as outside for circle changes.
				if (circle.PointIsInCircle (xx, yy, 0f) == 1) {
						movementList.Add (tpoint);
				} else {
						List<Circle> tlist = general.DoAstar (circle, general.CircleWithPoint (xx, yy));
						if (tlist != null) {
								List<Circle> shuffledCircleList = new List<Circle> (tlist);
								// The walk runs from the last list entry back to the first. For
								// each adjacent pair, the connection point on circle i's side is
								// added first, then the one on circle i-1's side, and the clicked
								// point is added last. A null A* result leaves the list empty, so
								// the unit does not move.
								for (int i = shuffledCircleList.Count - 1; i >= 1; i--) {
										Connection thisConnection = generateMap.ConnectionBetweenCircles (shuffledCircleList [i - 1], shuffledCircleList [i]);
										if (shuffledCircleList [i] == thisConnection.circle1) {
												movementList.Add (thisConnection.circle1Point);
												movementList.Add (thisConnection.circle2Point);
										} else {
												movementList.Add (thisConnection.circle2Point);
												movementList.Add (thisConnection.circle1Point);
										}
								}
								movementList.Add (tpoint);
						}

				}
		}

		void ResetTargetThing () {
				targetThing = null;
		}

		void SeekHarvest () {
				// target preferred thing with preferred resource if found one
				if (preferredTargetThing != null && preferredTargetThing.circle == circle) {
						targetThing = preferredTargetThing;
				}

				// target preferred resource thing if found one
				if (targetThing == null && preferredResource != null) {
						for (int i = 0; i < circle.things.Count; i++) {
								if (circle.things [i].thingType.isHarvestable == 1 && circle.things [i].thingType.resourceType == preferredResource) {
										targetThing = circle.things [i];
										break;
								}
						}
				}

				if (targetThing == null) {
						for (int i = 0; i < circle.things.Count; i++) {
								if (circle.things [i].thingType.isHarvestable == 1) {
										targetThing = circle.things [i];
										break;
								}
						}
				}
		}

		void SeekDropOff () {
				for (int i = 0; i < circle.things.Count; i++) {
						if (circle.things [i].thingType.isDropOff == 1 && circle.things [i].player == player) {
								targetThing = (circle.things [i]);
								break;
						}
				}
		}

		void SeekWorkTarget () {
				if (targetThing != null) {
						return;
				}
				if (thingType.isWorker == 0) { 
						return;
				}

				if (carringResourceAmount == 0) {
						SeekHarvest ();
				} else {
						SeekDropOff ();
				}
		}

		void SeekHealTarget () {
				// healers now target any damaged wall here too! (thingType.isWall == 1). Previously only buildings
				if (targetThing != null) {
						return;
				}
				if (thingType.healAmount == 0) {
						return;
				}

				for (int i = 0; i < circle.things.Count; i++) {
						Thing tthing = circle.things [i];
						if (tthing.thingType.canBeAttacked == 1 && tthing.player == player) {
								// Poison above 1 s counts as worth healing even at full hp.
								if (tthing.hp < tthing.thingType.hp || tthing.poisonDuration > 1) {
										targetThing = tthing;
										break;
								} 
						}
				}

				//no thing in the circle - let's look in connections next
				// healer in the middle of a 1 tile wide town full of hostiles would freeze if we didn't do this
				if (targetThing == null) {
						for (int i = 0; i < circle.connections.Count; i++) {
								Connection tconnection = circle.connections [i];
								// if there's a damaged wall next to us, attempt to heal that too. We'll move there too cause targetThing.circle == circle || targetThing.thingType.isWall == 1
								if (tconnection.thing != null && tconnection.thing.player == player) {
										if (tconnection.thing.hp < tconnection.thing.thingType.hp || tconnection.thing.poisonDuration > 1) {
												targetThing = tconnection.thing;
												break;
										}
								}
						}
				}

				// if we found something, check if we need to move close to it
				if (targetThing != null) {
						// Targets in other circles are dropped unless they are walls on our
						// connections.
						if (targetThing.circle == circle || targetThing.thingType.isWall == 1) {
								if (Vector2.Distance (targetThing.currentPos, currentPos) > thingType.range) {
										MoveToThing (targetThing);
								}
						} else { //this target is in another circle - it should be checked and added only away when hte agent is close, otherwise he'll be moving forever towards it
								ResetTargetThing ();
						}
				}
		}

		void SeekNecromancyTarget () {
				if (thingType.isNecromancer == 0) {
						return;
				}
				if (targetThing != null && thingType.necromancyTargets.Contains (targetThing.thingType)) {
						return;
				}

				for (int i = 0; i < circle.things.Count; i++) {
						Thing tthing = circle.things [i];
						if (thingType.necromancyTargets.Contains (tthing.thingType)) {
								targetThing = tthing;
								break;
						} 
				}

				//no thing in the circle - let's look in connections next
				if (targetThing == null) {
						for (int i = 0; i < circle.connections.Count; i++) {
								Connection tconnection = circle.connections [i];
								if (tconnection.thing != null && thingType.necromancyTargets.Contains (tconnection.thing.thingType)) {
										targetThing = tconnection.thing;
										break;
								}
						}
				}

				// if we found something, check if we need to move close to it
				if (targetThing != null) {
						if (targetThing.circle == circle || targetThing.thingType.isWall == 1) {
								if (Vector2.Distance (targetThing.currentPos, currentPos) > thingType.range) {
										MoveToThing (targetThing);
								}
						} else { //this target is in another circle - it should be checked and added only away when hte agent is close, otherwise he'll be moving forever towards it
								ResetTargetThing ();
						}
				}
		}

		void WorkAtTarget () { //right now mostly for harvesting (all actions except dropping off)
				if (targetThing == null) {
						return;
				}
				if (thingType.isWorker == 0) {
						return;
				}

				if (nonFightActivityCoolDown <= 0) {
						nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
						if (targetThing.thingType.isHarvestable == 1) {
								carringResourceType = targetThing.thingType.resourceType; 
								// A harvest never takes more than is left. The source is
								// destroyed, credited to this player, when it reaches 0.
								int amountTaken = Mathf.Min(targetThing.thingType.resourceAmountPerHarvest, targetThing.resourceAmountTotal);
								carringResourceAmount = amountTaken;
								targetThing.resourceAmountTotal -= amountTaken;
								if (targetThing.resourceAmountTotal <= 0) {
										targetThing.Destroy (player);
								} else {
										targetThing.StartShake ();
								}
								GainXp (1);
								// The target is cleared after each harvest so that the next seek,
								// now carrying resources, picks a drop-off.
								ResetTargetThing ();
						} else if (targetThing.thingType.isDropOff == 1) {
								// Delivered amount = carried × drop-off multiplier × worker
								// multiplier, rounded. For example, 10 × 1.5 × 1.2 = 18.
								int amountGiven = Mathf.RoundToInt(carringResourceAmount * targetThing.thingType.dropOffMultiplier * thingType.workerProfitMultiplier);
								player.GetResource (carringResourceType.id, amountGiven);
								manageUI.CreateFlyingLabel (transform.position.x, transform.position.y, "+" + amountGiven, carringResourceType.color);
								carringResourceType = null;
								carringResourceAmount = 0;
								targetThing.GainXp (1);
								GainXp (1);
								ResetTargetThing ();
						}
				}
		}

		void HealAtTarget () {
				if (targetThing == null) { 
						return;
				}
				if (thingType.healAmount == 0) {
						return;
				}
				if (targetThing.player != player) {
						return;
				}

				if (nonFightActivityCoolDown <= 0) {
						nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
						// Every heal tick cures poison, even on a target at full hp.
						targetThing.RemovePoison ();

						//4x heal boost if there are no hostiles around
						float multi = 1f;
						if (circle.HasNoHostilesAlsoInConnectedCircles (player) == 1) {						
								multi = 4f;
						}

						// The boost multiplies after the cap to missing hp, so it can overshoot.
						// Missing 3 with healAmount 5 gives 12, and GainHealth clamps the result
						// to max.
						float amountHealed = multi * Mathf.Min (thingType.healAmount, targetThing.thingType.hp - targetThing.hp);
						if (amountHealed != 0) {
								targetThing.GainHealth (amountHealed, 0);
								// Xp gained equals the multiplier, so 4 when no hostiles are near.
								GainXp ((int)multi);
						}

						// reset target cause it has reached full health
						if (targetThing.hp >= targetThing.thingType.hp) { 
								ResetTargetThing ();
						}
				}
		}

		void FightAtTarget () {
				if (targetThing == null) { //this causes the NPC to stand still until another job or attack is ordered!			
						return;
				}
				if (thingType.canAttack == 0) { 
						return;
				}
				if (targetThing.CanBeFoughtByPlayer (player) == 0) {
						return;
				}

				if (coolDown <= 0) {
						coolDown = thingType.coolDown;
						if (thingType.range <= general.meleeRange) { // attack melee!
								int amount = thingType.damage;
								if (thingType.splashRadius <= 0f) {
										ApplyPoisonAndOthersToAThing(targetThing);
										targetThing.TakeDamage (amount, thing, 0, 0, currentPos, thingType.knockBackDistance);
								} else {
										// get all things within a radius and hit everyone once!
										// Counted down, so a thing that dies and leaves the list
										// does not make the next one skipped.
										for (int ii = circle.things.Count - 1; ii >= 0; ii--) {
												// Splash hits every attackable thing in range, in
												// this circle and connected ones. The direct target
												// is hit only if it is inside the radius.
												if (circle.things[ii].CanBeFoughtByPlayer(player) == 1 && Vector2.Distance (currentPos, circle.things [ii].currentPos) <= thingType.splashRadius) {
														ApplyPoisonAndOthersToAThing(circle.things[ii]);
														circle.things [ii].TakeDamage (amount, thing, 0, 0, currentPos,thingType.knockBackDistance);
												}
										}
										foreach (Circle tcircle in circle.connectedCircles) {
												for (int ii = tcircle.things.Count - 1; ii >= 0; ii--) {
														if (tcircle.things[ii].CanBeFoughtByPlayer(player) == 1 && Vector2.Distance (currentPos, tcircle.things [ii].currentPos) <= thingType.splashRadius) {
																ApplyPoisonAndOthersToAThing(tcircle.things[ii]);
																tcircle.things [ii].TakeDamage (amount, thing, 0, 0, currentPos, thingType.knockBackDistance);
														}
												}
										}

								}
						} else { // attack ranged...
								CreateArrow (0, 0, thing);
								// Idle ranged units not owned by players[1] drop their target 40%
								// of the time after each shot, so they spread fire.
								if (IsMoving () == 0 && player != general.players [1] && UnityEngine.Random.value < 0.4f) { //40% chance to reset and look for a new target
										ResetTargetThing ();
								}
						}
				}
		}

		void ApplyPoisonAndOthersToAThing(Thing tthing) {
			if (thingType.poisonDuration > 0f) {
				tthing.ApplyPoison (thingType.poisonDuration, thingType.poisonDps, thing);
			}
			if (thingType.burnDuration > 0f) {
				tthing.ApplyBurn (thingType.burnDuration, thingType.burnDps, thing);
			}
			if (thingType.freezeDuration > 0f) {
				tthing.ApplyFreeze (thingType.freezeDuration, thingType.freezeFactor, thing);
			}
		}

		void NecromancyAtTarget () {
				if (targetThing == null) { 
						return;				
				}
				if (thingType.isNecromancer == 0) {
						return;
				}
				if (!thingType.necromancyTargets.Contains (targetThing.thingType)) {
						return;
				}

				if (nonFightActivityCoolDown <= 0) {
						nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
						// The position is read before the corpse is destroyed. The results inherit
						// its circle and connection.
						Vector2 ppos = targetThing.currentPos;
						for (int i = 0; i < thingType.necromancyResultsNr; i++) {
								generateMap.CreateThing (ppos.x, ppos.y, thingType.necromancyResult, targetThing.circle, player, targetThing.connection, 0);
						}
						targetThing.Destroy (null);
						ResetTargetThing ();
				}
		}

		/// <summary>
		/// The shuffled copy is walked from the end, and the first match at the highest priority
		/// wins. Priority runs: fighting non-worker non-building, then fighting non-worker, then
		/// any fighter, then anything attackable. Dummies never qualify.
		/// </summary>
		Thing SeekFightTargetInCircle(Circle tcircle) {
				Thing foundThing = null;
				List<Thing> shuffledThingList = new List<Thing>(tcircle.things);
				shuffledThingList = general.ListThingShuffled(shuffledThingList);

				//priority 1: a fighting unit that is not a worker nor a building
				for (int ii = shuffledThingList.Count - 1; ii >= 0; ii--) {
						if (shuffledThingList [ii].thingType.canAttack == 1 && shuffledThingList [ii].thingType.isWorker == 0 && shuffledThingList [ii].thingType.isBuilding==0 && shuffledThingList [ii].thingType.isDummy == 0  && shuffledThingList[ii].CanBeFoughtByPlayer(player)==1) {
								foundThing = shuffledThingList [ii];
								break;
						}
				}
				if (foundThing == null) {
						//priority 2: a fighting thing that is not a worker
						for (int ii = shuffledThingList.Count - 1; ii >= 0; ii--) {
								if (shuffledThingList [ii].thingType.canAttack == 1 && shuffledThingList [ii].thingType.isWorker == 0 && shuffledThingList [ii].thingType.isDummy == 0 && shuffledThingList[ii].CanBeFoughtByPlayer(player)==1) {
										foundThing = shuffledThingList [ii];
										break;
								}
						}
				}
				if (foundThing == null) {
						//priority 3: any fighting thing
						for (int ii = shuffledThingList.Count - 1; ii >= 0; ii--) {
								if (shuffledThingList [ii].thingType.canAttack == 1 && shuffledThingList [ii].thingType.isDummy == 0 && shuffledThingList[ii].CanBeFoughtByPlayer(player)==1) {
										foundThing = shuffledThingList [ii];
										break;
								}
						}
				}
				//priority 4: anything we can fight
				if (foundThing == null) {					
						for (int ii = shuffledThingList.Count - 1; ii >= 0; ii--) {
								if (shuffledThingList [ii].thingType.isDummy == 0 && shuffledThingList[ii].CanBeFoughtByPlayer(player)==1) {
										foundThing = shuffledThingList [ii];
										break;
								}
						}
				}
				return foundThing;
		}

	void SeekFightTarget () {
		if (targetThing != null) { 
			return;
		}
		if (thingType.canAttack == 0) {
			return;
		}
		// A unit on an ordered move does not pick fights until it stops.
		if (IsMoving () == 1 && ignoreTargetSeekingUntilStop == 1) { 
			return;
		}
		//look in this circle
		targetThing = SeekFightTargetInCircle (circle);

		//if nothing found, look in connections
		if (targetThing == null) {
			for (int i = 0; i < circle.connections.Count; i++) {
				Connection tconnection = circle.connections [i];
				// Walls on connections are taken when they belong to another player and can be
				// attacked.
				if (tconnection.thing != null && tconnection.thing.CanBeFoughtByPlayer (player) == 1) {				
					targetThing = tconnection.thing;
					break;
				}
			}
		}
	}

		public	Arrow CreateArrow (float offX, float offY, Thing shootingThing) {
				Vector3 pos = new Vector3 (transform.position.x + offX, transform.position.y + offY, 0);
				GameObject tArrow = Instantiate (prefArrow, pos, Quaternion.identity) as GameObject;
				tArrow.transform.SetParent (generateMap.thingsGroup.transform);

				Arrow tarrowScript = tArrow.GetComponent<Arrow> ();
				tarrowScript.Init (thingType, circle, player, targetThing, shootingThing);

				// The same arrow is never registered twice.
				if (!general.arrows.Contains (tarrowScript)) {
						general.arrows.Add (tarrowScript);
				}
				return tarrowScript;
		}

		/// <summary>
		/// Own things are never fightable. Others are fightable only if their type can be attacked.
		/// </summary>
		public	int CanBeFoughtByPlayer (Player tplayer) {
				if (tplayer == player) {
						return 0;
				}
				if (thingType.canBeAttacked == 1) {
						return 1;
				}
				return 0;
		}

		public	void TakeDamage (float tamount, Thing dealingThing, int ignoreVisualAndXpGain, int dontTargetDealingThing, Vector2 knockingPos, float knockBackDistance) {				
				hp -= tamount;

				if (knockBackDistance != 0) {
						GetKnockedBack (knockingPos, knockBackDistance);
				}

				if (ignoreVisualAndXpGain == 0) {
						spriteRenderer.material = flashMaterial;
						removeFlashTimer = manageUI.flashDuration;
				}

				Player fraggingPlayer = null;
				//gain xp for hurting
				if (dealingThing != null) {
						fraggingPlayer = dealingThing.player;
						if (ignoreVisualAndXpGain == 0) {
								dealingThing.GainXp (thingType.xpForFight);
						}
				}

				// Destroy takes the thing out of general.allThings at once, so a second hit in the
				// same frame does not destroy it again.
				if (hp <= 0 && general.allThings.Contains (thing)) {	
						//xp frag creates something
						if (dealingThing != null && dealingThing.thingType.fragCreateThingType != null && thingType != dealingThing.thingType.fragCreateThingType && thingType.isBuilding==0) {
								for(int i=0 ; i < dealingThing.thingType.fragCreateThingAmount ; i++){
										generateMap.CreateThing(transform.position.x, transform.position.y, dealingThing.thingType.fragCreateThingType, circle, dealingThing.player, connection,0);
								}
						}

						//gain xp for killing
						if (dealingThing != null) {
								dealingThing.GainXp (thingType.xpForFrag);
						}
						// Destroy runs before the alert loop below, which still reads this thing's
						// circle and player.
						Destroy (fraggingPlayer);
				}

				// Only things not owned by players[1] react. Their idle fighters in this circle
				// take the attacker as target if they can reach or hit it; otherwise they step
				// randomly, one step closer per hit.
				if (dealingThing != null && dontTargetDealingThing == 0 && player != general.players [1]) { //human inhabitants of circle units target this thing that caused us damage
						//units already fighting something are not going to switch to a better target just cause they were dealt some damage in a large battle of dozens of units. It's easier on the eyes THIS way...
						for (int i = 0; i < circle.things.Count; i++) {
								Thing tthing = circle.things [i];
								if (tthing.player == player) {
										if ( tthing.thingType.canAttack == 1 && tthing.thingType.isWorker == 0 && tthing.targetThing == null) {
												// Units on an ordered move
												// (ignoreTargetSeekingUntilStop) are not pulled off
												// it.
												if (tthing.IsMoving () == 0 || tthing.ignoreTargetSeekingUntilStop == 0) {
														if (tthing.CanMoveToPoint (dealingThing.transform.position.x, dealingThing.transform.position.y) == 1 || Vector2.Distance (tthing.currentPos, dealingThing.currentPos) < tthing.thingType.range) {//is in circle or connected circle or it's within our fighting range
																tthing.targetThing = dealingThing;
														} else { //try to get closer one step at time
																tthing.MoveToRandomNearbyPoint ();
														}
												}
										}
								}
						}

				}

				UpdateHealthBar ();
		}

		public	void GainHealth (float tamount, int ignoreVisuals) {
				if (ignoreVisuals == 0) {
						spriteRenderer.material = flashHealMaterial;							
						removeFlashTimer = manageUI.flashDuration;
				}
				// Hp is floored after healing. At 10 hp, +0.5 gives 10.5, which floors back to 10,
				// so heals below 1 have no lasting effect on whole hp values; a fraction left by
				// poison or burn is kept rather than floored away.
				hp = Mathf.Max (hp, Mathf.RoundToInt (Mathf.Floor (hp + tamount)));
				hp = Mathf.Min (hp, thingType.hp);

				UpdateHealthBar ();
		}

		public	void GetKnockedBack (Vector2 knockingPos, float baseDistance) {
				//this is called from the victim side only
				if (delayBeforeKnockback > -0.5f) {
						delayBeforeKnockback = 0.05f; //if repeatedly hit, retain a 50ms delay so we know there can't be received multiple knockback movements (ie. one overwritten by another and therefore ends up with strange movement path)
				}
				beingKnockedBack = 1;
				Vector2 diffVector = currentPos - knockingPos;
				// Knockback shrinks on slow terrain: the factor is 1 - (1 - speedFactor)^1.5,
				// capped at 1. With speedFactor 0.5 that is 1 - 0.354, so about 0.65 of the base
				// distance; with speedFactor 1 the full distance applies.
				float distance = baseDistance * Mathf.Min(1f, 1f - Mathf.Pow (1f - circle.terrainType.speedFactor, 1.5f)); //half on water, a little more on hills...
				knockBackTargetPos = currentPos + (diffVector / diffVector.magnitude) * distance;
				// Halve the distance until the landing point lies in this circle or a connected
				// one (margin 0.5). For example, 2 becomes 1, 0.5, 0.25 and so on. The loop gives
				// up once the distance is at most 0.05, so the target can stay outside when the
				// unit is cornered.
				while (circle.PointIsInCircleOrConnectedCircles (knockBackTargetPos.x, knockBackTargetPos.y, 0.5f) == 0) {
						distance /= 2f;
						knockBackTargetPos = currentPos + (diffVector / diffVector.magnitude) * distance;
						if (distance <= 0.05f) {
								//break out at some point even if the things are stuck in a corner!
								break;
						}
				}
		}

		void SetLayer (int layerNr) {
				Transform[] ts = GetComponentsInChildren<Transform> ();
				foreach (Transform t in ts)
						t.gameObject.layer = layerNr;
				
				gameObject.layer = layerNr;
		}

		void SetSortingLayer (string tsortingLayerName) {
				SpriteRenderer sr;
				Transform[] ts = GetComponentsInChildren<Transform> ();
				foreach (Transform t in ts) {
						sr = t.GetComponent<SpriteRenderer> ();
						if (sr != null) {
								sr.sortingLayerName = tsortingLayerName;
						}
				}
				// The root renderer is set again on its own.
				sr = this.GetComponent<SpriteRenderer> ();
				if (sr != null) {
						sr.sortingLayerName = tsortingLayerName;
				}
		}

		public void DiscoverMyCircle (int ignoreThatItsDiscovered) {
				// Only players[1] reveals circles: its own and all connected ones.
				if (circle != null && player == general.players [1]) {

						circle.Discover (ignoreThatItsDiscovered);
						foreach (Circle tcircle in circle.connectedCircles) {
								tcircle.Discover (ignoreThatItsDiscovered);
						}

				}
		}

		public	void HideVisual () {
				visualGroup.SetActive (false);
		}

		public	void ShowVisual () {
				visualGroup.SetActive (true);
		}

		public	void UpdateHealthBar () {
				if (hp >= thingType.hp) {
						healthBarGroup.SetActive (false);
				} else {
						healthBarGroup.SetActive (true);
						// Width is proportional to the hp fraction; 30 of 60 hp gives half the
						// full scale.
						healthBarFront.transform.localScale = new Vector3 (manageUI.healthBarWithScale * hp / thingType.hp, healthBarFront.transform.localScale.y, healthBarFront.transform.localScale.z);
				}
		}

		public	void UpdateXpBar () {
				// The xp bar appears only when the thing is selected and at least halfway to the
				// next level.
				if (xp < thingType.xpToNextLevel / 2 || selectedStatus == 0) {
						xpBarGroup.SetActive (false);
				} else {
						xpBarGroup.SetActive (true);
						xpBarFront.transform.localScale = new Vector3 (manageUI.xpBarWithScale * xp / thingType.xpToNextLevel, xpBarFront.transform.localScale.y, xpBarFront.transform.localScale.z);
				}
		}

		public	void StartShake () {
				float angle = 15;
				// From rest the shake starts in a random direction; otherwise it restarts at full
				// angle in the current direction.
				if (visualRotation == 0) { // random direction for shaking then
						if (UnityEngine.Random.value < 0.5f) {
								visualRotation = angle;
						} else {
								visualRotation = -angle;
						}
				} else { // continue previous direction (if something damages it further than it is currently shaking, it's nice to see a shake starting back from 0)
						visualRotation = Mathf.Sign (visualRotation) * angle;
				}
		}

		void TweenVisuals () {
				if (visualRotation != 0) {
						// Rotation decays by 10% per frame and snaps to 0 below 0.1 degrees.
						visualRotation += -visualRotation * 0.1f;
						if (Mathf.Abs (visualRotation) < 0.1f) {
								visualRotation = 0;
						}
						visual.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, visualRotation));
				}

				//selection circle
				selectionCircleFlashTimer -= Time.deltaTime;
				// Hides the selection flash once after 0.2 s, then parks the timer at the -999
				// sentinel.
				if (selectionCircleFlashTimer < 0 && selectionCircleFlashTimer != -999) { 
						selectionCircleFlashTimer = -999;
						HideSelectionCircleFlash ();
				}
		}

		public	void ShowSelectionCircleFlash () {
				selectionCircle.SetActive (true);
				selectionCircleFlashTimer = 0.2f;
		}

		void HideSelectionCircleFlash () { //only called by SelectionCircleFlashTimer
				// A selected thing keeps its circle visible after the flash ends.
				if (selectedStatus == 0) {
						selectionCircle.SetActive (false);
				}
		}

		void DoubleClicksOnThis () {
				//millisec counter
				doubleClickTimer -= Time.deltaTime;
				removeFlashTimer -= Time.deltaTime;

				// Restores the normal material once, after the flash duration ends.
				if (removeFlashTimer < 0 && removeFlashTimer != -999) {
						removeFlashTimer = -999;
						spriteRenderer.material = defaultMaterial;
				}
		}

		public int GainXp (int amount) {
				// Xp only accrues below the threshold. The return value is 1 only when this call
				// caused a level-up.
				if (xp < thingType.xpToNextLevel) {
						xp += amount;
						if (xp >= thingType.xpToNextLevel) {
								player.levelsGainedEver++;
								if (thingType.nextLevelThingType == null) {
										//gain health fully here
										hp = thingType.hp;
										xp = 0;
								} else {
										// A level-up replaces this thing with the next-level type
										// at the same spot. The 1 skips free-place finding so the
										// new thing does not jump away. Selection carries over,
										// and this thing is then destroyed with no loot.
										Thing ttthing = generateMap.CreateThing (currentPos.x, currentPos.y, thingType.nextLevelThingType, circle, player, connection, 1);
										if (manageUI.selectedThings.Contains (thing)) {
												manageUI.SelectAdd (ttthing);
										}
										Destroy (null);
								}
								return 1;
						}
						UpdateXpBar ();
				} 
				return 0;
		}

		public void UpdatePoisonsAndOthers() {
			//in 4sec intervals
			float multp = 4f;
			//poison update
			if (poisonDuration>0) {
				// Damage-over-time is dealt on a random quarter of frames at four times the
				// amount, so the expected damage still equals dps × time. With dps 2 and dt 0.02
				// there is a 25% chance each frame of a 0.16 hit. The flags 1, 1 suppress the
				// flash, xp gain and retargeting.
				if (UnityEngine.Random.Range(0f, multp)<1f) {
					TakeDamage (poisonDps * multp * Time.deltaTime, lastThingThatAppliedPoison, 1, 1, new Vector2(0,0), 0);
				}
				poisonDuration -= Time.deltaTime;
				if (poisonDuration <= 0) {
					RemovePoison ();
				}
			}
			//burn update
			if (burnDuration> 0) {
				if (UnityEngine.Random.Range(0f, multp)<1f) {
					TakeDamage (burnDps * multp * Time.deltaTime, lastThingThatAppliedBurn, 1, 1, new Vector2(0,0), 0);
				}
				burnDuration -= Time.deltaTime;
				if (burnDuration <= 0) {
					RemoveBurn ();
				}
			}
			//freeze update
			if (freezeDuration > 0) {
				freezeDuration -= Time.deltaTime;
				if (freezeDuration <= 0) {
					RemoveFreeze ();
				}
			}
		}

		public void ApplyPoison(float tduration, float tdps, Thing dealingThing) {
			//if thing is a building, null this poison effect
			if (thingType.isBuilding == 1) {
				return;
			}
			ShowPoisonVisual ();
			// Poison stacking keeps the longer duration and the higher dps separately, so a short
			// strong hit and a long weak one combine.
			poisonDuration = Mathf.Max (poisonDuration, tduration);
			poisonDps = Mathf.Max (poisonDps, tdps);
			if (dealingThing != null) {
				lastThingThatAppliedPoison = dealingThing;
			}
		}

		public void ApplyBurn(float tduration, float tdps, Thing dealingThing) {
			ShowBurnVisual ();
			burnDuration = Mathf.Max (burnDuration, tduration);
			//burning units in water burn out of their fire quickly
			if (circle.terrainType.isWater == 1) {
				// In water any burn lasts only 0.3 s, overriding a longer duration.
				burnDuration = 0.3f;
			}
			burnDps = Mathf.Max (burnDps, tdps);
			if (dealingThing != null) {
				lastThingThatAppliedBurn = dealingThing;
			}
		}

		public void ApplyFreeze(float tduration, float tslowDown, Thing dealingThing) {
			ShowFreezeVisual ();
			freezeDuration = Mathf.Max (freezeDuration, tduration);
			// The lowest factor wins. 0.5 halves speed, and since the cooldown multiplier is
			// divided by the same factor, cooldowns tick at half speed too.
			freezeFactor = Mathf.Min (freezeFactor, tslowDown);
		}

		public void UpdateVisualsByFreezeEtc () {
			if (freezeFactor != 1f) {
				ShowFreezeVisual ();
			}
			if (poisonDps != 0) {
				ShowPoisonVisual ();
			}
			if (burnDps != 0) {
				ShowBurnVisual ();
			}
		}

		public void RemoveBurn() {
			HideBurnVisual ();
			burnDuration = 0f;
			burnDps = 0f;
		}

		public void RemovePoison() {
			HidePoisonVisual ();
			poisonDuration = 0f;
			poisonDps = 0f;
		}

		public void RemoveFreeze() {
			HideFreezeVisual ();
			freezeDuration = 0f;
			freezeFactor = 1f;
		}

		void ShowPoisonVisual () {
			spriteRenderer.color = manageUI.colorPoisoned;
		}

		void HidePoisonVisual() {
			spriteRenderer.color = defaultSpriteColor;
		}

		void ShowBurnVisual () {
			visualBurn.SetActive (true);
		}

		void HideBurnVisual() {
			visualBurn.SetActive (false);
		}

		void ShowFreezeVisual () {
			visualFreeze.SetActive (true);
		}

		void HideFreezeVisual() {
			visualFreeze.SetActive (false);
			spriteRenderer.color = defaultSpriteColor;
		}

		public	string GetDetailsString () {
				string ttext = thingType.name;
				if (player != general.players [1] && thingType.description != string.Empty) {
						ttext += ". " + thingType.description;
				}
				if (thingType.isWorker == 1) {
						ttext += ". Gathers resources.";
						if (thingType.workerProfitMultiplier > 1f) {
							// A multiplier of 1.25 shows 25%.
							ttext += " <color=#7fcf20>Bonus resources: "+Mathf.RoundToInt(100f * (thingType.workerProfitMultiplier - 1f)) + "%</color>";
						}
						if (thingType.workerProfitMultiplier < 1f) {
							// With a multiplier below 1 the value printed is negative: 0.8 shows
							// -20%.
							ttext += " <color=#ec4916>Resource waste: "+Mathf.RoundToInt(100f * (thingType.workerProfitMultiplier - 1f)) + "%</color>";
						}
				} 
				if (thingType.circleRegenFactor != 1) {
						// A factor of 1.5 shows 50%.
						ttext += ". <color=#7fcf20>Friends in circle heal " + (thingType.circleRegenFactor - 1) * 100 + "% faster</color>";
				}
				if (thingType.circleCoolDownFactor != 1) {
						// A cooldown factor of 0.8 shows 20% faster.
						ttext += ". <color=#7fcf20>Friends in circle attack " + (1 - thingType.circleCoolDownFactor) * 100 + "% faster</color>";
				}
				if (thingType.canBeAttacked == 1) {
						ttext += "\nHealth: " + Mathf.Ceil(hp) + " / " + thingType.hp;
						if (poisonDuration > 0f) {
								ttext += "<color=#ec4916>, Poisoned: -" + poisonDps + "</color>";
						}
						if (burnDuration > 0f) {
								ttext += "<color=#ec4916>, Burning: -" + burnDps + "</color>";
						}
						if (freezeDuration > 0f) {
								// A factor of 0.7 shows 30%.
								ttext += "<color=#6bbeee>, Frozen: " + Mathf.Round((1f - freezeFactor) * 100f) + "%</color>";
						}
				} 
				if (thingType.canAttack == 1) {
						ttext += "\nDamage: " + Mathf.Ceil(thingType.damage);
						if (thingType.poisonDuration > 0) {
								ttext += "<color=#7fcf20> +" + thingType.poisonDps + " poison damage (" + thingType.poisonDuration + " s)</color>";
						}
						if (thingType.burnDuration > 0) {
								ttext += "<color=#7fcf20> +Burning damage: " + thingType.burnDps + " (for " + thingType.burnDuration + " s)</color>";
						}
						if (thingType.freezeDuration > 0) {
								ttext += "<color=#6bbeee> +Freezing: " + Mathf.Round((1f - thingType.freezeFactor) * 100f) + "% slow down (for " + thingType.freezeDuration + " s)</color>";
						}
				} 
				if (thingType.isHarvestable == 1) {
						ttext += "\n" + resourceAmountTotal + " " + thingType.resourceType.name;
				} 

				if (thingType.canAttack == 1 || thingType.canBeAttacked == 1) {
						// The colour changes at half the level threshold, the same point where the
						// xp bar appears.
						if (xp < thingType.xpToNextLevel / 2) {
								ttext += "\nXp: " + xp + " / " + thingType.xpToNextLevel;
						} else {
								ttext += "\n<color=#7fcf20>Xp: " + xp + " / " + thingType.xpToNextLevel + "</color>";
						}
				}
				if (thingType.isDropOff == 1) {
						ttext += "\nYou can bring resources here.";
						if (thingType.dropOffMultiplier > 1f) {
							ttext += " <color=#7fcf20>Bonus resources: " + Mathf.RoundToInt(100f * (thingType.dropOffMultiplier - 1f)) + "%</color>";
						}
						if (thingType.dropOffMultiplier < 1f) {
							ttext += " <color=#ec4916>Resource waste: "+Mathf.RoundToInt(100f * (thingType.dropOffMultiplier - 1f)) + "%</color>";
						}
				} 
				if (thingType.nextLevelThingType!=null) {
				ttext +=" Next level: " + thingType.nextLevelThingType.name;
				}

				return ttext;
		}
}
