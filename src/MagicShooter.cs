/*
 * Drives the player's ranged magic. StartShot checks mana and cooldown, then fires once, fires
 * repeatedly while Attack is held, or charges up before calling Fire. Fire picks a shot routine by
 * the active character's ranged damage type, then plays sound, applies recoil, drains mana, spawns
 * a muzzle flash from a five-slot pool and starts the reload sound and particles. Accuracy is
 * shared state: shots and movement raise currentAccuracy and push the crosshair pieces outward,
 * FixedUpdate pulls them back each physics step, and GetShotDirection turns the value into aim
 * deviation. Update runs the shot cooldown; the class also throws grenades, grabs physics objects
 * and places impact decals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MagicShooter : MonoBehaviour
{
  /// <summary>
  /// Scene objects whose components Awake caches; globalFunctions supplies most of the shared game
  /// services read below.
  /// </summary>
  public GameObject globalFunctions;
  public GameObject player;
  public GameObject worldGeometry;
  public GameObject staminaBar;
                        
	/// <summary>
	/// Component references filled once in Awake; every method below assumes they are present.
	/// </summary>
	CharacterController playerController;
	CharacterData characterData;
	ArmMove armMove;
	GlobalGameControls globalGameControls;
	CameraSway cameraSway;
	StaminaGraphics staminaGraphics;
	MessageText messageText;
	InteractionRaycast interactionRaycast;
	Inventory inventory;
	
	/// <summary>
	/// Spawn point for projectiles, charge effects and load particles, and the origin that
	/// straight-shot velocities are aimed from.
	/// </summary>
	public Transform wandMuzzle;

	/// <summary>
	/// Read by damage-type number in the shot routines (slots 0, 1, 2, 3 and 5 are used), so slot N
	/// must hold the prefab for type N.
	/// </summary>
	public GameObject[] shotPrefabs;
	/// <summary>
	/// One set of flash variants per damage type, each read through its array field; Fire picks a
	/// random element for the active type, and the first element of slot 2 also serves as the
	/// charge-up effect.
	/// </summary>
	public gameObjects[] muzzleFlashPrefabs;
	
	/// <summary>
	/// Flash used for type 2 in place of a random pick from muzzleFlashPrefabs.
	/// </summary>
	public GameObject arcaneMuzzleFlash;
	
	/// <summary>
	/// Decal ring buffer: SpawnDecal destroys whatever occupies currentDecalIndex before reusing
	/// the slot, so at most worldDecals.Length decals exist at once.
	/// </summary>
	int currentDecalIndex = 0;
	GameObject[] worldDecals;
	/// <summary>
	/// Decal sets per surface, each indexed by damage type; SpawnDecal maps materialType 0 to 3
	/// onto these four in this order.
	/// </summary>
	public gameObjects[] decalsStone;
	public gameObjects[] decalsWood;
	public gameObjects[] decalsBlackMarble;
	public gameObjects[] decalsWhiteMarble;
	public GameObject decalDent;
	
	public gameObjects[] impactsStone;
	public gameObjects[] impactsWood;
	public GameObject[] impactsMetal;
	
	public GameObject crosshairThingTop;
	public GameObject crosshairThingBottom;
	public GameObject crosshairThingLeft;
	public GameObject crosshairThingRight;
	/// <summary>
	/// Rest positions of the crosshair pieces, captured in Start; every spread and recovery is
	/// measured from these.
	/// </summary>
	float crosshairThingTopOriginal;
	float crosshairThingBottomOriginal;
	float crosshairThingLeftOriginal;
	float crosshairThingRightOriginal;
	/// <summary>
	/// Current spread fraction, 0 for a settled crosshair. Update clamps it to 0..1, and
	/// GetShotDirection scales both recoil climb and random inaccuracy by it.
	/// </summary>
	public float currentAccuracy;
	
	public GameObject[] crosshairAltGOs;
	float[] crosshairAltOriginals;
	
	/// <summary>
	/// x is the spread added per shot and y the spread removed per physics step in FixedUpdate;
	/// Fire overwrites both from character data.
	/// </summary>
	public Vector2 recoil = new Vector2(0, 0.02f);
	
	public GameObject[] grenadePrefabs;
	/// <summary>
	/// Camera-space spawn offset for thrown grenades.
	/// </summary>
	Vector3 grenThrowPosFromCam = new Vector3(-8.1f, -5.83f, 0);
	/// <summary>
	/// Per-grenade tables read with the same clamped index as grenadePrefabs; they hold four
	/// entries, so that index has to stay within them.
	/// </summary>
	float[] grenThrowForce = new float[]{300, 300, 300, 300};
	int[] grenDmgTypes = new int[]{3, 5, 1, 4};
	float[] grenKnockback = new float[]{12, 0, 50, 0};
	
	/// <summary>
	/// Charge state: framesCharged counts physics steps held, up to maxChargeFrames; shotSize is
	/// the resulting projectile size; chargeStage (0 to 2) is set when the button is released.
	/// </summary>
	GameObject muzzleCharge;
	float arcaneMaxProjectileSize = 15;
	int framesCharged;
	int maxChargeFrames;
	float shotSize;
	float minSize = 2;
	public int chargeStage;
	/// <summary>
	/// Particle start rotation accumulated while charging, later given to the fired projectile's
	/// particles.
	/// </summary>
	float starAngularVelocity = 150;
	float rotationIncreaseRate = 10;
	
	public AudioSource muzzleAudioSource;
	public AudioSource weaponAudioSource;
	
	/// <summary>
	/// A cooldownTimer of exactly 0 means ready. Firing makes it slightly positive, Update advances
	/// it, and it snaps back to 0 once it reaches currentCooldown.
	/// </summary>
	float currentCooldown = 3;
	float cooldownTimer = 0;
	
	Vector3 currentShotDirection;
	
	/// <summary>
	/// Five-slot muzzle flash pool; the index wraps after the last slot.
	/// </summary>
	int currentMuzzleFlashIndex = 0;
	GameObject[] currentMuzzleFlashes;
	
	float crosshairQuickSpreadSpeed = 5;
	
	/// <summary>
	/// Grab state shared by GrabObject, DropObjectIfHolding, KineticBlast and
	/// MoveObjectToGrabPosition.
	/// </summary>
	bool holdingObject;
	GameObject objectHeld;
	public GameObject kineticBlastFXGO;
	public Animator kineticBlastAnimat;
	public float objectGrabSmoothTime = 0.5f;
	public Transform objectGrabPoint;
	
	/// <summary>
	/// Shared by the aiming raycasts; each shot routine overwrites it.
	/// </summary>
	RaycastHit hit;
	/// <summary>
	/// Mask for every aim and projectile raycast in this class.
	/// </summary>
	LayerMask layerMask = 8470528;
	
	int lightningSegmentsPerHundred = 30;
	float segmentDisplacerMaxStep = 1;
	float segmentMaxDisplacement = 60;
	float mDMultiPerHundred = 1;
	
	/// <summary>
	/// Marker for where the latest shot left. Each straight or lightning shot destroys and
	/// recreates it, and the lightning bolt is parented to it.
	/// </summary>
	GameObject currentMuzzlePosition;
	float lightningForce = 100;
	
	GameObject lightningBolt;
	GameObject lightningImpactA;
	
	public GameObject[] lightningBoltPrefabs;
	/// <summary>
	/// Number of physics steps VanishBoltOverTime takes to thin a bolt.
	/// </summary>
	float boltVanishFrames = 15;
	
	public GameObject chainLightningFlashAndAudioPrefab;
	/// <summary>
	/// Seconds between chain-lightning hops.
	/// </summary>
	float chainLightningDelay = 0.3f;
	
	/// <summary>
	/// Mask for the OverlapSphere searches that find chain-lightning targets.
	/// </summary>
	LayerMask nmeLayerMask = 65536;
	
	/// <summary>
	/// Upward aim offset in degrees at full spread (currentAccuracy 1).
	/// </summary>
	float maxRecoilAngleUp = 30;
	float decalDisplacement = 0.01f;
	
	/// <summary>
	/// Crosshair travel in local units at full spread; amounts passed to the spread methods are
	/// fractions of this.
	/// </summary>
	float crosshairMaxSpread = 9;
	/// <summary>
	/// True while a non-instant CrosshairSpreadBy animation runs; FixedUpdate checks it before
	/// pulling the crosshair back in.
	/// </summary>
	bool crosshairSpreading;
	/// <summary>
	/// Cap on currentAccuracy from movement; Update and FixedUpdate set it to 1 when the player is
	/// not moving.
	/// </summary>
	float currentMaxSpread;
	
	public AudioSource muzzleAudioSource2;
	/// <summary>
	/// Load-feedback state shared by PlaySoundLoad, BreakLoadFX and ResumeLoadFX. loadingShot stays
	/// true after an interruption so the load can resume, and loadSoundCurrentDuration keeps the
	/// interrupted run's length.
	/// </summary>
	bool loadingShot;
	bool breakLoadSoundNow;
	GameObject loadParticles;
	float loadSoundInset;
	float loadSoundCurrentDuration = 3;
	
	public GameObject[] loadParticlePrefabs;
	
	/// <summary>
	/// Seconds after a shot before the load sound and particles start.
	/// </summary>
	float loadFXDelay = 0.3f;
	
	/// <summary>
	/// Caches components. Start reads globalGameControls from here, so Awake has to run first.
	/// </summary>
	public virtual void  Awake (){
		playerController = (CharacterController) player.GetComponent(typeof(CharacterController));
		messageText = (MessageText) globalFunctions.GetComponent(typeof(MessageText));
		characterData = (CharacterData) globalFunctions.GetComponent(typeof(CharacterData));
		armMove = (ArmMove) GetComponent(typeof(ArmMove));
		globalGameControls = (GlobalGameControls) globalFunctions.GetComponent(typeof(GlobalGameControls));
		inventory = (Inventory) globalFunctions.GetComponent(typeof(Inventory));
		cameraSway = (CameraSway) player.GetComponent(typeof(CameraSway));
		staminaGraphics = (StaminaGraphics) staminaBar.GetComponent(typeof(StaminaGraphics));
		interactionRaycast = (InteractionRaycast) globalFunctions.GetComponent(typeof(InteractionRaycast));
	}

	/// <summary>
	/// Sizes the pools and records the crosshair rest positions. worldDecals gets maxDecals - 1
	/// slots, so a maxDecals of 50 keeps 49 live decals.
	/// </summary>
	public virtual void Start(){
		currentMuzzleFlashes = new GameObject[5];
		worldDecals = new GameObject[(int) globalGameControls.maxDecals - 1];
		
		crosshairThingTopOriginal = crosshairThingTop.transform.localPosition.y;
		crosshairThingBottomOriginal = crosshairThingBottom.transform.localPosition.y;
		crosshairThingLeftOriginal = crosshairThingLeft.transform.localPosition.x;
		crosshairThingRightOriginal = crosshairThingRight.transform.localPosition.x;
		
		crosshairAltOriginals = new float[crosshairAltGOs.Length];
		for(int a = 0; a < crosshairAltOriginals.Length; a++)
			crosshairAltOriginals[a] = crosshairAltGOs[a].transform.localPosition.x;
	}

	/// <summary>
	/// Cuts any running load sound and clears the resume state.
	/// </summary>
	public virtual void Reset() =>
		StopAudioSource2();
	
	/// <summary>
	/// Maps the attribute enum to a grenade slot by subtracting 20 and clamping into
	/// grenadePrefabs' range. An enum whose integer value is 22 gives slot 2 and knockback 50;
	/// values below 20 fall to slot 0.
	/// </summary>
	public virtual float GetGrenadeKnockback(MoAtt attEnum){
		int enumNumber = Mathf.Clamp((int)attEnum - 20, 0, grenadePrefabs.Length - 1);
		return grenKnockback[enumNumber];
	}
	
	/// <summary>
	/// Only the first modifier's attribute picks the grenade type.
	/// </summary>
	public virtual void ThrowGrenade(Item item){
		int enumNumber = Mathf.Clamp((int)item.modifiers[0].attEnum - 20, 0, grenadePrefabs.Length - 1);
		GameObject grenadePrefab = grenadePrefabs[enumNumber];
		// Spawned at a fixed offset from the camera, with the camera's rotation.
		GameObject newBomb = (GameObject) Object.Instantiate(grenadePrefab, Camera.main.transform.TransformPoint(grenThrowPosFromCam), Camera.main.transform.rotation);
		// Builds a single-entry damage payload: damage from the global curve at the item's minimum
		// damage, scaled by the bomb multiplier, with type and knockback taken from the tables.
		DmgData data = new DmgData();
		float dmgNum = globalGameControls.GetCurveAt(item.damageMin);
		float knockbackNum = grenKnockback[enumNumber];
		data.dmg = new float[]{dmgNum};
		data.type = new int[]{grenDmgTypes[enumNumber]};
		data.crit = new bool[]{false};
		data.knockback = knockbackNum;
		data.dmg[0] *= characterData.GetBombDmgMulti();
		data.directedKnockback = true;
		FireballPayload bombPayload = (FireballPayload) newBomb.GetComponent(typeof(FireballPayload));
		bombPayload.dmgData = data;
		// Slot 2 gets twice the base splash and the others 1.5 times, before the character's
		// splash multiplier; with base splash 10 and multiplier 1.2, slot 2 ends at 24.
		if(enumNumber == 2)
			bombPayload.splashRadius = globalGameControls.fireballBaseSplash * 2;
		else
			bombPayload.splashRadius = globalGameControls.fireballBaseSplash * 1.5f;
		bombPayload.splashRadius *= characterData.GetBombSplashMulti();
		bombPayload.lifetime = 2.2f;
		// Launched along the camera's forward at the table speed (300 for every slot).
		newBomb.rigidbody.velocity = Camera.main.transform.forward * grenThrowForce[enumNumber];
		PlaySoundThrow();
	}
	
	/// <summary>
	/// Stopping the shared source first keeps throw sounds from stacking; pitch varies by up to 10%
	/// either way.
	/// </summary>
	public virtual void PlaySoundThrow(){
		AudioClip clip = (AudioClip) globalGameControls.sounds.throwThrowable;
		globalGameControls.sackSmackAudioSource.Stop();
		globalGameControls.sackSmackAudioSource.pitch = 1 + Random.Range(-0.1f, 0.1f);
		globalGameControls.sackSmackAudioSource.PlayOneShot(clip);
	}
 	
	/// <summary>
	/// Entry point for a trigger press, run as a coroutine. The first mana check covers every path;
	/// the automatic branch repeats it before each shot and stops with a notice when mana runs out.
	/// </summary>
	public virtual IEnumerator StartShot(bool altFire) {
		if(characterData.activeCharacter.mP >= characterData.activeCharacter.rangedManaCost)
			if(characterData.GetShotIsChargable()) {
				if(cooldownTimer == 0) {
					// StartChargedShot reads the particle system on muzzleCharge, so this effect
					// is its input; only type 2 creates a new one here.
					if(characterData.activeCharacter.rangedDmgTyp == 2) {
						muzzleCharge = (GameObject) Object.Instantiate(muzzleFlashPrefabs[2].array[0], wandMuzzle.transform.position, Quaternion.identity);
						muzzleCharge.transform.parent = wandMuzzle.transform;
					}
					yield return StartCoroutine(StartChargedShot());
					currentCooldown = (float) characterData.GetRangedSpeed();
					// Adding one frame's time makes the timer nonzero, which tells Update the
					// cooldown is running.
					cooldownTimer += Time.deltaTime;
				}
			} else {
				shotSize = minSize;
				// Type 0 is automatic: on each physics step while Attack is held it fires if the
				// cooldown is 0, so its fire rate follows GetRangedSpeed.
				if(characterData.activeCharacter.rangedDmgTyp == 0) {
					while(Input.GetButton("Attack")) {
						if(cooldownTimer == 0) {
							if(characterData.activeCharacter.mP >= characterData.activeCharacter.rangedManaCost) {
								Fire(altFire);
								currentCooldown = characterData.GetRangedSpeed();
								cooldownTimer += Time.deltaTime;
							}
							else {
								messageText.SpawnNoticeText("NOT ENOUGH MANA.", 60);
								break;
							}
						}
					
						yield return new WaitForFixedUpdate();
					}
				}
				else if(cooldownTimer == 0) {
					Fire(altFire);
					currentCooldown = (float) characterData.GetRangedSpeed();
					cooldownTimer += Time.deltaTime;
				}
			}
		else
			messageText.SpawnNoticeText("NOT ENOUGH MANA.", 60);
	}

	/// <summary>
	/// Grows the charge each physics step while Attack is held, then fires. With maxChargeFrames 60
	/// and the button held 45 steps, chargeAmount is 0.75, the size is 2 plus 0.75 of the effect's
	/// initial size, pitch reaches 0.9 and chargeStage becomes 2.
	/// </summary>
	public virtual IEnumerator StartChargedShot() {
		ParticleSystem pS = (ParticleSystem) muzzleCharge.GetComponent(typeof(ParticleSystem));
		float initialSize = pS.startSize;
		
		maxChargeFrames = (int) characterData.GetMaxChargeFrames();
		chargeStage = 0;
		// The charge sound loops; PlaySoundShoot stops the loop when the shot plays.
		muzzleAudioSource.Stop();
		muzzleAudioSource.loop = true;
		muzzleAudioSource.clip = (AudioClip) globalGameControls.sounds.arcaneChargeLoop;
		muzzleAudioSource.Play();
		
		float chargeAmount = 0;
		while(Input.GetButton("Attack")) {
			// After the cap the size stops growing, but the effect keeps spinning while the button
			// is held.
			if(framesCharged < maxChargeFrames) {
				framesCharged += 1;
				
				chargeAmount = (float) framesCharged / (float) maxChargeFrames;
				shotSize = minSize + initialSize * chargeAmount;
				muzzleAudioSource.pitch = 0.6f + chargeAmount * 0.4f;
			}
			
			// Clearing and restarting each step makes fresh particles show the new start size and
			// rotation.
			pS.Clear();
			pS.Stop();
			pS.Play();
			pS.startSize = shotSize;
			// Rotation grows faster at higher charge; with no charge yet the factor is 0.
			pS.startRotation += chargeAmount * rotationIncreaseRate * Time.fixedDeltaTime;
			
			yield return new WaitForFixedUpdate();
		}

		// Stored for StraightShot, which gives the fired projectile's particles this rotation.
		starAngularVelocity = pS.startRotation;
		
		// More than a third of the cap gives stage 1, more than two thirds gives stage 2.
		if((float) framesCharged / (float) maxChargeFrames > 0.3333f) {
			chargeStage = 1;
			
			if((float) framesCharged / (float) maxChargeFrames > 0.6666f)
				chargeStage = 2;
		}
		
		Destroy(muzzleCharge);
		// Fire resets framesCharged only after StraightShot has used it to scale damage.
		Fire(false);
	}

	/// <summary>
	/// Aims once and stores the result in currentShotDirection, which StraightShot, LightningShot
	/// and Icicle read; IcicleShotgun and Fireball aim along the camera's forward instead.
	/// </summary>
	public virtual void Fire(bool altFire){
		currentShotDirection = GetShotDirection();
		switch(characterData.activeCharacter.rangedDmgTyp){
			case 0:
				StraightShot(0);
				// Type 0 always uses slot 0 of the flash pool. Its flash stays on the wand and is
				// destroyed on the next shot or by DestroyLastMuzzleFlashMB.
				currentMuzzleFlashIndex = 0;
				break;
			case 1:
				StartCoroutine(KineticBlast());
				break;
			case 2:
				StraightShot(2);
				break;
			case 3:
				Fireball(altFire);
				break;
			case 4:
				LightningShot(wandMuzzle.position, currentShotDirection, Vector3.zero, false);
				break;
			case 5:
				IcicleShotgun();
				break;
		}
		PlaySoundShoot(characterData.activeCharacter.rangedDmgTyp);
		
		// Reset after the shot routine, which for type 2 has already scaled damage by the charge.
		framesCharged = 0;
		
		// Recoil comes from character data on every shot, so the next recovery rate in FixedUpdate
		// follows the last weapon fired.
		recoil = new Vector2(characterData.GetRecoilAmount(), characterData.GetRecoilRecovery());
		
		// Spread is added only while below full, and Update clamps the total: a shot at 0.9 with
		// recoil.x 0.2 reaches 1.1, which becomes 1.
		if(currentAccuracy < 1) {	
			StartCoroutine(CrosshairSpreadBy(recoil.x, crosshairQuickSpreadSpeed, true));
			currentAccuracy += recoil.x;
		}
		
		// Arm animation and camera kick use the same recoil values.
		armMove.StartCoroutine(armMove.magicRecoil());
		cameraSway.RecoilBob(recoil.x, recoil.y);
		
		StartCoroutine(DoLoadFXAndSound(characterData.activeCharacter.rangedDmgTyp));
		
		// Mana is drained after the shot routine runs, for every type.
		characterData.DrainRangedMana();
		// Frees the pool slot about to be reused, so no more than five flashes exist at once.
		if(currentMuzzleFlashes[currentMuzzleFlashIndex])
			Destroy(currentMuzzleFlashes[currentMuzzleFlashIndex]);
		
		Vector3 flashPos = wandMuzzle.position;
		
		//Do a raycast down to check for terrain and put muzzle flash on that location. Otherwise, have it on player location.
		if(characterData.activeCharacter.rangedDmgTyp == 1) {
			RaycastHit hit1;
			// Raycasts 700 units straight down from the player; with no hit, the flash goes the
			// controller's height below the player's position.
			if(Physics.Raycast(player.transform.position, Vector3.down, out hit1, 700, 16384)) {
				flashPos = hit1.point;
			} else {
				flashPos = player.transform.position;
				flashPos.y -= playerController.height;
			}
		}
		
		if(characterData.activeCharacter.rangedDmgTyp == 2) {
			currentMuzzleFlashes[currentMuzzleFlashIndex] = (GameObject) Object.Instantiate(arcaneMuzzleFlash,
																					flashPos,  
																					Quaternion.identity);
		} else {	
			currentMuzzleFlashes[currentMuzzleFlashIndex] = (GameObject) Object.Instantiate(muzzleFlashPrefabs[characterData.activeCharacter.rangedDmgTyp].array[Random.Range(0, muzzleFlashPrefabs[characterData.activeCharacter.rangedDmgTyp].array.Length)], 
																					flashPos,  
																					Quaternion.identity);
		}
	  	// Parenting to the camera and zeroing local angles gives the flash the camera's
	  	// orientation; reparenting to worldGeometry then leaves it in the world.
	  	currentMuzzleFlashes[currentMuzzleFlashIndex].transform.parent = Camera.main.transform;
		currentMuzzleFlashes[currentMuzzleFlashIndex].transform.localEulerAngles = Vector3.zero;
		currentMuzzleFlashes[currentMuzzleFlashIndex].transform.parent = worldGeometry.transform;

	  	// Kinetic flashes keep only their yaw relative to worldGeometry, so they lie flat.
	  	if(characterData.activeCharacter.rangedDmgTyp == 1) {
	  		Vector3 flashAngles = currentMuzzleFlashes[currentMuzzleFlashIndex].transform.localEulerAngles;
	  		flashAngles.x = flashAngles.z = 0;
	  		currentMuzzleFlashes[currentMuzzleFlashIndex].transform.localEulerAngles = flashAngles;
	  	}
	  		
	  	// Only flashes of types other than 0 advance the index; the modulo then wraps 5 back to 0.
	  	if(characterData.activeCharacter.rangedDmgTyp == 0)
			currentMuzzleFlashes[currentMuzzleFlashIndex].transform.parent = wandMuzzle;
		else
			currentMuzzleFlashIndex++;
		currentMuzzleFlashIndex %= currentMuzzleFlashes.Length;
	}

	/// <summary>
	/// For type 0 the index never advanced, so it still points at the flash parented to the wand.
	/// </summary>
	public virtual void  DestroyLastMuzzleFlashMB(){
		if(characterData.activeCharacter.rangedDmgTyp == 0)
			Destroy(currentMuzzleFlashes[currentMuzzleFlashIndex]);
	}
	
	/// <summary>
	/// Single icicle aimed at the point that the camera ray along currentShotDirection hits; with
	/// no hit nothing spawns. A temporary object is the LookAt target and is destroyed right away.
	/// </summary>
	public virtual void Icicle(){
		if(Physics.Raycast(Camera.main.transform.position, currentShotDirection, out hit, Mathf.Infinity, layerMask)){
			GameObject lookPoint = new GameObject();	
			lookPoint.transform.position = hit.point;
			
			GameObject icicleProjectile = (GameObject) Object.Instantiate(shotPrefabs[5], wandMuzzle.position, Camera.main.transform.rotation);	
			icicleProjectile.transform.LookAt(lookPoint.transform);
			Object.Destroy(lookPoint);
			
			// Velocity runs from the wand to the camera's hit point, so the icicle converges on
			// the crosshair target despite the wand's offset.
			Vector3 velocity = hit.point - wandMuzzle.position;
			velocity.Normalize();
			velocity *= characterData.GetIcicleSpeed();
			ProjectilePayload payload = (ProjectilePayload) icicleProjectile.GetComponent(typeof(ProjectilePayload));
			payload.dmgData = characterData.GetRangedDmg();
			payload.magicShooter = this;
			icicleProjectile.rigidbody.velocity = velocity;
			
			// Torque about the player's right axis makes the icicle tumble end over end.
			Vector3 projTorque = player.transform.TransformDirection(Vector3.right) * characterData.GetIcicleTorque();
			icicleProjectile.rigidbody.AddTorque(projTorque);
		}
	}

	/// <summary>
	/// Does nothing unless something is under the crosshair. Damage is split evenly, so 40 damage
	/// over 8 icicles gives 5 per icicle.
	/// </summary>
	public virtual void IcicleShotgun() {
		if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, Mathf.Infinity, layerMask)) {
			GameObject icicleProjectile;
			Vector3 velocity;
			ProjectilePayload icicleProjComponent;
			var icicleAmount = characterData.GetIcicleAmount();
			RaycastHit testHit;
			DmgData dmgNums = characterData.GetRangedDmg();
			dmgNums.dmg[0] /= (float) icicleAmount;
			float icicleSpeed = characterData.GetIcicleSpeed();
			
			GameObject lookCam = new GameObject();
			lookCam.transform.position = Camera.main.transform.position;
			Quaternion rot;
			float maxSpread = characterData.GetMaxIcicleSpread();
			
			// Each direction starts from the camera rotation, rolls by a whole-degree angle from 0
			// to 359 around the view axis, then pitches by 0 to maxSpread degrees, which gives a
			// random direction inside a cone.
			for(int i = 0; i < icicleAmount; i += 1) {
				lookCam.transform.rotation = Camera.main.transform.rotation;
				lookCam.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)), Space.Self);
				lookCam.transform.Rotate(new Vector3(Random.Range(0f, maxSpread), 0, 0), Space.Self);
				Vector3 icicleDirection = lookCam.transform.forward;
			
				// Hits are applied immediately by this raycast; an icicle whose ray finds nothing
				// spawns no projectile.
				if(Physics.Raycast(Camera.main.transform.position, icicleDirection, out testHit, Mathf.Infinity, layerMask)) {
					// Colliders on layer 16 are expected to carry EnemyColliderScript; head
					// colliders take the headshot path.
					if(testHit.transform.gameObject.layer == 16) {
						EnemyColliderScript enemyCollider = (EnemyColliderScript) testHit.transform.gameObject.GetComponent(typeof(EnemyColliderScript));
						if(enemyCollider.head)
							enemyCollider.enemyGeneralBehaviour.TakeRangedHeadshot(testHit.point, -icicleDirection, dmgNums);
						else
							enemyCollider.enemyGeneralBehaviour.TakeRangedHit(testHit.point, -icicleDirection, dmgNums, true);
					}
					// The projectile's rotation is the turn from the camera's forward to this
					// icicle's direction.
					rot = Quaternion.FromToRotation(Camera.main.transform.forward, icicleDirection);
					icicleProjectile = (GameObject) Object.Instantiate(shotPrefabs[5], wandMuzzle.position, rot);
					icicleProjComponent = (ProjectilePayload) icicleProjectile.GetComponent(typeof(ProjectilePayload));
					// Each projectile takes its own GetRangedDmg result, with dmg[0] replaced by
					// the split amount.
					icicleProjComponent.dmgData = characterData.GetRangedDmg();
					icicleProjComponent.dmgData.dmg[0] = dmgNums.dmg[0];
					icicleProjComponent.magicShooter = this;
					// The impact point is stored in the collider's local space when the hit has a
					// rigidbody, and in world space otherwise.
					if(testHit.rigidbody) {
						icicleProjComponent.projectedImpactPoint = testHit.collider.transform.InverseTransformPoint(testHit.point);
					} else {
						icicleProjComponent.projectedImpactPoint = testHit.point;
					}
					velocity = icicleDirection * icicleSpeed;
					icicleProjectile.rigidbody.velocity = velocity;
					
				}
			}
			Object.Destroy(lookCam);
		}
	}
	
	/// <summary>
	/// Launched from the wand along the camera's forward. explodeOnImpact comes from altFire;
	/// lifetime, splash and damage come from character data.
	/// </summary>
	public virtual void Fireball(bool explodeOnImpact){
		GameObject newBomb = (GameObject) Object.Instantiate(shotPrefabs[3], 
														wandMuzzle.position, 
														Camera.main.transform.rotation);
		newBomb.rigidbody.velocity = Camera.main.transform.TransformDirection(Vector3.forward) * characterData.GetFireballSpeed();
		FireballPayload newBombPayload = (FireballPayload) newBomb.GetComponent(typeof(FireballPayload));
		newBombPayload.lifetime = characterData.GetFireballLifetime();
		newBombPayload.splashRadius = characterData.GetFireballSplash();
		newBombPayload.explodeOnImpact = explodeOnImpact;
		newBombPayload.dmgData = characterData.GetRangedDmg();
	}
	
	/// <summary>
	/// Throws a held object, or spawns the blast prefab at the camera when empty-handed; either way
	/// the effect object is shown for about two seconds.
	/// </summary>
	public virtual IEnumerator KineticBlast(){
		float range = characterData.GetKineticBlastRange();
		float force = characterData.GetKineticBlastForce();
		
		if(holdingObject) {
			holdingObject = false;
			objectHeld.rigidbody.useGravity = true;
			if(objectHeld.rigidbody.gameObject.GetComponent(typeof(PhysicsObjectBehaviour)))
				((PhysicsObjectBehaviour)objectHeld.rigidbody.gameObject.GetComponent(typeof(PhysicsObjectBehaviour))).beingThrown = true;
			// Clearing holdingObject also ends MoveObjectToGrabPosition on its next step, so the
			// thrown object is no longer pulled back.
			objectHeld.rigidbody.velocity = Camera.main.transform.forward * characterData.GetKineticBlastForce();
		} else
			Object.Instantiate(shotPrefabs[1], Camera.main.transform.position, Camera.main.transform.rotation);
		kineticBlastFXGO.SetActive(true);

		float t = 0;
		// Adds real frame time after each end-of-frame wait, so the effect hides once at least 2
		// seconds have passed.
		while(t < 2){	
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		kineticBlastFXGO.SetActive(false);
	}
	
	/// <summary>
	/// Releasing only clears the flag and restores gravity; MoveObjectToGrabPosition sees the flag
	/// on its next step and clears objectHeld.
	/// </summary>
	public virtual void DropObjectIfHolding() {
		if(holdingObject) {
			holdingObject = false;
			objectHeld.rigidbody.useGravity = true;
			muzzleAudioSource.loop = false;
			muzzleAudioSource.Stop();
			muzzleAudioSource.PlayOneShot((AudioClip) globalGameControls.sounds.kineticDrop);
		}
	}
	
	/// <summary>
	/// Toggles the grab. It picks up the object the interaction raycast points at when that object
	/// has a rigidbody, is on layer 14 or 31, still uses gravity, carries PhysicsObjectBehaviour
	/// and weighs less than the grab limit. A missing component or too much weight shows the same
	/// notice; failing an earlier check does nothing.
	/// </summary>
	public virtual void GrabObject() {
		if(!holdingObject) {
			if(InteractionRaycast.hitObject
			   && InteractionRaycast.hitObject.rigidbody) {
				if(InteractionRaycast.hitObject.layer == 14 || InteractionRaycast.hitObject.layer == 31) {
					// Gravity is off on a held object, so an object already held fails this check.
					if(InteractionRaycast.hitObject.rigidbody.useGravity) {
						if(InteractionRaycast.hitObject.rigidbody.gameObject.GetComponent(typeof(PhysicsObjectBehaviour)))
							if(InteractionRaycast.hitObject.rigidbody.mass < characterData.GetMaxGrabWeight()) {
								objectHeld = InteractionRaycast.hitObject;
								// With gravity off, the object stays wherever
								// MoveObjectToGrabPosition places it.
								objectHeld.rigidbody.useGravity = false;
								holdingObject = true;
								StartCoroutine(MoveObjectToGrabPosition());
								muzzleAudioSource.loop = false;
								muzzleAudioSource.Stop();
								muzzleAudioSource.PlayOneShot((AudioClip) globalGameControls.sounds.kineticPickUp);
							}
							else
								messageText.SpawnNoticeText("TOO HEAVY TO LIFT", 100);
						else
							messageText.SpawnNoticeText("TOO HEAVY TO LIFT", 100);
					}
				}
			}
		} else {
			// Calling again while holding drops the object, the same as DropObjectIfHolding.
			holdingObject = false;
			objectHeld.rigidbody.useGravity = true;
			muzzleAudioSource.loop = false;
			muzzleAudioSource.Stop();
			muzzleAudioSource.PlayOneShot((AudioClip) globalGameControls.sounds.kineticDrop);
		}
	}
	
	/// <summary>
	/// Each physics step moves the held object toward objectGrabPoint with Vector3.Slerp at factor
	/// objectGrabSmoothTime (0.5 by default), closing part of the gap each step instead of
	/// snapping. It ends on the first step after holdingObject turns false.
	/// </summary>
	public virtual IEnumerator MoveObjectToGrabPosition() {
		while(holdingObject) {
			objectHeld.transform.position = Vector3.Slerp(objectHeld.transform.position, objectGrabPoint.position, objectGrabSmoothTime);
			yield return new WaitForFixedUpdate();
		}
		objectHeld = null;
	}
	
	/// <summary>
	/// Splits dmg over ten arcane projectiles fired from pos in random directions; 100 damage gives
	/// 10 each before the type-2 magic multiplier. A direction produces a projectile only if its
	/// ray hits something.
	/// </summary>
	public virtual void Starburst(Vector3 pos, float dmg) {
		int numOfShots = 10;
		GameObject starProjectile;
		ProjectilePayload sProjComponent;
		Vector3 direc;
		RaycastHit hit1;
		Vector3 velocity;
		ParticleSystem fire;
		
		// PlaySoundShoot plays on the muzzle source; the lines below add a second arcane clip on
		// the weapon source.
		PlaySoundShoot(2);
		
		AudioClip aClip = (AudioClip) globalGameControls.sounds.arcaneShot[Random.Range(0, globalGameControls.sounds.arcaneShot.Length)];
		weaponAudioSource.pitch = Random.Range(0.85f, 1.15f);
		weaponAudioSource.PlayOneShot(aClip);
		
		for(int i = 0; i < numOfShots; i ++) {
			// Components are drawn independently from -1 to 1 and not normalized, so the speed
			// scales with the vector's length, up to about 1.73 times the arcane projectile speed.
			direc = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
			if(Physics.Raycast(pos, direc, out hit1, Mathf.Infinity, layerMask)){
				starProjectile = (GameObject) Object.Instantiate(shotPrefabs[2], pos, Quaternion.identity);	
				sProjComponent = (ProjectilePayload) starProjectile.GetComponent(typeof(ProjectilePayload));
				sProjComponent.dmgData = new DmgData();
				sProjComponent.dmgData.dmg = new float[1];
				sProjComponent.dmgData.dmg[0] = dmg/numOfShots * characterData.GetMagicDmgMulti(2);
				sProjComponent.dmgData.type = new int[1];
				sProjComponent.dmgData.type[0] = 2;
				sProjComponent.dmgData.crit = new bool[1];
				sProjComponent.dmgData.crit[0] = false;
				sProjComponent.dmgData.knockback = 0;
				sProjComponent.dmgData.sprinting = false;
				sProjComponent.dmgData.spiked = false;
				sProjComponent.magicShooter = this;
				if(hit1.rigidbody)
					sProjComponent.projectedImpactPoint = hit1.collider.transform.InverseTransformPoint(hit1.point);
				else
					sProjComponent.projectedImpactPoint = hit1.point;
				velocity = direc * characterData.GetArcaneProjectileSpeed();
				
				// The prefab must have a child named "Particle System".
				fire = (ParticleSystem) starProjectile.transform.FindChild("Particle System").GetComponent(typeof(ParticleSystem));
				fire.Play();
				
				starProjectile.rigidbody.velocity = velocity;
			}
		}
	}
	
	/// <summary>
	/// Fires shotPrefabs[type] from the wand toward the point that the camera ray along
	/// currentShotDirection hits; with no hit nothing is fired. Only types 0 and 2 get a velocity;
	/// any other type keeps zero.
	/// </summary>
	public virtual void StraightShot(int type) {
		if(Physics.Raycast(Camera.main.transform.position, currentShotDirection, out hit, Mathf.Infinity, layerMask)){
			
			// Replaces the previous muzzle marker, so only the latest one exists.
			Destroy(currentMuzzlePosition);
			currentMuzzlePosition = new GameObject("Current Muzzle Position");
			currentMuzzlePosition.transform.position = wandMuzzle.transform.position;
			
			GameObject shotProjectile;
			shotProjectile = (GameObject) Object.Instantiate(shotPrefabs[type], 
												currentMuzzlePosition.transform.position,
												Quaternion.identity);
			
			GameObject lookPoint = new GameObject();	
			lookPoint.transform.position = hit.point;
			shotProjectile.transform.LookAt(lookPoint.transform);
			Object.Destroy(lookPoint);
			ProjectilePayload sProjComponent;
			sProjComponent = (ProjectilePayload) shotProjectile.GetComponent(typeof(ProjectilePayload));
			sProjComponent.dmgData = characterData.GetRangedDmg();
			// Damage is scaled by GetArcaneCharge(framesCharged), which is why Fire resets the
			// count only after this.
			sProjComponent.dmgData.dmg[0] *= characterData.GetArcaneCharge(framesCharged);
			sProjComponent.projectedImpactPoint = hit.rigidbody ? hit.collider.transform.InverseTransformPoint(hit.point) : hit.point;
			sProjComponent.magicShooter = this;
			
			Vector3 velocity = new Vector3();
			if(type == 0) {
				// Aimed from the wand to the camera's hit point, so the shot lands where the
				// crosshair points.
				velocity = (hit.point - wandMuzzle.transform.position).normalized * characterData.GetPiercingProjectileSpeed();
			} else if(type == 2) {
				velocity = (hit.point - wandMuzzle.transform.position).normalized * characterData.GetArcaneProjectileSpeed();
				
				// Arcane visuals carry the charge: particle size is shotSize, rotation is
				// starAngularVelocity, and the system restarts so both apply; the trail width
				// matches the size.
				ParticleSystem fire = (ParticleSystem) shotProjectile.transform.FindChild("Particle System").GetComponent(typeof(ParticleSystem));
				fire.startSize = shotSize;	
				fire.startRotation = starAngularVelocity;
				fire.Stop();
				fire.Clear();
				fire.Play();
				
				((TrailRenderer) shotProjectile.GetComponent(typeof(TrailRenderer))).startWidth = shotSize;
			}
			shotProjectile.rigidbody.velocity = velocity;
		}
	}
	
	/// <summary>
	/// Instant-hit bolt. Direct shots raycast from the camera, apply damage or impulse at the hit
	/// and may start a chain. Chained calls skip the hit handling and only draw from
	/// graphicStartPos to targetPos, but the raycast still runs first because it is the left side
	/// of the OR.
	/// </summary>
	public virtual void LightningShot(Vector3 graphicStartPos, Vector3 shotDirection, Vector3 targetPos, bool chainLightning) {
		float distance = 0;
		Vector3 dir = shotDirection;
		float generatedRangeDist;
		PhysicsObjectBehaviour physiObjBehav;
		EnemyColliderScript nmeColliS;
		DmgData dmg;
		DestructibleUniversal coliderHit;
		
		if(Physics.Raycast(Camera.main.transform.position, shotDirection, out hit, Mathf.Infinity, layerMask) || chainLightning) {
			
			if(!chainLightning) {
				dmg = null;
				// An enemy hit rolls against the chain chance; on success ChainLightning starts
				// from the hit point and excludes this enemy's iD.
				if(hit.transform.gameObject.layer == 16) {
					nmeColliS = (EnemyColliderScript) hit.transform.gameObject.GetComponent(typeof(EnemyColliderScript));
					dmg =  characterData.GetRangedDmg();
					if(nmeColliS.head)
						nmeColliS.enemyGeneralBehaviour.TakeRangedHeadshot(hit.point, -shotDirection, dmg);
					else
						nmeColliS.enemyGeneralBehaviour.TakeRangedHit(hit.point, -shotDirection, dmg, true);
					
					if(Random.value < characterData.GetChainLightningChance())
						StartCoroutine(ChainLightning(hit.point, nmeColliS.enemyGeneralBehaviour.instance.iD, dmg, false));
				}
				else if(hit.rigidbody){
					// Non-kinematic bodies get an impulse of lightningForce (100) along the shot
					// direction.
					if(!hit.rigidbody.isKinematic)
						hit.rigidbody.AddForceAtPosition(lightningForce * shotDirection, hit.point, ForceMode.Impulse);
					if(hit.transform.gameObject.GetComponent(typeof(PhysicsObjectBehaviour))) {
						physiObjBehav = (PhysicsObjectBehaviour) hit.transform.gameObject.GetComponent(typeof(PhysicsObjectBehaviour));
						if(physiObjBehav.destructible) {
							dmg =  characterData.GetRangedDmg();
							physiObjBehav.TakeDmg(dmg.dmg[0]);
						}
					}
					else if(hit.collider.gameObject.GetComponent(typeof(PhysicsObjectBehaviour))) {
						physiObjBehav = (PhysicsObjectBehaviour) hit.collider.gameObject.GetComponent(typeof(PhysicsObjectBehaviour));
						if(physiObjBehav.destructible) {
							dmg =  characterData.GetRangedDmg();
							physiObjBehav.TakeDmg(dmg.dmg[0]);
						}
					}
					
					if(hit.transform.gameObject.GetComponent(typeof(DestructibleUniversal))) {
						coliderHit = (DestructibleUniversal) hit.transform.gameObject.GetComponent(typeof(DestructibleUniversal));
						if(coliderHit.takeProjectileDamage) {
							// dmg may already be set by the physics-object branch; it is fetched
							// only if still null.
							if(dmg == null)
								dmg = characterData.GetRangedDmg();
							coliderHit.TakeDmg(dmg.dmg[0]);
						}
					}				
				}
					
				// The bolt is drawn from graphicStartPos rather than the camera, so its direction
				// and length are recomputed from there.
				distance = hit.distance;
				dir = (hit.point - graphicStartPos).normalized;
				generatedRangeDist = (hit.point - graphicStartPos).magnitude;
			} else {
				distance = (targetPos - graphicStartPos).magnitude;
				generatedRangeDist = distance;
			}
			
			Destroy(currentMuzzlePosition);
			currentMuzzlePosition = new GameObject();
			currentMuzzlePosition.transform.position = graphicStartPos;		
			
			// Chooses the short or long bolt prefab: distance 150 rounds to 1 and gives index 0,
			// distance 350 rounds to 2 and gives index 1. The z scale then stretches the prefab to
			// the range, so 350 on index 1 gives 350 / 400 = 0.875.
			int boltIndexer = Mathf.Clamp(Mathf.RoundToInt(distance / 200f) - 1, 0, 1);
			
			lightningBolt = (GameObject) Object.Instantiate(lightningBoltPrefabs[boltIndexer], graphicStartPos, Quaternion.identity);
			
			Vector3 boltScale = lightningBolt.transform.localScale;
			boltScale.z = generatedRangeDist / (200f * (boltIndexer + 1));
			lightningBolt.transform.localScale = boltScale;
			
			// Using the direction toward the camera as up turns the bolt's flat side toward the
			// viewer.
			lightningBolt.transform.rotation = Quaternion.LookRotation(dir, Camera.main.transform.position - graphicStartPos);  
			currentMuzzlePosition.transform.rotation = lightningBolt.transform.rotation;
			lightningBolt.transform.parent = currentMuzzlePosition.transform;
			
			// The loop breaks at once, so only the first child is adjusted; its texture repeats
			// 1.7 times per 100 units, so 350 units gives 5.95.
			foreach(Transform pfChild in lightningBolt.transform) {
				float uvOffSetter = generatedRangeDist / 100f * 1.7f;
				Vector2 boltTextureScale = pfChild.gameObject.renderer.material.mainTextureScale;
				boltTextureScale.y = uvOffSetter;
				pfChild.gameObject.renderer.material.mainTextureScale = boltTextureScale;
				break;
			}
		}
	}

	/// <summary>
	/// Over boltVanishFrames physics steps, narrows the line from 1 to about 0.07 and shrinks the x
	/// and y scale from 1 to about 0.53, then removes the LineRenderer component while the object
	/// stays.
	/// </summary>
	public virtual IEnumerator VanishBoltOverTime(GameObject bolt) {
		LineRenderer line = (LineRenderer) bolt.GetComponent(typeof(LineRenderer));
		float width = 1;
		int i = 0;
		while(i < boltVanishFrames) {
			yield return new WaitForFixedUpdate();
			width = 1 - (i/boltVanishFrames);
			line.SetWidth(width, width);
			
			float heightAndWidth = 0.5f + width * 0.5f;
			Vector3 scaleX = bolt.transform.localScale;
			scaleX.x = heightAndWidth;
			bolt.transform.localScale = scaleX;
			
			float depth = 0.5f + width * 0.5f;
			Vector3 scaleY = bolt.transform.localScale;
			scaleY.y = depth;
			bolt.transform.localScale = scaleY;
			
			i++;
		}
		Destroy(line);
	}

	/// <summary>
	/// Jumps from origin to the nearest enemy not yet hit, up to GetChainLightningJumps times,
	/// within at most 20 passes that count both hops and blocked attempts. Each hop aims 20 units
	/// above the target's position, needs a clear ray under the fixed mask, draws a chained bolt,
	/// deals damage, then searches again around the new point after chainLightningDelay.
	/// </summary>
	public virtual IEnumerator ChainLightning(Vector3 origin, int nmeID, DmgData initialDmg, bool isFromChargedWeapon) {
		int maxNoOfJumps = characterData.GetChainLightningJumps(isFromChargedWeapon);
		float maxRange = characterData.GetChainLightningRange();
		Collider[] collides = Physics.OverlapSphere(origin, maxRange, nmeLayerMask);
		// A single collider in range means there is nothing to jump to.
		if(collides.Length == 1)
			yield break;
		EnemyColliderScript foundColider = null;
		List<int> coliderList = new List<int>();
		coliderList.Add(nmeID);
		Vector3 nextTarget = origin;
		Vector3 lightningGoal = new Vector3();
		bool targetFound = false;
		Vector3 spotingPlane = new Vector3();
		// initDmg is the same object as initialDmg, so scaling dmg[0] also changes the caller's
		// DmgData; the scaled value is dealt on every hop.
		DmgData initDmg = initialDmg;
		initDmg.dmg[0] *= characterData.GetChainLightningDmgAmount(isFromChargedWeapon);
		bool brokenSight = false;
		int ii;
		int j;
		// Short pause before the first hop.
		yield return new WaitForSeconds(0.1f);
		float closestNME = 10000;
		EnemyGeneralBehaviour closest = null;
		float newClosestVal;
		int i = 0;
		int currTrys = 0;
		while(i < maxNoOfJumps && currTrys < 20) {
			brokenSight = false;
			// Each pass restarts the nearest-enemy search.
			closestNME = 10000; // some farish away distance;
			closest = null;
			for(ii = 0; ii < collides.Length; ii++) {
				// Null entries are skipped, and iDs already in coliderList, the first target
				// included, are excluded.
				if(collides[ii]) {
					foundColider = (EnemyColliderScript) collides[ii].transform.gameObject.GetComponent(typeof(EnemyColliderScript));
					
					targetFound = false;
					for(j = 0; j < coliderList.Count; j++) {
						if(coliderList[j] == foundColider.enemyGeneralBehaviour.instance.iD) {
							targetFound = true;
							break;
						}
					}
					
					if(!targetFound) {
						brokenSight = true;
						newClosestVal = (foundColider.enemyGeneralBehaviour.instance.gameObject.transform.position-nextTarget).magnitude;
						// closest == null forces the first candidate to be taken even if it lies
						// beyond 10000.
						if(newClosestVal < closestNME || closest == null) {
							closest = (EnemyGeneralBehaviour)foundColider.enemyGeneralBehaviour;
							closestNME = newClosestVal;
						}
					}
				}
			}
			
			// With no unhit candidate in range, the chain ends.
			if(!brokenSight) {
				break;
			} else {
				lightningGoal = closest.instance.gameObject.transform.position;
				lightningGoal.y += 20;
				
				spotingPlane = (lightningGoal - nextTarget).normalized;
				// On a blocked ray the candidate list is unchanged, so the next pass picks the
				// same target; the 20-try counter bounds this.
				if(Physics.Raycast(nextTarget, spotingPlane, (lightningGoal - nextTarget).magnitude, 33554432)) {
					print(Time.time+" RaycastBlocked");
					currTrys++;
					continue;
				}
				
				Instantiate(chainLightningFlashAndAudioPrefab, nextTarget, Quaternion.identity);
				LightningShot(nextTarget, spotingPlane, lightningGoal, true);
				closest.TakeRangedHit(lightningGoal, spotingPlane, initDmg, true);
				
				nextTarget = lightningGoal;
				coliderList.Add(closest.instance.iD);
				i += 1;
	
				// The next search is centred on the point just struck.
				collides = Physics.OverlapSphere(lightningGoal, maxRange, nmeLayerMask);
				yield return new WaitForSeconds(chainLightningDelay);
			}
			
			// Successful hops also count as tries, so the loop never runs more than 20 passes.
			currTrys++;
		}
	}
	
	/// <summary>
	/// Builds a camera-space direction with z = 1 and x, y set to the tangents of the deviation
	/// angles, then normalizes it and converts it to world space. Vertical deviation is recoil
	/// climb plus a random plus-or-minus inaccuracy; horizontal deviation is random from 0 to the
	/// inaccuracy with a coin-flip sign. Example: currentAccuracy 0.5 and GetAccuracy 4 give a
	/// 15-degree climb and inaccuracy 2, so pitch lands between 13 and 17 degrees and yaw between
	/// -2 and 2. At currentAccuracy 0 the shot goes straight ahead.
	/// </summary>
	public virtual Vector3 GetShotDirection() {

		float maxRecoilAngle = maxRecoilAngleUp * currentAccuracy;
		
		float inaccuracyRangeAngle = characterData.GetAccuracy() * currentAccuracy;
		float altAngleHorizontal = Random.Range(0f, inaccuracyRangeAngle);
		float altAngleVertical = Random.Range(-inaccuracyRangeAngle, inaccuracyRangeAngle);
		
		maxRecoilAngle += altAngleVertical;
		
		Vector3 returnValue = new Vector3();
		returnValue.z = 1;
		
		returnValue.y = Mathf.Tan(maxRecoilAngle * Mathf.Deg2Rad);
		returnValue.x = Mathf.Tan(altAngleHorizontal * Mathf.Deg2Rad);
		
		if(Random.value > 0.5f)
			returnValue.x *= -1;
		
		returnValue.Normalize();
		returnValue = Camera.main.transform.TransformDirection(returnValue);
		return returnValue;
	}
	
	/// <summary>
	/// Places one decal from the set chosen by materialType (stone, wood, black marble, white
	/// marble for 0 to 3) and dmgType; damage type 5 leaves no decal.
	/// </summary>
	public virtual void SpawnDecal(Vector3 position, Vector3 normal, int dmgType, int materialType, Transform hitTransform) {
		if(dmgType != 5) {
			// Random.Range with integer arguments excludes the maximum, so each component is -1 or
			// 0; this only varies the decal's roll around the normal.
			Vector3 vel = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0);
			Quaternion rotat = Quaternion.LookRotation(normal, vel);
			GameObject decalPrefab = null;
			
			if(worldDecals[currentDecalIndex]) Object.Destroy(worldDecals[currentDecalIndex]);
			
			if(materialType == 0)
			  	decalPrefab =  (GameObject) Object.Instantiate(decalsStone[dmgType].array[Mathf.RoundToInt(Random.Range(-0.499f, decalsStone[dmgType].array.Length - 0.501f))], 
				  												position, 
				  												rotat);
			else if(materialType == 1)
			  	decalPrefab =  (GameObject) Object.Instantiate(decalsWood[dmgType].array[Mathf.RoundToInt(Random.Range(-0.499f, decalsWood[dmgType].array.Length - 0.501f))], 
				  												position, 
				  												rotat);
			else if(materialType == 2)
			  	decalPrefab =  (GameObject) Object.Instantiate(decalsBlackMarble[dmgType].array[Mathf.RoundToInt(Random.Range(-0.499f, decalsBlackMarble[dmgType].array.Length - 0.501f))], 
				  												position, 
				  												rotat);
			else if(materialType == 3)
			  	decalPrefab =  (GameObject) Object.Instantiate(decalsWhiteMarble[dmgType].array[Mathf.RoundToInt(Random.Range(-0.499f, decalsWhiteMarble[dmgType].array.Length - 0.501f))], 
				  												position, 
				  												rotat);
			
			worldDecals[currentDecalIndex] = decalPrefab;
			// Parented to the hit object so the decal moves with it, then pushed off the surface
			// by decalDisplacement along the normal.
			decalPrefab.transform.parent = hitTransform;
			decalPrefab.transform.localPosition += normal * decalDisplacement;
			// Wraps to reuse the oldest slot next time.
			currentDecalIndex++;
			if(currentDecalIndex >= worldDecals.Length) currentDecalIndex = 0;	
		}
	}
	
	/// <summary>
	/// Pushes the crosshair outward by amountOfMax of crosshairMaxSpread, capped at the rest
	/// positions plus full spread. With instamove true, as Fire and FixedUpdate call it, the move
	/// is immediate; otherwise the four main pieces step out by speed per physics step before the
	/// final position is set.
	/// </summary>
	public virtual IEnumerator CrosshairSpreadBy(float amountOfMax, float speed, bool instamove) {
		float amountOfSpread = amountOfMax * crosshairMaxSpread;
		float unspreadAmount = 0;	

		float[] crosshairAltAmounts = null;
		Vector4 crosshairAmounts = new Vector4();
		
		if(armMove.altReticuleOn) {
			crosshairAltAmounts = new float[crosshairAltGOs.Length];
			for(int i = 0; i < crosshairAltGOs.Length; i++)
				crosshairAltAmounts[i] = crosshairAltGOs[i].transform.localPosition.x;
		} else
			crosshairAmounts = new Vector4(crosshairThingTop.transform.localPosition.y,
										crosshairThingBottom.transform.localPosition.y,
										crosshairThingLeft.transform.localPosition.x,
										crosshairThingRight.transform.localPosition.x);
		
		// crosshairSpreading stays set for the whole animation and is read by FixedUpdate.
		if(!instamove) {
			crosshairSpreading = true;
			// Example: a spread of 0.9 at speed 0.5 takes two steps (0.5, then 1.0, which is at
			// least 0.9).
			while(unspreadAmount < amountOfSpread) {
				yield return new WaitForFixedUpdate();
				float topAmount = crosshairThingTop.transform.localPosition.y + speed;
				crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, topAmount, crosshairThingTop.transform.localPosition.z);
				float bottomAmount = crosshairThingBottom.transform.localPosition.y - speed;
				crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, bottomAmount, crosshairThingBottom.transform.localPosition.z);
				float leftAmount = crosshairThingLeft.transform.localPosition.x - speed;
				crosshairThingLeft.transform.localPosition = new Vector3(leftAmount, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
				float rightAmount = crosshairThingRight.transform.localPosition.x + speed;
				crosshairThingRight.transform.localPosition = new Vector3(rightAmount, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
					
				unspreadAmount += speed;
			}
			
			// The cap is tested on the top piece alone and applied to all four.
			if(crosshairThingTop.transform.localPosition.y > crosshairThingTopOriginal + crosshairMaxSpread) {
				float maxTopY = crosshairThingTopOriginal + crosshairMaxSpread;
				crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, maxTopY, crosshairThingTop.transform.localPosition.z);
				float maxBottomY = crosshairThingBottomOriginal - crosshairMaxSpread;
				crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, maxBottomY, crosshairThingBottom.transform.localPosition.z);
				float maxLeftX = crosshairThingLeftOriginal - crosshairMaxSpread;
				crosshairThingLeft.transform.localPosition = new Vector3(maxLeftX, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
				float maxRightX = crosshairThingRightOriginal + crosshairMaxSpread;
				crosshairThingRight.transform.localPosition = new Vector3(maxRightX, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
			} else {
				// Otherwise the final positions are the starting ones plus the exact spread,
				// dropping the step overshoot.
				float spreadTopY = crosshairAmounts.x + amountOfSpread;
				crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, spreadTopY, crosshairThingTop.transform.localPosition.z);
				float spreadBottomY = crosshairAmounts.y - amountOfSpread;
				crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, spreadBottomY, crosshairThingBottom.transform.localPosition.z);
				float spreadLeftX = crosshairAmounts.z - amountOfSpread;
				crosshairThingLeft.transform.localPosition = new Vector3(spreadLeftX, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
				float spreadRightX = crosshairAmounts.w + amountOfSpread;
				crosshairThingRight.transform.localPosition = new Vector3(spreadRightX, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
			}
			
			crosshairSpreading = false;
		} else {
			if(armMove.altReticuleOn) {
				// Alternate pieces move away from the centre by the sign of their rest x; the cap
				// is tested on the first piece's distance from the centre.
				if(Mathf.Abs(crosshairAltAmounts[0]) + amountOfSpread > Mathf.Abs(crosshairAltOriginals[0]) + crosshairMaxSpread)
					for(int i = 0; i < crosshairAltGOs.Length; i++) {
						float progAmnt = crosshairAltOriginals[i] + crosshairMaxSpread * Mathf.Sign(crosshairAltOriginals[i]);
						crosshairAltGOs[i].transform.localPosition = new Vector3(progAmnt, crosshairAltGOs[i].transform.localPosition.y, crosshairAltGOs[i].transform.localPosition.z);
					}
				else {
					for(int i = 0; i < crosshairAltGOs.Length; i++) {
						float fullAmnt = crosshairAltAmounts[i] + amountOfSpread * Mathf.Sign(crosshairAltOriginals[i]);
						crosshairAltGOs[i].transform.localPosition = new Vector3(fullAmnt, crosshairAltGOs[i].transform.localPosition.y, crosshairAltGOs[i].transform.localPosition.z);
					}
				}
			} else {
				// Example with top rest 10 and full spread 9: from 17, a 0.9 spread lands at 17.9;
				// from 18.5 it would pass 19, so all four pieces snap to their limits.
				if(crosshairAmounts.x + amountOfSpread > crosshairThingTopOriginal + crosshairMaxSpread) {
					float progAmm = crosshairThingTopOriginal + crosshairMaxSpread;
					crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, progAmm, crosshairThingTop.transform.localPosition.z);
					float progAmm1 = crosshairThingBottomOriginal - crosshairMaxSpread;
					crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, progAmm1, crosshairThingBottom.transform.localPosition.z);
					float progAmm2 = crosshairThingLeftOriginal - crosshairMaxSpread;
					crosshairThingLeft.transform.localPosition = new Vector3(progAmm2, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
					float progAmm3 = crosshairThingRightOriginal + crosshairMaxSpread;
					crosshairThingRight.transform.localPosition = new Vector3(progAmm3, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
				} else {
					float spreadTopY = crosshairAmounts.x + amountOfSpread;
					crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, spreadTopY, crosshairThingTop.transform.localPosition.z);
					float spreadBottomY = crosshairAmounts.y - amountOfSpread;
					crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, spreadBottomY, crosshairThingBottom.transform.localPosition.z);
					float spreadLeftX = crosshairAmounts.z - amountOfSpread;
					crosshairThingLeft.transform.localPosition = new Vector3(spreadLeftX, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
					float spreadRightX = crosshairAmounts.w + amountOfSpread;
					crosshairThingRight.transform.localPosition = new Vector3(spreadRightX, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets an absolute spread instead of adding one: pieces go to their rest positions plus amount
	/// times crosshairMaxSpread, and currentAccuracy becomes amount, so 0 restores the resting
	/// crosshair.
	/// </summary>
	public virtual void CrosshairSpreadTo(float amount) {
		float amountOfSpread = amount * crosshairMaxSpread;
		
		if(armMove.altReticuleOn) {
			for(int i = 0; i < crosshairAltGOs.Length; i++) {
				float offset = crosshairAltOriginals[i] + amountOfSpread * Mathf.Sign(crosshairAltOriginals[i]);
				crosshairAltGOs[i].transform.localPosition = new Vector3(offset, crosshairAltGOs[i].transform.localPosition.y, crosshairAltGOs[i].transform.localPosition.z);
			}
		}
		else {
			float offsetTop = crosshairThingTopOriginal + amountOfSpread;
			crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, offsetTop, crosshairThingTop.transform.localPosition.z);
			
			float offsetBottom = crosshairThingBottomOriginal - amountOfSpread;
			crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, offsetBottom, crosshairThingBottom.transform.localPosition.z);
			
			float offsetLeft = crosshairThingLeftOriginal - amountOfSpread;
			crosshairThingLeft.transform.localPosition = new Vector3(offsetLeft, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
			
			float offsetRight = crosshairThingRightOriginal + amountOfSpread;
			crosshairThingRight.transform.localPosition = new Vector3(offsetRight, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
		}

		currentAccuracy = amount;
	}
	
	/// <summary>
	/// Runs per physics step while in-game controls are active. Forward or sideways input counts as
	/// moving (pure backward input does not) and adds walk or run spread, times the sights
	/// multiplier when sheathed is -3, until currentMaxSpread is reached; the crosshair then
	/// recovers.
	/// </summary>
	public virtual void FixedUpdate () {
		if(GlobalGameControls.inGameControls) {
			if(cameraSway.inputLocalDirection.z > 0 || Mathf.Abs(cameraSway.inputLocalDirection.x) > 0) {
				if(Input.GetButton("Run")) {
					if(armMove.sheathed == -2) {
						// Spread is added only while below the movement cap that Update set this
						// frame.
						if(currentAccuracy < currentMaxSpread) {
							StartCoroutine(CrosshairSpreadBy(globalGameControls.runAccuracyLoss, globalGameControls.runAccuracyLoss, true));
							currentAccuracy = (currentAccuracy + globalGameControls.runAccuracyLoss);
						}
					}
					else if(armMove.sheathed == -3) {
						if(currentAccuracy < currentMaxSpread) {
							StartCoroutine(CrosshairSpreadBy(globalGameControls.runAccuracyLoss*globalGameControls.sightsAccuracyLossMultiplier, globalGameControls.runAccuracyLoss*globalGameControls.sightsAccuracyLossMultiplier, true));
							currentAccuracy = (currentAccuracy + (globalGameControls.runAccuracyLoss*globalGameControls.sightsAccuracyLossMultiplier));
						}
					}
				}
				else if(armMove.sheathed == -2) {
					if(currentAccuracy < currentMaxSpread) {
						StartCoroutine(CrosshairSpreadBy(globalGameControls.walkAccuracyLoss, globalGameControls.walkAccuracyLoss, true));
						currentAccuracy = (currentAccuracy + globalGameControls.walkAccuracyLoss);
					}
				}
				else if(armMove.sheathed == -3) {
					if(currentAccuracy < currentMaxSpread) {
						StartCoroutine(CrosshairSpreadBy(globalGameControls.walkAccuracyLoss*globalGameControls.sightsAccuracyLossMultiplier, globalGameControls.walkAccuracyLoss*globalGameControls.sightsAccuracyLossMultiplier, true));
						currentAccuracy = (currentAccuracy + (globalGameControls.walkAccuracyLoss*globalGameControls.sightsAccuracyLossMultiplier));
					}
				}
			}
			else
				currentMaxSpread = 1;
				
			// While the crosshair is out and crosshairSpreading is false, each step pulls it in by
			// recoil.y times crosshairMaxSpread and lowers currentAccuracy by recoil.y. With
			// recoil.y 0.02 that is 0.18 units, so a full 9-unit spread takes 50 steps. Otherwise
			// the pieces are set to their rest positions and accuracy to 0.
			if(armMove.altReticuleOn)
				if(Mathf.Abs(crosshairAltGOs[0].transform.localPosition.x) > Mathf.Abs(crosshairAltOriginals[0]) && !crosshairSpreading) {
					for(int i = 0; i < crosshairAltGOs.Length; i++) {
						float newX = crosshairAltGOs[i].transform.localPosition.x - (recoil.y * crosshairMaxSpread) * Mathf.Sign(crosshairAltOriginals[i]);
						crosshairAltGOs[i].transform.localPosition = new Vector3(newX, crosshairAltGOs[i].transform.localPosition.y, crosshairAltGOs[i].transform.localPosition.z);
					}
					currentAccuracy -= recoil.y;
				}
				else {
					for(int i = 0; i < crosshairAltGOs.Length; i++) {
						float newXOff = crosshairAltOriginals[i];
						crosshairAltGOs[i].transform.localPosition = new Vector3(newXOff, crosshairAltGOs[i].transform.localPosition.y, crosshairAltGOs[i].transform.localPosition.z);
					}
					currentAccuracy = 0;
				}
			else
				if(crosshairThingTop.transform.localPosition.y > crosshairThingTopOriginal && !crosshairSpreading) {	
					float recoveredTopY = crosshairThingTop.transform.localPosition.y - recoil.y * crosshairMaxSpread;
					crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, recoveredTopY, crosshairThingTop.transform.localPosition.z);
					float recoveredBottomY = crosshairThingBottom.transform.localPosition.y + recoil.y * crosshairMaxSpread;
					crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, recoveredBottomY, crosshairThingBottom.transform.localPosition.z);
					float recoveredLeftX = crosshairThingLeft.transform.localPosition.x + recoil.y * crosshairMaxSpread;
					crosshairThingLeft.transform.localPosition = new Vector3(recoveredLeftX, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
					float recoveredRightX = crosshairThingRight.transform.localPosition.x - recoil.y * crosshairMaxSpread;
					crosshairThingRight.transform.localPosition = new Vector3(recoveredRightX, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
					currentAccuracy -= recoil.y;
				}
				else {
					float resetTopY = crosshairThingTopOriginal;
					crosshairThingTop.transform.localPosition = new Vector3(crosshairThingTop.transform.localPosition.x, resetTopY, crosshairThingTop.transform.localPosition.z);
					float resetBottomY = crosshairThingBottomOriginal;
					crosshairThingBottom.transform.localPosition = new Vector3(crosshairThingBottom.transform.localPosition.x, resetBottomY, crosshairThingBottom.transform.localPosition.z);
					float resetLeftX = crosshairThingLeftOriginal;
					crosshairThingLeft.transform.localPosition = new Vector3(resetLeftX, crosshairThingLeft.transform.localPosition.y, crosshairThingLeft.transform.localPosition.z);
					float resetRightX = crosshairThingRightOriginal;
					crosshairThingRight.transform.localPosition = new Vector3(resetRightX, crosshairThingRight.transform.localPosition.y, crosshairThingRight.transform.localPosition.z);
					currentAccuracy = 0;
				}
		}
	}

	/// <summary>
	/// Picks a random clip from the set for the damage type; a type outside 0 to 5 leaves the clip
	/// null.
	/// </summary>
	public virtual void  PlaySoundShoot(int type) {
		AudioClip shootClip = null;
		if(type == 0){
			shootClip = (AudioClip) globalGameControls.sounds.piercingShot[Random.Range(0, globalGameControls.sounds.piercingShot.Length)];
		}else if(type == 1){
			shootClip = (AudioClip) globalGameControls.sounds.kineticBlast[Random.Range(0, globalGameControls.sounds.kineticBlast.Length)];
		}else if(type == 2){
			shootClip = (AudioClip) globalGameControls.sounds.arcaneShot[Random.Range(0, globalGameControls.sounds.arcaneShot.Length)];
		}else if(type == 3){
			shootClip = (AudioClip) globalGameControls.sounds.fireShot[Random.Range(0, globalGameControls.sounds.fireShot.Length)];
		}else if(type == 4){
			shootClip = (AudioClip) globalGameControls.sounds.lightningShot[Random.Range(0, globalGameControls.sounds.lightningShot.Length)];
		}else if(type == 5){
			shootClip = (AudioClip) globalGameControls.sounds.iceShot[Random.Range(0, globalGameControls.sounds.iceShot.Length)];
		}
		
		// Stops a looping clip, such as the arcane charge loop, before the shot plays.
		if(muzzleAudioSource.loop) {
			muzzleAudioSource.loop = false;
			muzzleAudioSource.Stop();
		}
		
		muzzleAudioSource.pitch = Random.Range(0.85f, 1.15f);
		muzzleAudioSource.PlayOneShot(shootClip);
	}
	
	/// <summary>
	/// Interrupts the load feedback without clearing loadingShot: PlaySoundLoad sees the flag,
	/// records how far it got and exits, which leaves ResumeLoadFX able to restart it.
	/// </summary>
	public virtual void  BreakLoadFX() {
		breakLoadSoundNow = true;
		Destroy(loadParticles);
	}

	/// <summary>
	/// Does nothing unless a load was interrupted. If the cooldown has already finished it only
	/// clears the state; otherwise it restarts sound and particles at the cooldown's progress, so a
	/// timer of 1.5 out of 3 gives inset 0.5 and a 2-second load resumes 1 second in.
	/// </summary>
	public virtual void  ResumeLoadFX() {
		if(loadingShot)
			if(Mathf.Approximately(cooldownTimer, 0)) {
				loadingShot = false;
				breakLoadSoundNow = false;
				muzzleAudioSource2.Stop();
				Destroy(loadParticles);
			} else {
				float inset = cooldownTimer/currentCooldown;
				StartCoroutine(PlaySoundLoad(characterData.activeCharacter.rangedDmgTyp, loadSoundCurrentDuration, inset));
				SpawnLoadParticles(characterData.activeCharacter.rangedDmgTyp, loadSoundCurrentDuration, inset);
			}
	}
	
	/// <summary>
	/// Loops the load clip while raising its pitch linearly from 0.7 to 1.3 over duration, starting
	/// inset of the way through; inset 0.5 over 2 seconds starts at 1 second with pitch 1.0.
	/// </summary>
	public virtual IEnumerator PlaySoundLoad(int type, float duration, float inset) {
		AudioClip clip = (AudioClip) globalGameControls.sounds.loadShot[type];
		
		breakLoadSoundNow = false;
		muzzleAudioSource2.clip = clip;
		muzzleAudioSource2.loop = true;
		muzzleAudioSource2.pitch = 0.7f;
		muzzleAudioSource2.Play();
		
		loadingShot = true;
		
		float time = inset * duration;
		
		while(time < duration) {
			// On interruption, records the progress and duration before leaving the loop.
			if(breakLoadSoundNow) {
				loadSoundInset = time / duration;
				loadSoundCurrentDuration = duration;
				break;
			}
			
			
			muzzleAudioSource2.pitch = 0.7f + 0.6f * (time/duration);
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
		
		// An interrupted run keeps loadingShot true for ResumeLoadFX; a completed run clears it.
		if(!breakLoadSoundNow) loadingShot = false;
		breakLoadSoundNow = false;
		muzzleAudioSource2.loop = false;
		muzzleAudioSource2.Stop();
	}
	
	/// <summary>
	/// Full stop: unlike BreakLoadFX it clears loadingShot, so ResumeLoadFX will not restart.
	/// Setting breakLoadSoundNow also ends a running PlaySoundLoad on its next frame.
	/// </summary>
	public virtual void  StopAudioSource2() {
		muzzleAudioSource2.loop = false;
		breakLoadSoundNow = true;
		loadingShot = false;
		loadSoundInset = 0;
		muzzleAudioSource2.Stop();
	}
	
	/// <summary>
	/// Replaces any previous load particles with a new system on the wand, jumped ahead so its
	/// remaining run matches the load: a 3-second system with duration 2 and inset 0 starts at time
	/// 1, and with inset 0.5 at time 2.
	/// </summary>
	public virtual void  SpawnLoadParticles(int type, float duration, float inset) {
		if(loadParticles) Destroy(loadParticles);
		
		loadParticles = (GameObject) Object.Instantiate(loadParticlePrefabs[type], wandMuzzle.position, Quaternion.identity);
		loadParticles.transform.parent = wandMuzzle;
		ParticleSystem particS = (ParticleSystem) loadParticles.GetComponent(typeof(ParticleSystem));
		particS.time = particS.duration - duration + inset * duration;
	}
	
	/// <summary>
	/// Type 0 gets no load feedback. Other types wait loadFXDelay, then run sound and particles for
	/// the rest of the ranged speed, so 1.5 seconds gives 1.2.
	/// </summary>
	public virtual IEnumerator DoLoadFXAndSound(int type){
		if(type != 0) {
			float duration = (float) characterData.GetRangedSpeed() - loadFXDelay;
			yield return new WaitForSeconds(loadFXDelay);
			StartCoroutine(PlaySoundLoad(type, duration, 0));
			SpawnLoadParticles(type, duration, 0);
		}
	}

	/// <summary>
	/// Each frame sets the movement-based spread cap, clamps currentAccuracy to 0..1 and advances
	/// the cooldown. With currentCooldown 0.5, the timer a shot starts climbs each frame and
	/// returns to 0 once it reaches 0.5, which lets StartShot fire again.
	/// </summary>
	public virtual void Update(){
		if(GlobalGameControls.inGameControls) {
			if(cameraSway.inputLocalDirection.z > 0
				|| Mathf.Abs(cameraSway.inputLocalDirection.x) > 0) {
				if(Input.GetButton("Run")) {
					if(armMove.sheathed == -2)
						currentMaxSpread = globalGameControls.runMaxSpread;
					else if(armMove.sheathed == -3)
						currentMaxSpread = globalGameControls.runMaxSpread * globalGameControls.sightsAccuracyLossMultiplier;
				}
				else if(armMove.sheathed == -2)
					currentMaxSpread = globalGameControls.walkMaxSpread;
				else if(armMove.sheathed == -3)
						currentMaxSpread = globalGameControls.walkMaxSpread * globalGameControls.sightsAccuracyLossMultiplier;
			}
			else
				currentMaxSpread = 1;
				
			currentAccuracy = Mathf.Clamp(currentAccuracy, 0, 1);
			
			if(cooldownTimer > 0) {
				cooldownTimer += Time.deltaTime;
				// Returning to exactly 0 is the ready signal that StartShot checks.
				if(cooldownTimer >= currentCooldown)
					cooldownTimer = 0;
			}
			
		}
	}
}
