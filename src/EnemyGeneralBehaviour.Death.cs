/*
 * Runs an enemy's death and the pathfinding helpers it uses while alive. directedDie and
 * DieHeadless share DoDeathProcs, release the player's lock-on, clear combat flags, record the
 * death on the instance's world marker, then start a knockback coroutine and call DropLoot, which
 * also awards XP and updates challenge-room counts. Explode spawns an NMEExplosion carrying a
 * DmgData and then calls Die. Pathing keeps one waypointPath array: SetWaypointPath fills it,
 * ReachWaypoint consumes it from the front, and ChartWayToPlayer turns it into
 * lastKnownPlayerPosition, moving straight instead whenever DestinationReachable finds a clear
 * sweep.
 */
using UnityEngine;
using System.Collections;

public partial class EnemyGeneralBehaviour : MonoBehaviour {
	
	public virtual  void  directedDie (float knockback, Vector3 fromPosition){
		//Will be some kind of directed death, eg headshot, with velocity
		if (!dying) {
			DoDeathProcs ();
			PlaySoundDie ();
			StopSidestep ();
			if (isOrc || isZombie)
				orcCombatBehaviour.StopAllCoroutines ();
			// Lock-on is dropped if the player targets the root or either of the first two
			// collider objects, so colliderObjects needs at least two entries here.
			if (keyboardInterface.lockOnTarget == colliderObjects[0].transform || keyboardInterface.lockOnTarget == colliderObjects[1].transform || keyboardInterface.lockOnTarget == transform)
				keyboardInterface.LockOff ();
			takingSimpleParry = false;
			parrying = false;
			attacking = false;
			ignoringHit = false;	
			dying = true;
			instance.dead = true;
			if (isSkull)
				skullBehaviour.Die ();	
			else {
				if (instance.enemyType.weaponWielder)
					weaponDropPosition = weaponObjects[0].transform.position;
				if (isOrc || isZombie)
					orcArmStructure.SetActive (false);
				SetArrayIndex ();
				// Total push is deathKnockbackStrength plus knockback, split into
				// baseKnockbackSteps; with 30 and 10 over 4 steps, each step is 10 and the total
				// is 40.
				StartCoroutine (directedKnockback ((deathKnockbackStrength + knockback) / baseKnockbackSteps, deathKnockbackStrength + knockback, fromPosition));
				DropLoot ();
	
				instance.worldNMEMarker.position = transform.position;
				instance.worldNMEMarker.eulerAngles = transform.eulerAngles;
				instance.worldNMEMarker.dead = true;
				instance.worldNMEMarker.headless = false;
				// For typeID 1 and blobs the corpse prefab is spawned here and the enemy destroyed
				// at once; every other type goes through DoDieAnimation, whose non-Mechanim path
				// hands the corpse prefab and marker to anim instead.
				if (instance.enemyType.typeID == 1 || isBlob) {
					GameObject corpseGO;
					corpseGO = (GameObject) Instantiate (instance.enemyType.deadStandardPrefab, transform.position, transform.rotation);
					corpseGO.transform.parent = transform.parent;
					if (isBlob)
						Instantiate (deathSplash, colliderObjects[0].transform.transform.position, colliderObjects[0].transform.transform.rotation);	
					// The marker goes to the ConsumeScript on the corpse root for typeID 1, or on
					// its child named "Collider" for a blob that is not a rare mob; a rare blob's
					// corpse gets no marker.
					if (instance.enemyType.typeID == 1)
						corpseGO.GetComponent<ConsumeScript>().marker = instance.worldNMEMarker;
					else if (!isRareMob)
						corpseGO.transform.Find("Collider").gameObject.GetComponent<ConsumeScript> ().marker = instance.worldNMEMarker;
					Destroy (gameObject);
				}
				else
					DoDieAnimation (false);	
			}
	
		}
	}
	
	/// <summary>
	/// Only rigidbodies that use gravity receive a velocity: a deadly ranged death uses the stored
	/// knockback direction, any other death carries over the character controller's current
	/// velocity.
	/// </summary>
	public virtual  void  TellCorpseVelocity (GameObject corpseGO){
		if (corpseGO.GetComponent(typeof(Rigidbody))){
			Rigidbody rb = corpseGO.GetComponent(typeof(Rigidbody)) as Rigidbody;
			if (!rb.useGravity)
				return;
			if (dyingFromDeadlyRanged)
				(corpseGO.GetComponent(typeof(Rigidbody)) as Rigidbody).velocity = deadlyRangedKnockbackDir;
			else 
				(corpseGO.GetComponent(typeof(Rigidbody)) as Rigidbody).velocity = characterController.velocity;
		}
	}
	
