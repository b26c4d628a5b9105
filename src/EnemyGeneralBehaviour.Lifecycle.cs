/*
 * Plays enemy sounds by picking a random clip from per-enemy-type or global arrays and sending it
 * to one of several audio sources: global weapon or sack-smack sources, this enemy's vocals,
 * weapon or steps source, or a newly spawned source. Awake looks up shared objects by name and
 * caches their components. Start then reads those cached references to set up boss state, attack
 * timing, animation speed, particles and ground level, so it depends on Awake having run first.
 * FixedUpdate advances the hit counter, then either moves toward the current destination or
 * applies pushing, and charts a path when fully aggroed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class EnemyGeneralBehaviour : MonoBehaviour
{

/// <summary>
/// Alerts the group before the clip is chosen. A dmgType of 1 picks from bluntHit and any other
/// value picks from sharpHit.
/// </summary>
public virtual void PlaySoundTakeMeleeHit(int dmgType )
{	
	
	GroupAggro();

	
	AudioClip clip = null;
	
	if(dmgType == 1)
	{
		clip = (AudioClip)(globalGameControls.sounds.bluntHit[UnityEngine.Random.Range(0, (globalGameControls.sounds.bluntHit).Length)]);
	}
	
	else
	{
		clip = (AudioClip)(globalGameControls.sounds.sharpHit[UnityEngine.Random.Range(0, (globalGameControls.sounds.sharpHit).Length)]);
	}
	
	// The global weapon source is stopped before playing, so a new hit cuts off whatever that
	// shared source was playing.
	globalGameControls.weaponAudioSource.Stop();
	float randPitch = UnityEngine.Random.Range(0.8f,1.2f);//sound repats too often without it.
	globalGameControls.weaponAudioSource.pitch = randPitch;
	globalGameControls.weaponAudioSource.PlayOneShot(clip);

}

public virtual void PlaySoundTakeSS()
{
	AudioClip clip = null;
	clip = (AudioClip)globalGameControls.sounds.sackSmackHit;
	globalGameControls.sackSmackAudioSource.Stop();
	float randPitch = UnityEngine.Random.Range(0.8f,1.2f);//sound repats too often without it.
	globalGameControls.sackSmackAudioSource.pitch = randPitch;
	globalGameControls.sackSmackAudioSource.PlayOneShot(clip);
}

public virtual void PlaySoundAttack()
{
	// The length check is needed because Random.Range(0, 0) returns 0, and indexing an empty array
	// with it would throw.
	if (instance.enemyType.sounds.attack.Length>0)
	{
		AudioClip clip = null;
		

		clip = instance.enemyType.sounds.attack[UnityEngine.Random.Range(0, (instance.enemyType.sounds.attack).Length)];
		
		// Blobs get a random pitch. Other enemies reset the pitch to 1 because the vocals source
		// keeps the last pitch set on it.
		if(isBlob)
		vocalsAudioSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
		else
		vocalsAudioSource.pitch = 1;
		
		vocalsAudioSource.Stop();
		vocalsAudioSource.PlayOneShot(clip);
	}
}

public virtual void PlaySoundAttackSpecial()
{
	if (instance.enemyType.sounds.attackSpecial.Length>0)
	{
		AudioClip clip = null;
		clip = instance.enemyType.sounds.attackSpecial[UnityEngine.Random.Range(0, (instance.enemyType.sounds.attackSpecial).Length)];
		vocalsAudioSource.Stop();
		vocalsAudioSource.PlayOneShot(clip);
	}
}

/// <summary>
/// Nothing is stopped first, so the swoosh plays over any vocal already playing.
/// </summary>
public virtual void PlaySoundBigSwoosh()
{

	AudioClip clip = null;
	clip = (AudioClip)globalGameControls.sounds.blockBreakerSwoosh;
	vocalsAudioSource.PlayOneShot(clip);
}
	
public virtual void PlaySoundSwing()
{
	
	AudioClip clip = null;
	
	// Relies on the global swing array holding at least one clip, since there is no length check
	// here.
	clip = (AudioClip)globalGameControls.sounds.swing[UnityEngine.Random.Range(0, (globalGameControls.sounds.swing).Length)];
		
	// Uses this enemy's own weapon source, not the global one used by PlaySoundTakeMeleeHit.
	weaponAudioSource.Stop();
	weaponAudioSource.pitch = UnityEngine.Random.Range(0.9f,1.1f);
	weaponAudioSource.PlayOneShot(clip);

}

public virtual void PlaySoundTakeParry()
{
	
	
	if(instance.enemyType.sounds.takeParry.Length>0)
	{
		AudioClip clip = null;
		
		clip = instance.enemyType.sounds.takeParry[UnityEngine.Random.Range(0, (instance.enemyType.sounds.takeParry).Length)];
		vocalsAudioSource.Stop();
			
		vocalsAudioSource.PlayOneShot(clip);
	}
}

public virtual void PlaySoundDie()
{
	// Blobs never play a death sound, even when clips exist.
	if (instance.enemyType.sounds.die.Length>0 && !isBlob)
	{
		AudioClip clip = null;
		
		clip = instance.enemyType.sounds.die[UnityEngine.Random.Range(0, (instance.enemyType.sounds.die).Length)];
		vocalsAudioSource.Stop();
		vocalsAudioSource.PlayOneShot(clip);
	}
}

public virtual void PlaySoundDodge()
{
	
	AudioClip clip = null;
	clip = (AudioClip)globalGameControls.sounds.nmeDodge;
	stepsAudioSource.pitch = UnityEngine.Random.Range(0.85f,1.15f);
	stepsAudioSource.Stop();
	stepsAudioSource.PlayOneShot(clip);

}

public virtual void PlaySoundStep()
{
	if (instance.enemyType.sounds.step.Length>0)
	{
	AudioClip clip = null;
	
	clip = instance.enemyType.sounds.step[UnityEngine.Random.Range(0, (instance.enemyType.sounds.step).Length)];
	stepsAudioSource.pitch = UnityEngine.Random.Range(0.87f,1.1f);
	stepsAudioSource.Stop();
	stepsAudioSource.PlayOneShot(clip);
	}
}

public virtual void PlaySoundHoofScratch()
{
	// Reuses the attackSpecial clips but plays them through the steps source with a random pitch.
	if (instance.enemyType.sounds.attackSpecial.Length>0)
	{
		AudioClip clip = null;
	
		clip = instance.enemyType.sounds.attackSpecial[UnityEngine.Random.Range(0, (instance.enemyType.sounds.attackSpecial).Length)];
		stepsAudioSource.pitch = UnityEngine.Random.Range(0.85f,1.15f);
		stepsAudioSource.Stop();
		stepsAudioSource.PlayOneShot(clip);
	}
}

/// <summary>
/// Unlike PlaySoundTakeParry, this plays through a newly spawned source, so later Stop calls on the
/// vocals source do not cut it off.
/// </summary>
public virtual void SpawnSoundTakeParry()
{
	if(instance.enemyType.sounds.takeParry.Length == 0)
		return;
	SpawnAudioSource(instance.enemyType.sounds.takeParry[UnityEngine.Random.Range(0, (instance.enemyType.sounds.takeParry).Length)]);

}

public virtual void SpawnAudioSource(AudioClip clip)
{
	// aSPrefab must carry an AudioSource component, or GetComponent returns null and PlayOneShot
	// throws.
	GameObject newAS = (GameObject)Instantiate(aSPrefab, transform.position, transform.rotation);
	newAS.GetComponent<AudioSource>().PlayOneShot(clip);
}

public virtual void Awake()
{
	currentHitRecovery = 1;
	// The scene needs objects named GlobalFunctions and Player. Most of the lookups below depend
	// on globalFunctions being found.
	globalFunctions = GameObject.Find("GlobalFunctions");
	globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
	player = GameObject.Find("Player");
	hUD = (GameObject)globalGameControls.hUD;
	armStructure = (GameObject)globalGameControls.armStructure;
	enemyArrays = (Component)globalGameControls.enemyArrays;
	characterData = (CharacterData)globalFunctions.GetComponent(typeof (CharacterData));
	armMove = (ArmMove)armStructure.GetComponent(typeof (ArmMove));
	worldFunctions = (WorldFunctions)globalFunctions.GetComponent(typeof (WorldFunctions));
	jSPath = (JSPath)GetComponent(typeof (JSPath));
	waypointPath = new UnityScript.Lang.Array();


	// Skulls have no billboard or sprite animator. The sprite animator is only fetched when
	// Mechanim is not used.
	if(!isSkull)
	{
		billboardCharacter  = (BillboardCharacter)billboardStructure.GetComponent(typeof (BillboardCharacter));
		if (!useMechanim)
		anim  = (anim_character)sprite.GetComponent(typeof (anim_character));
	}
	
	messageText = (MessageText)globalFunctions.GetComponent(typeof (MessageText));
	characterController = (CharacterController)GetComponent(typeof (CharacterController));
	keyboardInterface  = (KeyboardInterface)hUD.GetComponent(typeof (KeyboardInterface));
	
	// Orcs and zombies get an attack box script only when usesAttackBoxScript is set.
	if(isOrc || isZombie)
	{
		orcCombatBehaviour = (OrcCombatBehaviour)GetComponent(typeof (OrcCombatBehaviour));
		if(usesAttackBoxScript)
		attackBoxScript = (SimpleMeleeAttackBoxScript)weaponColliderObjects[0].GetComponent(typeof (SimpleMeleeAttackBoxScript));
	}

	else
	{
		// Non-shooters take the attack box from the first weapon collider if it exists. Skulls
		// also take it when they are shooters, so a skull gets one either way.
		if(!instance.enemyType.shooter && weaponColliderObjects[0])//ugly!
		attackBoxScript = (SimpleMeleeAttackBoxScript)weaponColliderObjects[0].GetComponent(typeof (SimpleMeleeAttackBoxScript));

		if(isSkull)
		{
			skullBehaviour = (SkullBehaviour)GetComponent(typeof (SkullBehaviour));

			if(instance.enemyType.shooter && weaponColliderObjects[0])
				attackBoxScript = (SimpleMeleeAttackBoxScript)weaponColliderObjects[0].GetComponent(typeof (SimpleMeleeAttackBoxScript));

		}
	}

	itemFunctions = (ItemFunctions)globalFunctions.GetComponent(typeof (ItemFunctions));
	itemArrays = (ItemArrays)globalGameControls.itemArrays;
	safetyDistanceActual = safetyDistance;

}

public virtual void Start()
{
	
	previousStopPosition = transform.position;
	safeItemDropPos = transform.position;
	if (isSkull)
	downwardForce = Vector3.zero;	

	// origRanges keeps sight range in x and earshot in y before earshot drops to 0.1 and the boss
	// is blinded.
	if(isBoss)//for bosses with extra bar
	{
		bossHPBarScript = (BossHPBarScript)globalGameControls.bossHPBarScript;
		bossHPBarScript.enabled = true;
		GlobalGameControls.bossEGB = this;
		origRanges = new Vector2(instance.enemyType.sightRange, instance.enemyType.earshotRange);//hack to avoid this possibly propagating up
		blind = true;
		instance.enemyType.earshotRange = 0.1f;
		globalGameControls.ActivateBossRoomShadowBeam(sprite.transform.Find("beamAnchor"));//a shadow beam that activates earshot as rangeid goes down, meaning the boss will act
		GlobalGameControls.bossIsDead = false;
	}
	
	// With attackInterval 2 and a variance of 0.25, the interval lands between 1.5 and 2.5. Blobs
	// keep the exact interval.
	if(!isBlob)
	currentAttackInterval = (instance.attackInterval * UnityEngine.Random.Range((1 - globalGameControls.attackIntervalVariance), (1 + globalGameControls.attackIntervalVariance)));
	else
	currentAttackInterval = instance.attackInterval;


	if (isSidestepper)
	{
		if (isOrc)
		sidestepSpeed = globalGameControls.orcSidestepSpeed;
		else
		sidestepSpeed = globalGameControls.bloodmothSidestepSpeed;
	}
	// Holds one slot per mage spell effect.
	underSpellFX = new GameObject[globalGameControls.mageSpellFX.Length];

	// An empty array stands in for a missing one, so later code can loop over it without a null
	// check.
	if (staffFX == null)
	staffFX = new GameObject[0];


	if(useMechanim)
	{
		
		actualAnimParam = SpeedToLength(1,runAnimTime,(0.01f * runAnimTime),(10 * runAnimTime),0.01f,10);
		
		animat.SetFloat("movementSpeedMulti",actualAnimParam);
		
	}
	
	path = new UnityScript.Lang.Array();


	frozenParticles.SetActive(false);
	burningParticles.SetActive(false);
	
	SetArrayIndex();

	if((bool)(UnityEngine.Object)blockCollider)
	blockCollider.enabled = false;

	bloodSpatters = new GameObject[maxBloodSpatters];
	// Dungeon origin y minus half the box size gives the floor, and half the scaled controller
	// height raises the center above it. For example, origin y 0, boxSize 4, height 2 and scale 1
	// give -2 + 1 = -1.
	groundLevel = globalGameControls.dungeonOrigin.position.y - globalGameControls.boxSize/2 + (characterController.height / 2 * transform.localScale.y);

	SetSpeedValues();


	if ((bool)impAnimAux)
	impAnimAux.SetMarker(instance.worldNMEMarker); //I don't fully understand why sometimes animations don't initiallise with the correct marker, but this helps rectify it.

	// Sentries and mages get an aggro collider at their spawn position and are pushed at one third
	// speed.
	if (isSentry||isMage)
	{
		((WorldFunctions)worldFunctions).CreateAggroCollider(transform.position, this);
		pushSpeedMulti=.333f;
	}

	if(useMechanim)
	attackSpeedSupermulti = attackSpeedSupermulti * instance.atkTimeMulti;//cause this is a slower moving enemy, can be fast swings, but slow ranges

	// The base movement speed is recorded only after the speed setup above has run.
	instBaseMovSpd = instance.movementSpeed;
}


/// <summary>
/// This is a coroutine, so it must be started with StartCoroutine to wait before freezing.
/// </summary>
public virtual IEnumerator FreezeAfterSeconds(float seconds)
{
	
	yield return new WaitForSeconds(seconds);
	Freeze();
}

/// <summary>
/// Returns true at most once per interval. The frame that returns true resets the timer and adds no
/// time. With an interval of 0.5 at 60 fps, it fires on the first frame after about 0.5 seconds
/// have built up.
/// </summary>
public virtual bool aITick()
{
	if(aITickTimer > aITickInterval)
	{
		aITickTimer = 0;
		return true;
	}
	aITickTimer+=Time.deltaTime;
	return false;
}

public virtual void FixedUpdate()
{

	// Once set above zero, the counter climbs every physics step until it passes hitDelay and then
	// resets. With hitDelay 3 and a start of 1, it goes 2, 3, 4, then 0.
	if (hitCounter>0)
	{
		if(hitCounter <= hitDelay)
		hitCounter++;

		else
		hitCounter = 0;

	}



	// Skulls still count hits, but they skip movement, pushing and path charting.
	if (isSkull)
	return;
	
	// When the enemy is not moving, GetPushed runs instead of MoveTowards.
	if (moving)
	{
		if(!beingKnockedBack)
		{
			if(!parrying || shieldBearer)
			{
				// Chargers never move through MoveTowards here.
				if(!attacking && !dying && !takingHit && !takingSimpleParry && !isCharger && !backingOff)
				MoveTowards(currentDestination);	
			}
		}
	}
	else
	GetPushed();

	// Charting runs on every physics step while these conditions hold: full aggro, a waypoint
	// area, not a sentry or charger, not dying, and playerInRange other than 3.
	if (instance.aggro == 10 && waypointArea >= 0 && !isSentry && !isCharger && !dying  && playerInRange != 3)
	ChartWayToPlayer();
	

}

}
