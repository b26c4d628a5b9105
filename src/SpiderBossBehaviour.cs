/*
 * Runs a spider boss fight as one MonoBehaviour whose Update loop picks melee, ranged shots,
 * chasing or egg laying from timers and flags, while coroutines carry out each timed action. The
 * boss starts hidden high in the dark and drops to the arena middle once the static comeDownNow is
 * set. After timeOnGround seconds it walks to a random edge point, lays eggs, jumps back into the
 * dark and shoots from there. It falls back down when its shooting time runs out or when its eggs
 * or spiderlings are gone. Damage entry points route into shared helpers that lower hP, update the
 * boss health bar and show floating text. Freeze, burn and acid effects are timed in Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SpiderBossBehaviour : MonoBehaviour
{
	/// <summary>
	/// Scene-wide controller; Start finds it on the "GlobalFunctions" object, and the other global
	/// references are read through it or its statics.
	/// </summary>
	private GlobalGameControls gGC;
	private CharacterData characterData;
	private MessageText messageText;
	private ArmMove armMove;
	public GameObject screenFXWebPrefab;
	private Animator screenFXWebAnimat;
	private GameObject sFXWGO;
	public AudioClip clipDie;
	public AudioClip clipJump;
	public AudioClip clipLand;
	public AudioClip clipMelee;
	public AudioClip clipRanged;
	public AudioClip clipTakeHit;
	public AudioClip clipLayEggs;
	public Transform areaMiddleTrans;
	public Transform upInDarkTrans;
	public CharacterController charCont;
	public AudioSource aS;
	public Animator animatLegs;
	public Animator animatBody;
	public GameObject eyesInTheDark;
	public float maxHP;
	public float baseXP;
	public bool noGroupAggro = true;
	private bool dead;
	public float meleeDmg;
	public float sqrMeleeRange;
	public float rangedDmg;
	public GameObject webShotPrefab;
	public float meleeInterval;
	private float baseMeleeInterval;
	private float baseRangedInterval;
	public float shootingFromTheDarkTime;
	/// <summary>
	/// Length in seconds of a full melee swing before scaling by speedMulti; MeleeAttack subtracts
	/// the two phase delays below and adds 0.5 s to get the final phase.
	/// </summary>
	private float meleeAttackTime = 2.0f;
	private float meleeStopLookAtAfterSeconds = 0.4f;
	private float meleeAttackBoxActiveAfterAdditionalSeconds = 0.935f;
	public float rangedInterval;
	private float rangedAttackTime = 1.0f;
	private float rangedAttackInset = 0.5f;
	public float rangedProjectileSpeed;
	public float baseMovementSpeed;
	private float currentMovementSpeed;
	private Transform playerT;
	private CharacterController playerCharCont;
	private float yPosOnGround;
	private float hP;
	public bool attacking;
	private bool actuallyAttacking;
	private bool dying;
	private bool takingHit;
	/// <summary>
	/// True from the start of a jump or egg run until one second after landing; it blocks melee,
	/// ranged shots on the ground, chasing and looking at the player.
	/// </summary>
	private bool goingDarkOrInDark;
	private bool shootingFromTheDark;
	private EnemyInstance instance;
	/// <summary>
	/// Seconds the player stays webbed before UnwebPlayer begins.
	/// </summary>
	private float webPlayerTime = 2;
	private bool playerWebbed;
	[NonSerialized]
	public static bool comeDownNow;
	public AudioSource aSLandSound;
	private Vector3 currentLandingPos;
	private bool pleaseJump;
	/// <summary>
	/// Seconds on the ground, counted by EggJumpTimer, before pleaseJump asks Update to start
	/// LayEggs.
	/// </summary>
	public float timeOnGround = 20.0f;
	public float timeInDarkness = 10.0f;
	private bool eggJumpTiming;
	private bool meleeAttacking;
	public SimpleMeleeAttackBoxScript attackBoxScript;
	private float lungeTime = 0.5f;
	public float meleeLungeSpeed = 400;
	public AnimationCurve meleeLungeCurve;
	public GameObject attackBox;
	public Transform muzzleTransform;
	public ParticleSystem spitParticles;
	public ParticleSystem eggSplashParticles;
	public GameObject eggProjectilePrefab;
	public GameObject eggPrefab;
	public int eggsPerSpawn = 6;
	private bool movingToLayEggs;
	public GameObject eggSpawnFloorGoopPrefab;
	private float eggFlightTimeBase = 0.35f;
	public AnimationCurve eggFlightCurve;
	/// <summary>
	/// Starts at -1 so no spiderling event can reach zero before the first LayEggs sets it to 0;
	/// DecreaseSpiderlingCount triggers the fall only on the step back to exactly 0.
	/// </summary>
	private int spiderlingCount = -1;
	private int eggCount;
	public Transform doorOut;
	private float doorOutOpenAngle = -104;
	public GameObject wayOutLights;
	/// <summary>
	/// A negative value means acid damage is off; Update only advances the timer while it is 0 or
	/// more.
	/// </summary>
	private float acidHurtTimer = -1;
	private float acidHurtInterval = 1.0f;
	private bool acidHurting;
	/// <summary>
	/// Count of StartAcidHurt calls not yet matched by StopAcidHurt; acid only turns off when it
	/// drops to 0 or below.
	/// </summary>
	private int acidHurtingAmount;
	public float baseAcidDmgToThis = 50;
	/// <summary>
	/// Zero means a melee hit may land; after a hit FixedUpdate counts it up past hitDelay and then
	/// back to zero, so melee hits are ignored for eight physics steps.
	/// </summary>
	private int hitCounter;
	private int hitDelay = 7;
	public bool tookAHitThisSwing;
	private bool tookIceDmgThisFrame;
	private float iceDmgTakenThisFrame;
	private bool iceDmgCritThisFrame;
	/// <summary>
	/// Ring buffer of the last maxBloodSpatters spatters; SpawnBloodSpatter destroys the oldest one
	/// before reusing its slot.
	/// </summary>
	private GameObject[] bloodSpatters;
	private int maxBloodSpatters = 5;
	private int bloodSpatterIndex;
	public GameObject bloodSpatterPrefabForRanged;
	public GameObject frozenParticles;
	private float currentFreezeDuration;
	private float attackTimeUnfrozen;
	private float blockReactionUnfrozen;
	private float attackIntervalUnfrozen;
	public float runAnimTime;
	public float meleeAnimTime;
	public float rangedAnimTime;
	public GameObject burningParticles;
	private float currentBurnDuration;
	private float currentBurnDamage;
	private float burnInterval = 1;
	/// <summary>
	/// Number of whole burn ticks still owed; Update applies any remainder as one lump when the
	/// burn ends.
	/// </summary>
	private float currentBurnIntervals = 5;
	private bool moving;
	private Vector3 currentDestination;
	/// <summary>
	/// Squared stopping distance for Move: the boss stops once within about 126.5 units of its
	/// destination (126.5 squared is about 16000).
	/// </summary>
	private float sqrSafetyDistance = 16000;
	private float fTurning = 1.0f;
	private float fTurningTarget = 1.0f;
	private float prevAngle;
	private float currentAngle;
	private float meleeIntervalTimer;
	private float rangedIntervalTimer;
	private float shootingFromTheDarkTimer;

	/* END OF VARIABLE DECLARATIONS - START OF SCRIPT*/

	public virtual void Start()
	{
		// Looks up shared services, scales stats by the difficulty curve, stores the base
		// intervals for Unfreeze, and starts the boss hidden in the dark.
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
		GlobalGameControls.spiderBossBehaviour = this;
		messageText = (MessageText)GlobalGameControls.messageText;
		characterData = (CharacterData)gGC.characterData;
		armMove = (ArmMove)GlobalGameControls.armMove;
		playerT = gGC.player.transform;
		playerCharCont = (CharacterController)playerT.gameObject.GetComponent(typeof(CharacterController));
		// Scales the inspector values in place, so hP, melee and ranged damage all follow the
		// difficulty multipliers from here on.
		maxHP = gGC.GetCurveAt(maxHP) * gGC.GetDifficultyMulti();
		rangedDmg = gGC.GetCurveAt(rangedDmg) * gGC.GetDifficultyMultiForNMEDmg();
		meleeDmg = gGC.GetCurveAt(meleeDmg) * gGC.GetDifficultyMultiForNMEDmg();
		hP = maxHP;
		currentMovementSpeed = baseMovementSpeed;
		baseMeleeInterval = meleeInterval;
		baseRangedInterval = rangedInterval;
		// The spawn height is used as the ground height by FallBackDown, LayEggs and the chase
		// target.
		yPosOnGround = transform.position.y;
		instance = new EnemyInstance();
		// Fixed iD for this boss's EnemyInstance; it is passed to ChainLightning with the boss
		// position as the source.
		instance.iD = 999999999;
		instance.gameObject = this.gameObject;
		Transform target = GameObject.Find("HUD").transform;
		// The web overlay is spawned at the HUD transform and parented to the boss's parent; its
		// animator sits on the child named "s".
		sFXWGO = (GameObject)Instantiate(screenFXWebPrefab, target.position, target.rotation);
		sFXWGO.transform.parent = transform.parent;
		screenFXWebAnimat = (Animator)sFXWGO.transform.Find("s").gameObject.GetComponent(typeof(Animator));
		// SpeedToLength with parameter 1 and these bounds: lengths at speed A and B are 100 and
		// 0.1, the interpolated speed is 1.0 times the clip length, giving length 1, InverseLerp
		// gives 0.991, and times 9.99 the multiplier is about 9.9. The clip length cancels out.
		var animSpeedMulti = SpeedToLength(1f, runAnimTime, 0.01f * runAnimTime, 10 * runAnimTime, 0.01f, 10);
		animatLegs.SetFloat("movementSpeedMulti", animSpeedMulti);
		animSpeedMulti = SpeedToLength(1, meleeAnimTime, 0.01f * meleeAnimTime, 10 * meleeAnimTime, 0.01f, 10);
		animatLegs.SetFloat("attackSpeedMulti", animSpeedMulti);
		animatBody.SetFloat("attackSpeedMulti", animSpeedMulti);
		animSpeedMulti = SpeedToLength(1, rangedAnimTime, 0.01f * rangedAnimTime, 10 * rangedAnimTime, 0.01f, 10);
		animatLegs.SetFloat("rangedSpeedMulti", animSpeedMulti);
		animatBody.SetFloat("rangedSpeedMulti", animSpeedMulti);
		StartCoroutine(SetInDarknessForStart());
		bloodSpatters = new GameObject[maxBloodSpatters];
	}

	public virtual void WebPlayer() { StartCoroutine(WebPlayerActual()); }
	/// <summary>
	/// The playerWebbed guard means a second web during an active one does nothing; the flag only
	/// clears at the end of UnwebPlayer, so one web cycle lasts at least three seconds.
	/// </summary>
	public virtual IEnumerator WebPlayerActual()
	{
		if (playerWebbed) yield break;
		playerWebbed = true;
		screenFXWebAnimat.SetTrigger("Web");
		characterData.WebPlayer();
		yield return new WaitForSeconds(webPlayerTime);
		StartCoroutine(UnwebPlayer());
	}

	/// <summary>
	/// Plays the unweb animation, releases the player half a second later, and waits another half
	/// second before a new web is allowed. Die also calls it to release the player.
	/// </summary>
	public virtual IEnumerator UnwebPlayer()
	{
		screenFXWebAnimat.SetTrigger("Unweb");
		yield return new WaitForSeconds(0.5f);
		characterData.UnwebPlayer();
		yield return new WaitForSeconds(0.5f);
		playerWebbed = false;
	}

	/// <summary>
	/// Places the boss at the dark spot with goingDarkOrInDark set, so Update runs no ground AI
	/// while it waits for comeDownNow.
	/// </summary>
	public virtual IEnumerator SetInDarknessForStart()
	{
		moving = false;
		goingDarkOrInDark = true;
		transform.position = upInDarkTrans.position;
		while (!comeDownNow)
			yield return new WaitForEndOfFrame();
		StartCoroutine(FallBackDown(true));
	}

	public virtual void JumpIntoDarkness() { if (dying) return; StartCoroutine(JumpIntoDarknessActual()); }
	/// <summary>
	/// Wind-up of 0.875 s for the jump animation, then a one-second lerp to upInDarkTrans and a 0.6
	/// s pause before shootingFromTheDark turns on. The dying checks stop the jump once the boss is
	/// dead.
	/// </summary>
	public virtual IEnumerator JumpIntoDarknessActual()
	{
		Vector3 dir;
		Vector3 startPos;
		float timeTo;
		float t;
		moving = false;
		goingDarkOrInDark = true;
		animatLegs.ResetTrigger("tLand");
		animatLegs.SetTrigger("tJump");
		yield return new WaitForSeconds(0.875f);
		if (dying) yield break;
		aS.PlayOneShot(clipJump);
		// Acid and burn are stopped before leaving the ground, so the boss takes no damage over
		// time while in the dark.
		StopAcidHurt();
		StopBurning();
		dir = (upInDarkTrans.position - transform.position).normalized;
		startPos = transform.position;
		timeTo = 1;
		t = 0;
		while (t < timeTo)
		{
			if (dying) yield break;
			transform.position = Vector3.Lerp(startPos, upInDarkTrans.position, t / timeTo);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		yield return new WaitForSeconds(0.6f);
		// Resetting the timer gives Update a full shootingFromTheDarkTime of shots before it calls
		// FallBackDown.
		shootingFromTheDarkTimer = 0;
		shootingFromTheDark = true;
		eyesInTheDark.SetActive(true);
	}

	/// <summary>
	/// Drops the boss toward currentLandingPos, which LayEggs set; the first drop uses the arena
	/// middle instead and also shows the boss health bar and sets aggro.
	/// </summary>
	public virtual IEnumerator FallBackDown(bool initial)
	{
		Vector3 landingPos;
		Vector3 dir;
		float t;
		landingPos = currentLandingPos;
		animatLegs.ResetTrigger("tLand");
		if (initial)
		{
			((Behaviour)gGC.bossHPBarScript).enabled = true;
			gGC.bossHPBarScript.SetBoss(0);
			StartCoroutine(gGC.bossHPBarScript.Appear());
			gGC.bossHPBarScript.GoTo(1f);
			GlobalGameControls.spiderBossActive = true;
			instance.aggro = 10;
			landingPos = areaMiddleTrans.position;
		}
		animatLegs.SetTrigger("tBeAirborne");
		animatLegs.ResetTrigger("tLand");
		eyesInTheDark.SetActive(false);
		shootingFromTheDark = false;
		shootingFromTheDarkTimer = 0;
		StartCoroutine(LandAnimAfterSeconds(1));
		gameObject.layer = 24;
		// The direction is fixed once, so the boss falls in a straight line at 860 units per
		// second.
		dir = (landingPos - transform.position).normalized;
		t = 0;
		// The fall ends when the boss is within one unit of ground height, when the controller
		// reports it grounded, or after 10 seconds. In the first case the height is snapped to the
		// ground.
		while (t < 10)
		{
			if (!(transform.position.y > yPosOnGround + 1))
			{
				transform.position = new Vector3(transform.position.x, yPosOnGround, transform.position.z);
				break;
			}
			charCont.Move(dir * 860f * Time.deltaTime);
			if (charCont.isGrounded)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		gameObject.layer = 30;
		characterData.DoScreenShake();
		aSLandSound.Play();
		// Clearing the flag makes any old EggJumpTimer loop exit on its next frame and lets the
		// new timer below pass its guard.
		eggJumpTiming = false;
		yield return new WaitForSeconds(1);
		goingDarkOrInDark = false;
		StartCoroutine(EggJumpTimer());
		// Starts the ranged timer at 76% of its interval, so the first shot after landing comes
		// early; with rangedInterval 5 it comes after about 1.2 s.
		rangedIntervalTimer = rangedInterval * 0.76f;
		animatLegs.SetTrigger("tLand");
	}

	/// <summary>
	/// Forces the landing animation after a delay, which covers falls that take longer than the
	/// animation.
	/// </summary>
	public virtual IEnumerator LandAnimAfterSeconds(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		animatLegs.ResetTrigger("tJump");
		animatLegs.ResetTrigger("tBeAirborne");
		animatLegs.SetTrigger("tLand");
		animatLegs.SetFloat("fTurning", 1);
	}

	/// <summary>
	/// Only one timer runs at a time because of the eggJumpTiming guard. It counts ground time and
	/// sets pleaseJump, which Update turns into LayEggs when the boss is not attacking.
	/// </summary>
	public virtual IEnumerator EggJumpTimer()
	{
		float t;
		if (eggJumpTiming) yield break;
		eggJumpTiming = true;
		t = 0;
		while (t < timeOnGround)
		{
			yield return new WaitForEndOfFrame();
			if (!eggJumpTiming) yield break;
			t += Time.deltaTime;
		}
		eggJumpTiming = false;
		pleaseJump = true;
	}

	/// <summary>
	/// Runs one melee swing in three phases scaled by speedMulti: facing the player, then a lunge,
	/// then the attack box, then recovery. With base speed the phases take 0.4 s, 0.935 s and 1.165
	/// s, 2.5 s in total.
	/// </summary>
	public virtual IEnumerator MeleeAttack()
	{
		float speedMulti;
		float t;
		float timeRem;
		if (goingDarkOrInDark) yield break;
		if (dying) yield break;
		if (attacking) yield break;
		if (meleeAttacking) yield break;
		meleeAttacking = true;
		// Ratio of base to current speed; a freeze that halves the speed gives 2 and doubles every
		// phase. The floor of 1% of base speed caps it at 100.
		speedMulti = baseMovementSpeed / Mathf.Max(currentMovementSpeed, 0.01f * baseMovementSpeed);
		moving = false;
		attacking = true;
		animatLegs.SetTrigger("tStop");
		animatLegs.ResetTrigger("tWalk");
		yield return new WaitForEndOfFrame();
		if (dying) yield break;
		animatLegs.SetTrigger("tAttack");
		animatBody.SetTrigger("tAttack");
		aS.PlayOneShot(clipMelee);
		t = 0;
		while (t < meleeStopLookAtAfterSeconds * speedMulti)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		if (dying) yield break;
		// actuallyAttacking stops LookAtPlayer, so the lunge keeps the facing from this moment.
		actuallyAttacking = true;
		StartCoroutine(Lunge(transform.forward));
		t = 0;
		while (t < meleeAttackBoxActiveAfterAdditionalSeconds * speedMulti)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		if (dying) yield break;
		// Clears the hit flag on the attack box script before enabling the box for this swing.
		attackBoxScript.dealtDmg = false;
		StartCoroutine(SetAttackBoxActive());
		timeRem = meleeAttackTime - meleeStopLookAtAfterSeconds - meleeAttackBoxActiveAfterAdditionalSeconds + 0.5f;
		t = 0;
		while (t < timeRem * speedMulti)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		if (dying) yield break;
		// Restarts the ranged timer after a swing, so a ranged shot cannot follow right away.
		rangedIntervalTimer = 0;
		meleeAttacking = false;
		attacking = false;
		actuallyAttacking = false;
		animatLegs.ResetTrigger("tAttack");
		animatBody.ResetTrigger("tAttack");
	}

	/// <summary>
	/// Moves along a fixed direction at meleeLungeSpeed for lungeTime seconds; with 400 and 0.5
	/// that is about 200 units, less if the controller collides.
	/// </summary>
	public virtual IEnumerator Lunge(Vector3 dir)
	{
		float t = 0;
		while (t < lungeTime)
		{
			charCont.Move(dir * meleeLungeSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
	}

	/// <summary>
	/// The attack box is enabled for only three end-of-frame waits.
	/// </summary>
	public virtual IEnumerator SetAttackBoxActive()
	{
		attackBox.SetActive(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		attackBox.SetActive(false);
	}

	public virtual void DealSimpleDamage() { characterData.TakeMeleeHit(meleeDmg, false, 1, false, null, transform.position); }
	/// <summary>
	/// Spits one web projectile after a 0.5 s inset and holds the attack state for the rest of
	/// rangedAttackTime. In the dark the projectile starts at the eyes object instead of the
	/// muzzle.
	/// </summary>
	public virtual IEnumerator RangedShot()
	{
		float t;
		if (goingDarkOrInDark) yield break;
		if (dying) yield break;
		if (attacking) yield break;
		// Reset synchronously, so Update's check on the same frame does not start a second shot.
		rangedIntervalTimer = 0;
		moving = false;
		attacking = true;
		animatLegs.SetTrigger("tRanged");
		animatBody.SetTrigger("tRanged");
		aS.PlayOneShot(clipRanged);
		t = 0;
		while (t < rangedAttackInset)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		spitParticles.Play();
		Vector3 muzzleActual = muzzleTransform.position;
		if (shootingFromTheDark) muzzleActual = eyesInTheDark.transform.position;
		GameObject projectile = null;
		projectile = (GameObject)Instantiate(webShotPrefab, muzzleActual, transform.rotation);
		Component nMEProjectilePayload = (NMEProjectilePayload)projectile.GetComponent(typeof(NMEProjectilePayload));
		((WebshotAux)projectile.GetComponent(typeof(WebshotAux))).sBB = this;
		// A single-entry damage record: index 0 holds rangedDmg with damage type 0 and no crit.
		DmgData dmgData = new DmgData();
		dmgData.dmg = new float[1];
		dmgData.dmg[0] = rangedDmg;
		dmgData.crit = new bool[1];
		dmgData.type = new int[1];
		dmgData.type[0] = 0;
		// The payload's dmgData is set through the Boo runtime by property name, not by a typed
		// assignment.
		Boo.Lang.Runtime.RuntimeServices.SetProperty((object)nMEProjectilePayload, "dmgData", (object)dmgData);
		Vector3 direction = (playerT.position - muzzleActual).normalized;
		// The projectile is turned to face the camera, but its velocity still points from the
		// muzzle to the player's position at the moment of firing.
		projectile.transform.LookAt(Camera.main.transform.position);
		projectile.GetComponent<Rigidbody>().velocity = direction * rangedProjectileSpeed;
		t = 0;
		while (t < rangedAttackTime - rangedAttackInset)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		attacking = false;
		animatLegs.ResetTrigger("tRanged");
		animatBody.ResetTrigger("tRanged");
		// Setting the melee timer to its full interval makes Update start a melee on the next
		// frame if the player is in range.
		meleeIntervalTimer = meleeInterval;
	}

	/// <summary>
	/// Egg phase: picks a random horizontal direction, walks to the point 320 units from the arena
	/// middle opposite it, turns, then throws eggs toward the point 150 units along it. Afterwards
	/// it jumps into the dark. The walk target also becomes the next landing spot.
	/// </summary>
	public virtual IEnumerator LayEggs()
	{
		Vector3 dir;
		float distFrom;
		Vector3 target;
		Vector3 moveHereFirst;
		bool stoppedBecauseBlocked;
		float startAngle;
		Quaternion rotTarget;
		float angleTarget;
		Vector3 cross;
		float t;
		Vector3 cPos;
		// Setting goingDarkOrInDark stops normal AI; movingToLayEggs below lets MoveTo and
		// StopMoving work anyway.
		goingDarkOrInDark = true;
		pleaseJump = false;
		dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)).normalized;
		distFrom = 150;
		target = areaMiddleTrans.position + dir * distFrom;
		moveHereFirst = default(Vector3);
		moveHereFirst = areaMiddleTrans.position - dir * 320;
		moveHereFirst.y = yPosOnGround;
		currentLandingPos = moveHereFirst;
		transform.LookAt(moveHereFirst);
		transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
		movingToLayEggs = true;
		stoppedBecauseBlocked = false;
		MoveTo(moveHereFirst);
		while (moving)
		{
			// The walk counts as blocked once the controller's squared speed drops below 1200,
			// about 34.6 units per second.
			if (!(charCont.velocity.sqrMagnitude >= 1200))
			{
				StopMoving();
				stoppedBecauseBlocked = true;
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		movingToLayEggs = false;
		if (stoppedBecauseBlocked)
			yield return new WaitForEndOfFrame();
		startAngle = transform.localEulerAngles.y;
		// Turns to face -dir, away from the egg target, over one second at 100 degrees per second.
		rotTarget = Quaternion.LookRotation(-dir, Vector3.up);
		angleTarget = rotTarget.eulerAngles.y;
		cross = Vector3.Cross(startAngle * Vector3.forward, angleTarget * Vector3.forward);
		if (!(cross.y <= 0))
			animatLegs.SetFloat("fTurning", 0);
		else
			animatLegs.SetFloat("fTurning", 2);
		t = 0;
		while (t < 1)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, rotTarget, 100 * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		animatLegs.SetFloat("fTurning", 1);
		yield return new WaitForSeconds(0.5f);
		// Snaps to the exact facing with pitch and roll cleared, in case the one-second turn fell
		// short.
		transform.LookAt(transform.position - dir);
		transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
		animatLegs.SetTrigger("tLayEggs");
		yield return new WaitForSeconds(0.75f);
		eggSplashParticles.Play();
		aS.PlayOneShot(clipLayEggs);
		cPos = eggSplashParticles.transform.position;
		StartCoroutine(SpawnFloorGoop(target, eggFlightTimeBase, 8));
		// Resets spiderling tracking to 0 and sets eggCount to the number of eggs about to be
		// thrown; DecreaseEggCount and DecreaseSpiderlingCount count down from these.
		spiderlingCount = 0;
		eggCount = eggsPerSpawn;
		// Eggs are launched with random gaps of up to 0.2 s, all from the splash particle position
		// toward the same target.
		for (int eggNumber = 0; eggNumber < eggsPerSpawn; eggNumber++)
		{
			StartCoroutine(SpawnEgg(cPos, target));
			yield return new WaitForSeconds(UnityEngine.Random.value * 0.2f);
		}
		yield return new WaitForSeconds(0.6f);
		JumpIntoDarkness();
	}

	/// <summary>
	/// The goop animator plays at 1/timeMulti speed and self-destructs 0.2 s after timeMulti
	/// seconds; LayEggs passes 8, so it lives 8.2 s.
	/// </summary>
	public virtual IEnumerator SpawnFloorGoop(Vector3 pos, float inSeconds, float timeMulti)
	{
		GameObject gO;
		Animator goopAnimator;
		SelfDestructTimed sDT;
		yield return new WaitForSeconds(inSeconds);
		gO = (GameObject)Instantiate(eggSpawnFloorGoopPrefab, pos, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));
		goopAnimator = (Animator)gO.GetComponent(typeof(Animator));
		sDT = (SelfDestructTimed)gO.GetComponent(typeof(SelfDestructTimed));
		goopAnimator.speed = 1.0f / timeMulti;
		sDT.timeToLive = timeMulti + 0.2f;
	}

	public virtual IEnumerator SpawnEgg(Vector3 startPos, Vector3 target)
	{
		GameObject egg;
		Vector3 endPos;
		float sqrDist;
		float sqrReferenceDist;
		float flightTime;
		float amt;
		float t;
		egg = (GameObject)Instantiate(eggProjectilePrefab, startPos, Quaternion.identity);
		endPos = default(Vector3);
		egg.transform.parent = transform.parent;
		// The landing point is a random horizontal offset of up to 150 units around the target.
		endPos = (target + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)).normalized * UnityEngine.Random.Range(0f, 150f));
		sqrDist = Mathf.Abs(Mathf.Pow((startPos - target).magnitude, 2));
		sqrReferenceDist = 40000;
		// Flight time grows with squared distance: 200 units to the target gives 40000/40000 ×
		// 0.35 = 0.35 s, and 400 units gives 1.4 s. The distance is measured to the target, not to
		// the offset landing point.
		flightTime = sqrDist / sqrReferenceDist * eggFlightTimeBase;
		amt = default(float);
		t = 0;
		while (t < flightTime)
		{
			amt = t / flightTime;
			egg.transform.position = Vector3.Lerp(startPos, endPos, amt);
			// Height follows the flight curve, sitting 30 units below the start height when the
			// curve is 0. The scale grows from 0.9 to 1.2 over the flight.
			egg.transform.position = new Vector3(egg.transform.position.x, startPos.y - 30 * (1f - eggFlightCurve.Evaluate(amt)), egg.transform.position.z);
			egg.transform.localScale = Vector3.one * (0.9f + amt * 0.3f);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		yield return new WaitForEndOfFrame();
		Destroy(egg);
		egg = (GameObject)Instantiate(eggPrefab, endPos, Quaternion.identity);
		// Sets the static growth curve on SpiderEgg, shared by every egg, and gives the egg a
		// reference to this boss so it can report back.
		SpiderEgg.growthCurve = eggFlightCurve;
		((SpiderEgg)egg.GetComponent(typeof(SpiderEgg))).sBB = this;
		((ExplosiveBarrel)egg.GetComponent(typeof(ExplosiveBarrel))).SetHitSounds(gGC.sounds.sharpHit);
	}

	/// <summary>
	/// When the last spiderling is counted down to exactly zero, the boss falls back down early.
	/// </summary>
	public virtual void DecreaseSpiderlingCount()
	{
		spiderlingCount--;
		if (spiderlingCount == 0)
		{
			shootingFromTheDarkTimer = shootingFromTheDarkTime + 1;
			StartCoroutine(FallBackDown(false));
		}
	}

	public virtual void IncreaseSpiderlingCount() { spiderlingCount++; }
	/// <summary>
	/// The guard stops counts below zero. The last egg triggers one fall after a two-second delay.
	/// </summary>
	public virtual void DecreaseEggCount()
	{
		if (eggCount <= 0) return;
		eggCount--;
		if (eggCount <= 0) StartCoroutine(WaitThenFallBackDown(2));
	}

	public virtual IEnumerator WaitThenFallBackDown(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		shootingFromTheDarkTimer = shootingFromTheDarkTime + 1;
		StartCoroutine(FallBackDown(false));
	}

	/// <summary>
	/// Damage is ignored once dying. The health bar gets the remaining fraction; 300 of 1000 hP
	/// shows 0.3.
	/// </summary>
	public virtual void LoseHP(float hPLost)
	{
		if (dying)
			return;
		hP -= hPLost;
		gGC.bossHPBarScript.GoTo(hP / maxHP);
	}

	/// <summary>
	/// The guard makes death run once. It opens the exit door, stops damage over time, frees the
	/// player, drops loot and unlocks the achievement, then after 2 s hides the health bar, halves
	/// the collider radius and changes layer.
	/// </summary>
	public virtual IEnumerator Die()
	{
		if (dying) yield break;
		dying = true;
		moving = false;
		GlobalGameControls.spiderBossActive = false;
		animatLegs.SetTrigger("tDie");
		animatBody.SetTrigger("tDie");
		StartCoroutine(OpenDoor());
		StopBurning();
		StopAcidHurt();
		StartCoroutine(UnwebPlayer());
		DropLoot();
		dead = true;
		gGC.cheever.Unlock(Cheeve.ACH_KILLSPIDERBOSS_1_30);
		aS.Stop();
		yield return new WaitForEndOfFrame();
		aSLandSound.PlayOneShot(clipDie);
		gGC.bossHPBarScript.Disappear();
		yield return new WaitForSeconds(2);
		((Behaviour)gGC.bossHPBarScript).enabled = false;
		charCont.radius = charCont.radius * 0.5f;
		gameObject.layer = 16;
		aSLandSound.Play();
	}

	/// <summary>
	/// Waits 5 s, lights the way out and plays the door sound, then turns the door for one second.
	/// The last line sets the exact open angle whatever the frame timing.
	/// </summary>
	public virtual IEnumerator OpenDoor()
	{
		float t;
		float time;
		time = 1f;
		yield return new WaitForSeconds(5);
		wayOutLights.SetActive(true);
		((AudioSource)doorOut.GetComponent(typeof(AudioSource))).Play();
		t = 0;
		while (t < time)
		{
			doorOut.localEulerAngles = new Vector3(doorOut.localEulerAngles.x, Mathf.MoveTowardsAngle(0, doorOutOpenAngle, t / time), doorOut.localEulerAngles.z);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		doorOut.localEulerAngles = new Vector3(doorOut.localEulerAngles.x, doorOutOpenAngle, doorOut.localEulerAngles.z);
	}

	public virtual void StartAcidHurt() { StartCoroutine(StartAcidHurtActual()); }
	/// <summary>
	/// Only starts when acid is off and no calls are pending. It deals one tick after a frame, then
	/// sets the timer to 0 so Update deals a tick every acidHurtInterval seconds.
	/// </summary>
	public virtual IEnumerator StartAcidHurtActual()
	{
		if (!acidHurting && acidHurtingAmount <= 0)
		{
			acidHurtingAmount = Mathf.Max(acidHurtingAmount + 1, 1);
			acidHurting = true;
			yield return new WaitForEndOfFrame();
			DoAcidHurt();
			acidHurtTimer = 0;
		}
	}

	public virtual void StopAcidHurt() { StartCoroutine(StopAcidHurtActual()); }
	/// <summary>
	/// Acid only ends when every start has been matched by a stop.
	/// </summary>
	public virtual IEnumerator StopAcidHurtActual()
	{
		acidHurtingAmount--;
		if (acidHurtingAmount > 0) yield break;
		yield return new WaitForEndOfFrame();
		acidHurting = false;
		acidHurtTimer = -1;
	}

	public virtual void DoAcidHurt()
	{
		if (!dying)
		{
			PlayAcidSound();
			// Acid damage comes from the difficulty curve applied to baseAcidDmgToThis; the 3 is
			// the text style passed on to TakeAcidDmg.
			float dmg = gGC.GetCurveAt(baseAcidDmgToThis);
			TakeAcidDmg(dmg, 3);
		}
	}

	public virtual void PlayAcidSound()
	{
		AudioClip audioClip = gGC.sounds.acidSizzle[UnityEngine.Random.Range(0, gGC.sounds.acidSizzle.Count())];
		aS.PlayOneShot(audioClip);
	}

	/// <summary>
	/// Shows the damage 30 units above the boss. A hit animation and sound play only when the boss
	/// is not attacking, so acid does not interrupt a swing.
	/// </summary>
	public virtual void TakeAcidDmg(float dmg, int txtType)
	{
		LoseHP(dmg);
		Vector2 pos;
		pos = default(Vector2);
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 30, 0));
		pos = new Vector2(screenPoint.x, screenPoint.y);
		messageText.SpawnJumpingText(pos, 0.001f, dmg.ToString("#0.0"), txtType, false, 100);
		if (!(hP > 0))
			StartCoroutine(Die());
		else if (!attacking && !dying)
		{
			animatBody.SetTrigger("tTakeHit");
			aS.Stop();
			aS.PlayOneShot(clipTakeHit);
		}
	}

	public virtual void SetPushVector(Vector3 redundantDir) { }
	/// <summary>
	/// Every melee-type entry point ignores its position and passes only whether it was a headshot;
	/// damage always comes from the player's current melee damage.
	/// </summary>
	public virtual void TakeMeleeHit(Vector3 redundantPos) => TakeMeleeHitActual(false);

	public virtual void TakeMeleeHeadshot(Vector3 redundantPos) => TakeMeleeHitActual(true);

	public virtual void TakeLunge(Vector3 redundantPos) => TakeMeleeHitActual(false);

	public virtual void TakeLungeHeadshot(Vector3 redundantPos) => TakeMeleeHitActual(true);

	public virtual void TakeWhirlwind(Vector3 redundantPos) => TakeMeleeHitActual(false);

	public virtual void TakeWhirlwindHeadshot(Vector3 redundantPos) => TakeMeleeHitActual(true);

	public virtual void TakeRangedHit(Vector3 position, Vector3 normal, DmgData dmgData, bool userangedRecovery) => TakeRangedHitActual(dmgData, position, normal, false);

	public virtual void TakeRangedHeadshot(Vector3 position, Vector3 normal, DmgData dmgData) => TakeRangedHitActual(dmgData, position, normal, true);

	/// <summary>
	/// Exterminator and spectral blade procs reuse the ranged path with damage from the character
	/// data; spectral blades have their knockback zeroed first.
	/// </summary>
	public virtual void TakeExterminatorProc(Vector3 normal)
	{
		if (!dying)
		{
			DmgData exterminatorDmg = characterData.GetExterminatorDmg();
			TakeRangedHit(transform.position, normal, exterminatorDmg, false);
		}
	}

	public virtual void TakeSackSmack(Vector3 redundantPos) { }
	public virtual void TakeSpectralBladesDmg()
	{
		if (!dying)
		{
			DmgData spectralBladeDmg = characterData.GetSpectralBladeDmg();
			spectralBladeDmg.knockback = 0;
			TakeRangedHit(transform.position, (transform.position - Camera.main.transform.position).normalized, spectralBladeDmg, false);
		}
	}

	public virtual bool IsShieldBearerAndShieldIsUp() { return false; }
	public virtual bool PlayerHasLOS(Vector3 useless) { return true; }
	/// <summary>
	/// hitCounter limits melee hits to one per debounce window. The order matters: damage first,
	/// then death or hit animation, then procs and lifesteal, and only then is the swing marked as
	/// having hit someone.
	/// </summary>
	public virtual void TakeMeleeHitActual(bool head)
	{
		if (hitCounter == 0 && !dying)
		{
			DmgData dmgData = null;
			dmgData = characterData.GetMeleeDmg();
			DoGeneralTakeHitStuff(dmgData, head);
			if (!(hP > 0))
				StartCoroutine(Die());
			else
				DoTakeHitAnim();
			DoChanceOnHitProcsMelee(dmgData);
			DoLifestealHere(dmgData);
			characterData.StopCounterBuff();
			DoTakeMeleeHitStuff();
			PlaySoundTakeMeleeHit(dmgData.type[0]);
			hitCounter++;
		}
	}

	public virtual void DoChanceOnHitProcsMelee(DmgData dmgData)
	{
		// Firewalking starts when modifier x is positive, firewalking is not permanent, and a
		// random roll is below x; modifier y is passed as the firewalking value.
		if (!(characterData.activeCharacter.specialModifiers[0].x <= 0) && !characterData.activeCharacter.permanentFirewalking && !(UnityEngine.Random.value >= characterData.activeCharacter.specialModifiers[0].x))
			StartCoroutine(characterData.StartFirewalking(characterData.activeCharacter.specialModifiers[0].y));
		DmgData chainLightningDmg = null;
		if (characterData.HasChargedWeapon())
		{
			// With a charged weapon, chain lightning starts from the boss only when nobody else
			// was hit earlier in this swing, and it uses the first damage entry.
			if (!armMove.hitSomeoneThisSwing)
			{
				chainLightningDmg = new DmgData();
				chainLightningDmg.dmg = new float[1] { dmgData.dmg[0] };
				chainLightningDmg.type = new int[1] { 4 };
				chainLightningDmg.crit = new bool[1] { dmgData.crit[0] };
				StartCoroutine(CharacterData.magicShooter.ChainLightning(transform.position + Vector3.up * 20, instance.iD, chainLightningDmg, characterData.HasChargedWeapon()));
			}
		}
		else if (dmgData.dmg.Length > 3 && dmgData.type[3] == 4 && !(UnityEngine.Random.value >= characterData.GetChainLightningChance()))
		{
			chainLightningDmg = new DmgData();
			chainLightningDmg.dmg = new float[1] { dmgData.dmg[3] };
			chainLightningDmg.type = new int[1] { 4 };
			chainLightningDmg.crit = new bool[1] { dmgData.crit[3] };
			StartCoroutine(CharacterData.magicShooter.ChainLightning(transform.position + Vector3.up * 20, instance.iD, chainLightningDmg, characterData.HasChargedWeapon()));
		}
		characterData.DoChanceOnHitProcsMelee(this, dmgData);
	}

	/// <summary>
	/// Lifesteal uses the sum of all entries, e.g. [100, 20, 0] gives 120, with the crit flag of
	/// the first entry.
	/// </summary>
	public virtual void DoLifestealHere(DmgData dmgData)
	{
		float totalDmg = 0;
		for (int i = 0; i < dmgData.dmg.Length; i++)
			totalDmg += dmgData.dmg[i];
		characterData.DoLifesteal(totalDmg, dmgData.crit[0]);
	}

	public virtual void DoTakeMeleeHitStuff() => armMove.hitSomeoneThisSwing = true;

	/// <summary>
	/// The first ice hit in a frame sets the flag and waits for the end of the frame, then shows
	/// one text with the summed ice damage and clears the sum and crit.
	/// </summary>
	public virtual IEnumerator SetTookIceDmgTrue()
	{
		Vector3 screenPoint;
		Vector2 textPos;
		if (!tookIceDmgThisFrame)
		{
			tookIceDmgThisFrame = true;
			yield return new WaitForEndOfFrame();
			tookIceDmgThisFrame = false;
			screenPoint = Camera.main.WorldToScreenPoint(transform.position);
			textPos = new Vector2(screenPoint.x, screenPoint.y);
			messageText.SpawnJumpingText(textPos, 0.001f, iceDmgTakenThisFrame.ToString("#0.0"), 4, iceDmgCritThisFrame, 200);
			iceDmgTakenThisFrame = 0;
			iceDmgCritThisFrame = false;
		}
	}

	/// <summary>
	/// Uses only the first damage entry, multiplied by the melee headshot multiplier for headshots.
	/// The damage type chooses the text style and whether a blood spatter appears.
	/// </summary>
	public virtual void TakeRangedHitActual(DmgData dmgData, Vector3 position, Vector3 normal, bool head)
	{
		if (!dying)
		{
			float dmgTaken = dmgData.dmg[0];
			if (head)
				dmgTaken *= characterData.activeCharacter.meleeHeadshotMultiplier;
			Vector2 pos = default(Vector2);
			Vector3 temp = Camera.main.WorldToScreenPoint(position);
			pos = new Vector2(temp.x, temp.y);
			switch (dmgData.type[0])
			{
				case 0:
					messageText.SpawnJumpingText(pos, 0.001f, dmgTaken.ToString("#0.0"), 1, dmgData.crit[0], 200);
					SpawnBloodSpatter(position, normal);
					break;
				case 1:
					messageText.SpawnJumpingText(pos, 0.001f, dmgTaken.ToString("#0.0"), 1, dmgData.crit[0], 200);
					break;
				case 2:
					messageText.SpawnJumpingText(pos, 0.001f, dmgTaken.ToString("#0.0"), 6, dmgData.crit[0], 200);
					SpawnBloodSpatter(position, normal);
					break;
				default:
					switch (dmgData.type[0])
					{
						case 4:
							messageText.SpawnJumpingText(pos, 0.001f, dmgTaken.ToString("#0.0"), 5, dmgData.crit[0], 200);
							break;
						case 5:
							// Type 5 hits show no text here; they add to the per-frame sum shown
							// by SetTookIceDmgTrue. Freeze is rolled only on the first such hit in
							// a frame.
							iceDmgTakenThisFrame += dmgData.dmg[0];
							iceDmgCritThisFrame = dmgData.crit[0];
							SpawnBloodSpatter(position, normal);
							if (!tookIceDmgThisFrame && !(UnityEngine.Random.value >= characterData.GetFreezeChance()))
								Freeze();
							break;
					}
					break;
			}
			// Other types still cost hP and play the hit animation even when no text is shown.
			LoseHP(dmgTaken);
			if (!(hP > 0))
				StartCoroutine(Die());
			else
				DoTakeHitAnim();
			if (dmgData.type[0] == 5)
				StartCoroutine(SetTookIceDmgTrue());
		}
	}

	/// <summary>
	/// Replaces the oldest of five spatters: index 0 through 4 cycle, and a slot's old object is
	/// destroyed first.
	/// </summary>
	public virtual void SpawnBloodSpatter(Vector3 position, Vector3 direction)
	{
		if ((bool)bloodSpatters[bloodSpatterIndex])
			Destroy(bloodSpatters[bloodSpatterIndex]);
		bloodSpatters[bloodSpatterIndex] = (GameObject)Instantiate(bloodSpatterPrefabForRanged, position, Quaternion.identity);
		bloodSpatters[bloodSpatterIndex].transform.LookAt(position + direction);
		bloodSpatterIndex++;
		if (bloodSpatterIndex >= maxBloodSpatters)
			bloodSpatterIndex = 0;
	}

	public virtual void TakeKnockback(float knockback) { }
	public virtual void DoTakeHitAnim()
	{
		aS.Stop();
		aS.PlayOneShot(clipTakeHit);
		animatLegs.SetTrigger("tTakeHit");
		animatBody.SetTrigger("tTakeHit");
	}

	public virtual void PlaySoundTakeMeleeHit(int dmgType)
	{
		AudioClip audioClip = null;
		if (dmgType == 1)
			audioClip = gGC.sounds.bluntHit[UnityEngine.Random.Range(0, gGC.sounds.bluntHit.Count())];
		else
			audioClip = gGC.sounds.sharpHit[UnityEngine.Random.Range(0, gGC.sounds.sharpHit.Count())];
		gGC.weaponAudioSource.Stop();
		gGC.weaponAudioSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
		gGC.weaponAudioSource.PlayOneShot(audioClip);
	}

	/// <summary>
	/// Applies every damage entry with the headshot multiplier and rolls freeze or burn for each.
	/// It then shows the first entry and any positive second, third or fourth entry as texts offset
	/// by a twelfth of the screen height; at 1080 pixels that is 90.
	/// </summary>
	public virtual void DoGeneralTakeHitStuff(DmgData dmgData, bool headshot)
	{
		animatLegs.ResetTrigger("tAttack");
		animatBody.ResetTrigger("tAttack");
		float headshotMulti = 1.0f;
		if (headshot)
			headshotMulti = characterData.activeCharacter.meleeHeadshotMultiplier;
		for (int dmgIndex = 0; dmgIndex < dmgData.dmg.Length; dmgIndex++)
		{
			LoseHP(dmgData.dmg[dmgIndex] * headshotMulti);
			if (dmgData.type[dmgIndex] == 5)
			{
				if (!(UnityEngine.Random.value >= characterData.GetFreezeChance()))
					Freeze();
			}
			else if (dmgData.type[dmgIndex] == 3 && !(UnityEngine.Random.value >= characterData.GetBurnChance()))
				SetOnFire(characterData.GetBurnDuration(), characterData.GetBurnDmgMelee());
		}
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
		messageText.SpawnJumpingText(new Vector2(screenPos.x, screenPos.y), 0.001f, dmgData.dmg[0].ToString("#0.0"), 1, dmgData.crit[0], 120);
		if (dmgData.dmg.Length > 1)
		{
			if (!(dmgData.dmg[1] <= 0))
				messageText.SpawnJumpingText(new Vector2(screenPos.x, screenPos.y - Screen.height / 12), 0.001f, dmgData.dmg[1].ToString("#0.0"), 3, dmgData.crit[1], 120);
			if (dmgData.dmg.Length > 2 && !(dmgData.dmg[2] <= 0))
				messageText.SpawnJumpingText(new Vector2(screenPos.x, screenPos.y + Screen.height / 12), 0.001f, dmgData.dmg[2].ToString("#0.0"), 4, dmgData.crit[2], 120);
			if (dmgData.dmg.Length > 3 && !(dmgData.dmg[3] <= 0))
				messageText.SpawnJumpingText(new Vector2(screenPos.x, screenPos.y + Screen.height / 12 * 2), 0.001f, dmgData.dmg[3].ToString("#0.0"), 5, dmgData.crit[3], 120);
		}
		if (dmgData.sprinting)
			messageText.SpawnRisingText(new Vector2(screenPos.x, screenPos.y + Screen.height * 0.05f), "SPRINT BONUS", 1, false, 60);
	}

	/// <summary>
	/// Raises the combo level, spawns the loot cluster and the boss's extra item by method name
	/// through itemFunctions, then adds XP and shows the amount.
	/// </summary>
	public virtual void DropLoot()
	{
		int xpGained;
		characterData.IncComboLevel();
		UnityRuntimeServices.Invoke(GlobalGameControls.itemFunctions, "SpawnRandomCluster", new object[4]
		{
				muzzleTransform.position,
				transform.TransformDirection(Vector3.forward + Vector3.up),
				3,
				3
		}, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(GlobalGameControls.itemFunctions, "SpawnSpiderBossExtraItem", new object[2]
		{
				muzzleTransform.position,
				transform.TransformDirection(Vector3.forward + Vector3.up)
		}, typeof(MonoBehaviour));
		Vector3 temp = Camera.main.WorldToScreenPoint(transform.position);
		xpGained = characterData.AddXP((int)gGC.GetXPYield(baseXP * gGC.nMEXPMulti));
		messageText.SpawnRisingText(new Vector2(temp.x, temp.y - Screen.height * 0.06f), "+" + xpGained.ToString("#") + " XP", 7, false, 80);
	}

	/// <summary>
	/// The slowdown applies only when not already frozen, so repeated freezes refresh the duration
	/// and particles without stacking. With freezeAmount 0.5, speed halves and both attack
	/// intervals grow by 1.5 times.
	/// </summary>
	public virtual void Freeze()
	{
		IEnumerator enumerator;
		float freezeDuration = characterData.GetFreezeDuration();
		float freezeAmount = characterData.GetFreezeAmount();
		if (!(currentFreezeDuration > 0))
		{
			currentMovementSpeed *= 1 - Mathf.Clamp01(freezeAmount);
			meleeInterval *= 1 + freezeAmount;
			rangedInterval *= 1 + freezeAmount;
			var animSpeedMulti = SpeedToLength(currentMovementSpeed / baseMovementSpeed, runAnimTime, 0.01f * runAnimTime, 10 * runAnimTime, 0.01f, 10);
			animatLegs.SetFloat("movementSpeedMulti", animSpeedMulti);
			animSpeedMulti = SpeedToLength(currentMovementSpeed / baseMovementSpeed, meleeAnimTime, 0.01f * meleeAnimTime, 10 * meleeAnimTime, 0.01f, 10);
			animatLegs.SetFloat("attackSpeedMulti", animSpeedMulti);
			animatBody.SetFloat("attackSpeedMulti", animSpeedMulti);
			animSpeedMulti = SpeedToLength(currentMovementSpeed / baseMovementSpeed, rangedAnimTime, 0.01f * rangedAnimTime, 10 * rangedAnimTime, 0.01f, 10);
			animatLegs.SetFloat("rangedSpeedMulti", animSpeedMulti);
			animatBody.SetFloat("rangedSpeedMulti", animSpeedMulti);
		}
		frozenParticles.SetActive(true);
		((ParticleSystem)frozenParticles.GetComponent(typeof(ParticleSystem))).Play();
		// Non-looping child particle systems get a lifetime equal to the freeze duration so they
		// fade when it ends; each child is restarted.
		IEnumerator enumerator2 = enumerator = UnityRuntimeServices.GetEnumerator(frozenParticles.transform);
		while (enumerator2.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Transform));
			Transform childTransform = (Transform)current;
			if (!((ParticleSystem)childTransform.GetComponent(typeof(ParticleSystem))).loop)
			{
				((ParticleSystem)childTransform.GetComponent(typeof(ParticleSystem))).startLifetime = freezeDuration;
				UnityRuntimeServices.Update(enumerator, childTransform);
			}
			((ParticleSystem)childTransform.GetComponent(typeof(ParticleSystem))).Play();
			UnityRuntimeServices.Update(enumerator, childTransform);
		}
		currentFreezeDuration = freezeDuration;
	}

	/// <summary>
	/// Restores speed and intervals from the values stored in Start, stops all frost particles and
	/// resets the animation speed multipliers.
	/// </summary>
	public virtual void Unfreeze()
	{
		IEnumerator enumerator;
		currentMovementSpeed = baseMovementSpeed;
		meleeInterval = baseMeleeInterval;
		rangedInterval = baseRangedInterval;
		((ParticleSystem)frozenParticles.GetComponent(typeof(ParticleSystem))).Stop();
		IEnumerator enumerator2 = enumerator = UnityRuntimeServices.GetEnumerator(frozenParticles.transform);
		while (enumerator2.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Transform));
			Transform childTransform = (Transform)current;
			((ParticleSystem)childTransform.GetComponent(typeof(ParticleSystem))).Stop();
			UnityRuntimeServices.Update(enumerator, childTransform);
		}
		frozenParticles.SetActive(false);
		var animSpeedMulti = SpeedToLength(1, runAnimTime, 0.01f * runAnimTime, 10 * runAnimTime, 0.01f, 10);
		animatLegs.SetFloat("movementSpeedMulti", animSpeedMulti);
		animSpeedMulti = SpeedToLength(1, meleeAnimTime, 0.01f * meleeAnimTime, 10 * meleeAnimTime, 0.01f, 10);
		animatLegs.SetFloat("attackSpeedMulti", animSpeedMulti);
		animatBody.SetFloat("attackSpeedMulti", animSpeedMulti);
		animSpeedMulti = SpeedToLength(1, rangedAnimTime, 0.01f * rangedAnimTime, 10 * rangedAnimTime, 0.01f, 10);
		animatLegs.SetFloat("rangedSpeedMulti", animSpeedMulti);
		animatBody.SetFloat("rangedSpeedMulti", animSpeedMulti);
	}

	/// <summary>
	/// Maps a speed ratio to an animator multiplier. It interpolates a speed between A and B at the
	/// parameter's place between the two thresholds, turns that speed into a clip length, then
	/// finds where that length sits between the lengths at A and B. That fraction is scaled by the
	/// threshold span. For parameter 0.5 and the bounds used here the result is about 9.8.
	/// </summary>
	public virtual float SpeedToLength(float parameter, float clipLength, float speedA, float speedB, float thresholdA, float thresholdB)
	{
		float lengthAtSpeedA = clipLength / speedA;
		float lengthAtSpeedB = clipLength / speedB;
		float amount = (parameter - thresholdA) / (thresholdB - thresholdA);
		float interpolatedSpeed = Mathf.Lerp(speedA, speedB, amount);
		float interpolatedLength = clipLength / interpolatedSpeed;
		return Mathf.InverseLerp(lengthAtSpeedA, lengthAtSpeedB, interpolatedLength) * (thresholdB - thresholdA);
	}

	/// <summary>
	/// Replaces any burn in progress. Duration 5 at a 1 s interval gives 5 ticks, and total damage
	/// 100 is split into 20 per tick.
	/// </summary>
	public virtual void SetOnFire(float duration, float dmg)
	{
		burningParticles.SetActive(true);
		currentBurnIntervals = duration / burnInterval;
		currentBurnDamage = dmg / currentBurnIntervals;
		currentBurnDuration = duration;
	}

	public virtual void TakeBurnDmg()
	{
		LoseHP(currentBurnDamage);
		Vector2 pos;
		pos = default(Vector2);
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 30, 0));
		pos = new Vector2(screenPoint.x, screenPoint.y);
		messageText.SpawnJumpingText(pos, 0.001f, currentBurnDamage.ToString("#0.0"), 3, false, 100);
		if (!(hP > 0))
		{
			characterData.TriggerQuest(0);
			StartCoroutine(Die());
		}
	}

	public virtual void StopBurning() { burningParticles.SetActive(false); currentBurnDuration = 0; }

	/// <summary>
	/// 22500 is 150 squared, so "very close" means within 150 units.
	/// </summary>
	public virtual bool PlayerVeryClose() { return !((transform.position - playerT.position).sqrMagnitude > 22500); }

	public virtual bool PlayerInMeleeRange() { return !((transform.position - playerT.position).sqrMagnitude > sqrMeleeRange); }

	/// <summary>
	/// Ten percent more squared range gives a small gap, so a player just outside melee range does
	/// not make the boss start walking.
	/// </summary>
	public virtual bool PlayerOnlySlightlyFartherThanMeleeRange() { return !((transform.position - playerT.position).sqrMagnitude > sqrMeleeRange * 1.1f); }

	/// <summary>
	/// Walks straight toward currentDestination at the current speed and stops once inside the
	/// stopping distance.
	/// </summary>
	public virtual void Move()
	{
		if (!moving) return;
		if (!((currentDestination - transform.position).sqrMagnitude >= sqrSafetyDistance))
			StopMoving();
		else
			charCont.Move((currentDestination - transform.position).normalized * currentMovementSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Refuses to move while attacking or going dark, unless on the egg walk. A new destination
	/// only updates the target when already moving, so the walk trigger fires only at the start.
	/// </summary>
	public virtual void MoveTo(Vector3 destination)
	{
		if (attacking || goingDarkOrInDark && !movingToLayEggs)
		{
			StopMoving();
		}
		else
		{
			currentDestination = destination;
			if (moving) return;
			animatLegs.SetTrigger("tWalk");
			animatLegs.ResetTrigger("tStop");
			moving = true;
		}
	}

	public virtual void StopMoving()
	{
		// On the ground in normal play, the boss keeps moving while the player moves faster than
		// about 3.46 units per second and is farther than 150 units.
		if (!goingDarkOrInDark && !movingToLayEggs)
			if (!(playerCharCont.velocity.sqrMagnitude <= 12) && !PlayerVeryClose())
				return;
		if (attacking) return;
		if (!moving) return;
		moving = false;
		animatLegs.SetTrigger("tStop");
		animatLegs.ResetTrigger("tWalk");
		// A melee timer above 20% of the interval is raised to 90%. With meleeInterval 2, a timer
		// of 0.5 becomes 1.8, so the swing comes 0.2 s after stopping.
		if (!(meleeIntervalTimer <= meleeInterval * 0.2f))
			meleeIntervalTimer = meleeInterval * 0.9f;
	}

	public virtual void LookAtPlayer()
	{
		if (actuallyAttacking) return;
		if (dying) return;
		if (goingDarkOrInDark) return;
		LookAtPos(playerT.position);
	}

	/// <summary>
	/// Turns toward the point with pitch and roll cleared. While standing still it drives fTurning
	/// toward 0 or 2 when the angle to +Z changed more than 0.2 degrees since last frame, or toward
	/// 1 otherwise, at 8 units per second.
	/// </summary>
	public virtual void LookAtPos(Vector3 pos)
	{
		transform.LookAt(pos);
		transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
		if (moving) return;
		currentAngle = Vector3.Angle(transform.forward, new Vector3(0, 0, 1));
		if (!(Mathf.Abs(currentAngle - prevAngle) <= 0.2f))
			fTurningTarget = Mathf.Sign(currentAngle - prevAngle) + 1;
		else
			fTurningTarget = 1;
		fTurning = Mathf.MoveTowards(fTurning, fTurningTarget, Time.deltaTime * 8);
		animatLegs.SetFloat("fTurning", fTurning);
		prevAngle = currentAngle;
	}

	/// <summary>
	/// AI runs only when the boss is neither dying nor taking a hit. Acid, freeze and burn timers
	/// then run every frame, followed by movement and facing.
	/// </summary>
	public virtual void Update()
	{
		if (!takingHit && !dying)
		{
			if (!goingDarkOrInDark)
			{
				// In melee range the boss stops and counts toward the next swing; the counter only
				// advances while in range.
				if (PlayerInMeleeRange())
				{
					StopMoving();
					if (!(meleeIntervalTimer >= meleeInterval))
						meleeIntervalTimer += Time.deltaTime;
					else
					{
						meleeIntervalTimer = 0;
						StartCoroutine(MeleeAttack());
					}
				}
				else if (!goingDarkOrInDark || shootingFromTheDark)
				{
					if (!meleeAttacking)
					{
						// Shots start once the interval has passed. While the player is webbed the
						// timer pauses and no shot is fired, so webs do not stack.
						if (!(rangedIntervalTimer < rangedInterval) && !playerWebbed)
						{
							StartCoroutine(RangedShot());
						}
						else
						{
							if (!playerWebbed)
							{
								rangedIntervalTimer += Time.deltaTime;
							}
							if (!shootingFromTheDark)
							{
								// When standing, the boss starts chasing only beyond 1.1 times
								// melee range; once moving, it keeps tracking the player's
								// position at its own height.
								if (!moving)
								{
									if (!PlayerOnlySlightlyFartherThanMeleeRange())
									{
										MoveTo(new Vector3(playerT.position.x, transform.position.y, playerT.position.z));
									}
								}
								else
									MoveTo(new Vector3(playerT.position.x, transform.position.y, playerT.position.z));
							}
						}
					}
				}
				// The egg phase begins only between attacks, so a swing or shot always finishes
				// first.
				if (pleaseJump && !attacking)
				{
					StartCoroutine(LayEggs());
				}
			}
			else if (shootingFromTheDark)
			{
				// In the dark, shots come every rangedInterval, and after shootingFromTheDarkTime
				// the boss falls back down.
				if (!(rangedIntervalTimer >= rangedInterval))
				{
					rangedIntervalTimer += Time.deltaTime;
				}
				else
				{
					rangedIntervalTimer = 0;
					StartCoroutine(RangedShot());
				}
				if (!(shootingFromTheDarkTimer <= shootingFromTheDarkTime))
				{
					StartCoroutine(FallBackDown(initial: false));
				}
				else
				{
					shootingFromTheDarkTimer += Time.deltaTime;
				}
			}
		}
		if (!(acidHurtTimer < 0))
		{
			acidHurtTimer += Time.deltaTime;
			if (!(acidHurtTimer <= acidHurtInterval))
			{
				DoAcidHurt();
				acidHurtTimer = 0;
			}
		}
		if (!(currentFreezeDuration <= 0))
		{
			currentFreezeDuration -= Time.deltaTime;
			if (!(currentFreezeDuration >= 0))
			{
				currentFreezeDuration = 0;
				Unfreeze();
			}
		}
		if (!(currentBurnDuration <= 0))
		{
			// A tick lands on the frame where the remaining duration passes a whole interval
			// boundary, i.e. when the remainder is below this frame's delta time.
			if (!(currentBurnDuration % burnInterval >= Time.deltaTime))
			{
				TakeBurnDmg();
				currentBurnIntervals -= 1;
			}
			currentBurnDuration -= Time.deltaTime;
			if (!(currentBurnDuration >= 0))
			{
				// Ticks missed through frame timing are paid together: the per-tick damage is
				// multiplied by the ticks left and dealt once.
				if (!(currentBurnIntervals <= 0))
				{
					currentBurnDamage *= currentBurnIntervals;
					TakeBurnDmg();
				}
				currentBurnDuration = 0;
				StopBurning();
			}
		}
		Move();
		LookAtPlayer();
	}

	public virtual void FixedUpdate()
	{
		// Counts the melee debounce up each physics step after a hit and clears it once it passes
		// hitDelay.
		if (hitCounter > 0)
			if (hitCounter <= hitDelay)
				hitCounter++;
			else
				hitCounter = 0;
	}

	public virtual void Main() { }
}