	/// <summary>
	/// Same bookkeeping as directedDie, but the marker is flagged headless, a head prefab is
	/// launched, the death animation always plays and the knockback is not directed.
	/// </summary>
	public virtual  void  DieHeadless (float knockback){
		if (!dying) {
			DoDeathProcs ();
			if (isOrc || isZombie)
				orcCombatBehaviour.StopAllCoroutines ();
			if (keyboardInterface.lockOnTarget == colliderObjects[0].transform || keyboardInterface.lockOnTarget == colliderObjects[1].transform || keyboardInterface.lockOnTarget == transform)
				keyboardInterface.LockOff ();	
			parrying = false;
			attacking = false;
			ignoringHit = false;
			dying = true;
			instance.dead = true;

			instance.worldNMEMarker.position = transform.position;
			instance.worldNMEMarker.eulerAngles = transform.eulerAngles;
			instance.worldNMEMarker.dead = true;
			instance.worldNMEMarker.headless = true;
			if (instance.enemyType.weaponWielder)
				weaponDropPosition = weaponObjects[0].transform.position;
			if (isOrc || isZombie)
				orcArmStructure.SetActive (false);//Death to orcarm
			GameObject headGO;
			// The box center is local and is added without rotation, so the head spawns at the
			// head collider's position offset by that vector.
			headGO = (GameObject) Instantiate (instance.enemyType.headPrefab, headCollider.transform.position + ((BoxCollider) headCollider.collider).center, headCollider.transform.rotation);
			headGO.transform.LookAt (Camera.main.transform);
			// With collisions off the launched head passes through geometry and other colliders.
			headGO.rigidbody.detectCollisions = false;
			//Velocities
			Vector3 velocity;
			// Camera forward plus up to one unit of camera right either way plus 0.5 to 1.5 up;
			// rolls of -0.4 and 0.2 give forward - 0.4 right + 0.7 up, later scaled by headSpeed
			// and applied as a force.
			velocity = (Camera.main.transform.forward + Camera.main.transform.right * Random.Range (-1.0f, 1.0f) + Vector3.up * (0.5f + Random.value));
			characterData.MaybeMakeHeadExplode (headGO);
			velocity *= headSpeed;
			headGO.rigidbody.AddForce (velocity);
			// Reparented to the enemy's parent so the head is not tied to the dying enemy's
			// transform.
			headGO.transform.parent = instance.gameObject.transform.parent;
			SetArrayIndex ();

			DoDieAnimation (true);
			StartCoroutine (Knockback ((deathKnockbackStrength + knockback) / baseKnockbackSteps, deathKnockbackStrength + knockback));
			DropLoot ();
		}
	}
	
	
	
	
	
	public virtual  void  DoDieAnimation (bool headless){
		if (useMechanim) {
			// Clearing pending triggers first keeps a leftover trigger from overriding the death
			// state.
			ResetAnimatTriggers ();
			if (headless)
				animat.SetTrigger ("DieHeadless");
			else 
				animat.SetTrigger ("Die");
			// Pouncers leave the final impAnimAux.Die call to the coroutine below so airborne
			// animations can finish.
			if (pouncer)
				StartCoroutine (PouncerWaitTillGroundedThenDieProper ());
		}
		else {
			if (headless)
				anim.SetPlayLastShot ("dieHeadshot", gameObject, instance.enemyType.deadHeadlessPrefab, instance.worldNMEMarker, this);  
			else
				anim.SetPlayLastShot ("dieStandard", gameObject, instance.enemyType.deadStandardPrefab, instance.worldNMEMarker, this);  
		}
	}
	
	/// <summary>
	/// Polls once per frame until grounded or 1.4 seconds have passed; time is added after each
	/// yield, so landing at 0.5 s ends the wait on the next check.
	/// </summary>
	public virtual  IEnumerator  PouncerWaitTillGroundedThenDieProper (){
		//Delay till death for pouncer air anims to complete
		float t = 0.0f;
		while (t < 1.4f) {
			if (characterController.isGrounded)
				break;
			yield return new WaitForEndOfFrame ();
			t += Time.deltaTime;
		}
		impAnimAux.Die ();
	}
	
	public virtual  void  DropLoot (){
		// A typeID 17 enemy killed in the boss room returns before anything else, so it also gives
		// no XP, key, combo increment or challenge-room decrement.
		if (instance.enemyType.typeID == 17 && worldFunctions.doingBossRoom)
			return;
		Vector3 ownPosition = transform.position;
		// Drops in a pit use safeItemDropPos so items do not land where the player cannot reach
		// them.
		if (isInPitCollider)
			ownPosition = safeItemDropPos;
		characterData.IncComboLevel ();
		int minDropNumber;
		int maxDropNumber;
		// Min and max are equal, so the cluster size is fixed: two items for rare mobs, one
		// otherwise.
		if (isRareMob) {
			minDropNumber = 2;
			maxDropNumber = 2;
		}
		else {
			minDropNumber = 1;
			maxDropNumber = 1;
		}
		itemFunctions.SpawnRandomCluster (ownPosition, transform.TransformDirection (Vector3.up), minDropNumber, maxDropNumber);
		
		// Each held weapon is flagged as back in the world before it is spawned at its hand's
		// current position.
		if (armedRight){
			itemArrays.FindWorldItemInstance (instance.weaponID).notActuallyInWorld = false;
			itemFunctions.Spawn (weaponObjects[0].transform.position, instance.weaponID);
		}
		if (armedLeft){
			itemArrays.FindWorldItemInstance (instance.weapon2ID).notActuallyInWorld = false;
			itemFunctions.Spawn (weaponObjectsL[0].transform.position, instance.weapon2ID);
		}
		if (isMage) {
			GameObject mageObject = (GameObject) Instantiate (globalGameControls.mageStaffPrefabsDropped[mageType], staffStructure.transform.position, staffStructure.transform.rotation);
			mageObject.transform.localScale = Vector3.one;
			mageObject.transform.parent = transform.parent;
		}
		
		if (instance.keyHolder > 0) {
			itemFunctions.CreateAndSpawnKey (ownPosition, instance.keyHolder);
		}
		
		GiveXP ();
		RemoveChallengeRoomNME ();
		
		// Flask drops only happen while the fourth race is locked; type 3 and type 6 roll
		// jellymanFlaskBlueRate and spawn flask 1 or 2 only when HasJellymanFlask returns -1000.
		if (!GlobalGameControls.racesUnlocked[3]) {
			int freePrefab;
			if (instance.enemyType.typeID == 3) {
				if (Random.value < globalGameControls.jellymanFlaskBlueRate) {
					freePrefab = GlobalGameControls.inventory.HasJellymanFlask (1);
					if (freePrefab == -1000)
						itemFunctions.SpawnJellymanFlask (ownPosition, 1);
				}
			}
			else if (instance.enemyType.typeID == 6)
				if (Random.value < globalGameControls.jellymanFlaskBlueRate) {
					freePrefab = GlobalGameControls.inventory.HasJellymanFlask (2);
					if (freePrefab == -1000)
						itemFunctions.SpawnJellymanFlask (ownPosition, 2);
				}
		}
	}
	
	public virtual  void  RemoveChallengeRoomNME (){
		if (isChallengeRoomNME)
			worldFunctions.DecreaseChallengeRoomNMEs ();
	}
	
	public virtual  void  GiveXP (){
		
		Vector3 showPosition;
		// Blobs use the head object's position alone; other enemies add their head box collider's
		// center, as GetHeadPos does.
		if (!isBlob)
			showPosition = headColliderObject.transform.position + (headColliderObject.GetComponent(typeof(BoxCollider)) as BoxCollider).center;
		else 
			showPosition = headColliderObject.transform.position;
		showPosition = Camera.main.WorldToScreenPoint (showPosition);
		// Base XP times nMEXPMulti goes through GetXPYield, is truncated to int, and the amount
		// AddXP returns is what is shown.
		int gotXP = characterData.AddXP ((int)globalGameControls.GetXPYield (instance.enemyType.baseXP * globalGameControls.nMEXPMulti));
		//Above here we calculate the XP
		messageText.SpawnRisingText (new Vector2 (showPosition.x, showPosition.y - (Screen.height * 0.06f)), "+" + gotXP.ToString ("#") + " XP", 7, false, 80);
	}
	
	public virtual  Vector3  GetHeadPos (){
		Vector3 showPosition;
		if (!isBlob)
			showPosition = headColliderObject.transform.position + (headColliderObject.GetComponent(typeof(BoxCollider)) as BoxCollider).center;
		else 
			showPosition = headColliderObject.transform.position;
		return showPosition;
	}
	
	/// <summary>
	/// Cleanup common to both death paths: drop a shield, stop push audio, abandon pathing, update
	/// the aggro count, run boss teardown, alert the group and reduce the spiderling count.
	/// </summary>
	public virtual  void  DoDeathProcs (){
		if (shieldBearer) {
			//SPAWNZ a shield if shield bearer
			GameObject shieldGO;
			shieldGO = (GameObject) Instantiate (instance.enemyType.shotPrefab, shieldTrans.position, shieldTrans.rotation);
			shieldGO.transform.parent = transform.parent;
		}
		if (pSoundOfObjBeingPushed)
			pSoundOfObjBeingPushed.StopPushSound ();

		waypointPath.Clear ();
		doingPathfinding = false;
		// Only enemies at aggro 10 were counted as aggroed, so only they decrement the count.
		if (instance.aggro == 10)
			characterData.DecAggroedNMEs ();
		StopSpellcast ();
		if (isBoss) {
			//Boss Die Stuff
			GlobalGameControls.bossIsDead = true;
			globalGameControls.ReparentShadowBeamAnchor (transform.parent);
			globalGameControls.MakePrinceFlee ();
			bossHPBarScript.GoTo (0);
			bossHPBarScript.Disappear ();
			globalGameControls.DropSasquatchPaw (transform.position);
			SpawnAudioSource (globalGameControls.sounds.curseBroken);
		}
		GroupAggro ();
		if (GlobalGameControls.spiderBossActive && instance.enemyType.typeID == 17)
			globalGameControls.BossDecreaseSpiderlingCount ();
	}
	
	
	public virtual  void  TriggerPlayerQuest (int index){
		characterData.TriggerQuest (index);
	}
	
	/// <summary>
	/// True only when not already exploding, attacking or dying, HP fraction below
	/// exploderHPThreshold and playerInRange at least 2; 20 of 100 HP against a 0.25 threshold
	/// qualifies.
	/// </summary>
	public virtual  bool  OughtToExplode (){
		if (!exploding && !attacking && !dying)
			if (instance.hP / instance.maxHP < globalGameControls.exploderHPThreshold)
				if (playerInRange >= 2)
					return true;
		return false;
	}
	
	public virtual  IEnumerator  InitiateExplosion (){
		anim.SwitchSet ("aboutToBlow");
		anim.GoToAndPlay (1);
		anim.BreakOneShot ();
		exploding = true;
		float timer = 0.0f;
		// The timer advances only while in-game controls are active, so pausing freezes the
		// countdown to Explode.
		while (timer < instance.explosionTime) {
			yield return new WaitForEndOfFrame ();
			if (GlobalGameControls.inGameControls)
				timer += Time.deltaTime;
		}
		Explode ();
	}
	
	public virtual  void  Explode (){
		// didExplosionAlready makes a second call print instead of dealing damage and dying again.
		if (didExplosionAlready)
			print ("DOUBLOE CALL EXPLOSION");
		else {
			didExplosionAlready = true;
			//Spawn an explosion activated NMEExplosion prefab using instance.
			//Disable collider
			colliderObjects[0].rigidbody.collider.enabled = false;
			//Create DmgData
			DmgData dmgData = new DmgData ();
			// One damage entry of type 3 with no crit, worth baseDmg times blockBreakerDmgMulti
			// times GetExtraDmgMulti.
			dmgData.dmg = new float[1];
			dmgData.crit = new bool[1];
			dmgData.type = new int[1];
			dmgData.type[0] = 3;
			dmgData.crit[0] = false;
			dmgData.dmg[0] = instance.baseDmg * instance.enemyType.blockBreakerDmgMulti * GetExtraDmgMulti ();
			dmgData.knockback = instance.blockBreakerPushSpeed;
			//Create the prefab, assign dmgData to it
			GameObject explosionGO;
			explosionGO = (GameObject) Instantiate (instance.enemyType.explosionPrefab, colliderObjects[0].transform.position, transform.rotation);
			NMEExplosion expSc;
			expSc = explosionGO.GetComponent(typeof(NMEExplosion)) as NMEExplosion;
			expSc.dmgData = dmgData;
			expSc.radius = globalGameControls.nMEExplosionRadius;
			expSc.slightlyLowerPos = true;
			//Do death stuff
			Die (0, false);//Knockback zeroed
		}
	}
	
	/// <summary>
	/// Drops the waypoint just reached; stops when none remain or the enemy is at aggro 10,
	/// otherwise heads straight for the final destination if it is clear, or replans.
	/// </summary>
	public virtual  void  ReachWaypoint (){
		waypointPath.Shift ();
		if (waypointPath.length == 0)
			return;
		
		if (instance.aggro == 10)
			return;
		if (DestinationReachable (currentFinalDestination)) {
			waypointPath.Clear ();
			doingPathfinding = false;
			MoveTo (currentFinalDestination);
		}
		else {
			SetWaypointPath (currentFinalDestination);
			if (waypointPath.length > 0) {
				// 400 is 20 squared: a first waypoint within 20 units is skipped when another
				// follows, so the enemy does not turn back to it.
				if ((transform.position - (Vector3) waypointPath[0]).sqrMagnitude < 400 && waypointPath.length > 1)
					waypointPath.Shift ();	
				MoveTo ((Vector3) waypointPath[0]);
			}
			doingPathfinding = true;
		}
	}
	
	/// <summary>
	/// Sweeps a capsule spanning 0.2 of the controller height above and below its center, plus a
	/// ray from the pivot, toward the destination; it is reachable only if both miss. A destination
	/// 100 units away is tested over 80, leaving 20 units short.
	/// </summary>
	public virtual  bool  DestinationReachable (Vector3 destination){
		Vector3 anchor = transform.position + characterController.center;
		Vector3 capPointOne = anchor + new Vector3 (0, ((float)(characterController.height)) * 0.2f, 0);
		Vector3 capPointTwo = anchor - new Vector3 (0, ((float)(characterController.height)) * 0.2f, 0);
		Vector3 dir = (destination - transform.position).normalized;
		float dist = (destination - transform.position).magnitude - 20;
		int layerMask = 1073758240;
		// Flying enemies and skulls use a different layer mask from walkers.
		if (flying || isSkull)
			layerMask = 1073758208;
		RaycastHit hit;
		if (!(Physics.CapsuleCast (capPointTwo, capPointOne, characterController.radius, dir, out hit, dist, layerMask)) && !(Physics.Raycast (transform.position, dir, Mathf.Max (0.001f, dist), layerMask)))
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Range band 3 counts as reachable unless the enemy is a pouncer; a walker in a pit never
	/// reaches; otherwise the sweep targets 20 units below the player's position.
	/// </summary>
	public virtual  bool  PlayerReachable (){
		if (playerInRange == 3 && !pouncer)
			return true;
		else  if (isInPitCollider && !isSkull && !flying)
			return false;		
		return DestinationReachable (player.transform.position - new Vector3 (0, 20, 0));
	}
	
	/// <summary>
	/// Replaces the path with jSPath's result; destination and doingPathfinding are set only for a
	/// non-empty path, and the return says whether one was found.
	/// </summary>
	public virtual  bool  SetWaypointPath (Vector3 destination){
		jSPath.CallJSPath (transform.position, destination);
		waypointPath = new UnityScript.Lang.Array ();
		for (int i = 0; i < jSPath.Path.Length; i ++)
			waypointPath.Push (jSPath.Path[i]);
		if (waypointPath.length > 0) {
			currentFinalDestination = destination;
			doingPathfinding = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds a single debug line from the current path, dropping its last vertex 5 units; the
	/// path must hold at least one waypoint.
	/// </summary>
	public virtual  void  DrawWaypointPath (){
		if (debugLine)
			Destroy (debugLine.gameObject);
		debugLine = new GameObject ();
		debugLine.transform.parent = transform;//Parented by Enemy by convenience
		debugLine.name = "Debug Line " + gameObject.name;
		debugLine.layer = 14;
		LineRenderer lR = debugLine.AddComponent<LineRenderer>();
		lR.SetVertexCount (waypointPath.length);
		int i = 0;
		for (; i < (waypointPath.length - 1); i ++)
			lR.SetPosition (i, (Vector3) waypointPath[i]);
		lR.SetPosition (i, ((Vector3) waypointPath[i]) - (Vector3.up * 5));
		lR.SetColors (Color.white, Color.red);
	}
	
	/// <summary>
	/// Takes the collider's bound point closest to the player, snaps it to the grid, then clamps it
	/// back into the bounds in case snapping moved it outside; without a collider it returns the
	/// zero vector.
	/// </summary>
	public virtual  Vector3  GetWaypointAreaExitPointToPlayer (){
		Vector3 exitPoint;
		if (waypointAreaCollider) {
			if (waypointAreaCollider != null) {
				Vector3 targetPosition = (Vector3) worldFunctions.GetSnappedToGrid (waypointAreaCollider.ClosestPointOnBounds (player.transform.position));
				targetPosition = waypointAreaCollider.ClosestPointOnBounds (targetPosition);
				exitPoint = targetPosition;
			} else
				exitPoint = new Vector3 (0, 0, 0);
		}
		else
			exitPoint = new Vector3 (0, 0, 0);
		return exitPoint;
	}
	
	/// <summary>
	/// In the player's waypoint area the enemy heads straight at the player or paths to them; in
	/// another area it heads for that area's exit point, directly or by path.
	/// </summary>
	public virtual  void  ChartWayToPlayer (){
		if (characterData.GetWaypointArea() == waypointArea) {
			if (PlayerReachable ()) {
				waypointPath.Clear ();
				doingPathfinding = false;
				// Keeping the enemy's own height makes the target level with it, so moving toward
				// it does not tilt.
				lastKnownPlayerPosition = new Vector3 (player.transform.position.x, transform.position.y, player.transform.position.z);
			}
			else if (SetWaypointPath (player.transform.position)) {
				if ((transform.position - (Vector3) waypointPath[0]).sqrMagnitude < 400 && waypointPath.length > 1)
					waypointPath.Shift ();
				lastKnownPlayerPosition = (Vector3) waypointPath[0];
			}
		}
		else {
			if (PlayerReachable ()) {
				waypointPath.Clear ();
				doingPathfinding = false;
				lastKnownPlayerPosition = new Vector3 (player.transform.position.x, transform.position.y, player.transform.position.z);
			}
			else {
				wAExitPoint = GetWaypointAreaExitPointToPlayer ();
				if (DestinationReachable (wAExitPoint)) {
					waypointPath.Clear ();
					doingPathfinding = false;
					lastKnownPlayerPosition = wAExitPoint;
				}
				else if (SetWaypointPath (wAExitPoint)) {
					if ((transform.position - (Vector3) waypointPath[0]).sqrMagnitude < 400 && waypointPath.length > 1)
						waypointPath.Shift ();
					lastKnownPlayerPosition = (Vector3) waypointPath[0];
				}
			}
		}
	}
	
	/// <summary>
	/// Turns only around the vertical axis by restoring the earlier x and z angles after LookAt;
	/// skipped while charging.
	/// </summary>
	public virtual  void  LookAt (Transform targetTransform){
		if (!charging) {
			xAndZEulers = new Vector2 (transform.localEulerAngles.x, transform.localEulerAngles.z);
			transform.LookAt (targetTransform);
			Vector3 eulers = transform.localEulerAngles;
			eulers.x = xAndZEulers.x;
			transform.localEulerAngles = eulers;
			eulers = transform.localEulerAngles;
			eulers.z = xAndZEulers.y;
			transform.localEulerAngles = eulers;
		}
	}
	
	public virtual  void  LookInDirection (Vector3 direction){
		// A zero direction is ignored because LookRotation cannot build a rotation from it.
		if (direction.sqrMagnitude == 0)
			return;
		transform.rotation = Quaternion.LookRotation (direction, Vector3.up);
	}
	
	/// <summary>
	/// Compares squared distances: 3 inside attackRange or while pushed, 2 inside earshot, 1 inside
	/// sight only, 0 beyond both or when blind. With ranges 30, 100 and 200, a player 150 away
	/// gives 1.
	/// </summary>
	public virtual  int  PlayerInRange (){
		if (blind)
			return 0;
		int playerRange = 0;
		float dist = (transform.position - player.transform.position).sqrMagnitude;
		if (dist < Mathf.Pow (instance.enemyType.attackRange, 2) || beingPushed)
			return 3;
		else 
			if (dist >= Mathf.Pow (instance.enemyType.earshotRange, 2))
				if (dist >= Mathf.Pow (instance.enemyType.sightRange, 2))
					return playerRange;
				else 
					return 1;
			else
				return 2;
	}
}
