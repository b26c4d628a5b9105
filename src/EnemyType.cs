/*
 * Describes one kind of enemy as shared template data. It holds prefabs for its live, dead,
 * headless, spiked, head and projectile forms, sound sets, base combat stats, perception ranges,
 * and capability flags such as shooter, exploder, parrier or flying. EnemyInstance.Clone picks one
 * of these from an array by index, and Clone here copies a template field by field. The copy is
 * shallow: prefabs, clip arrays, the spawn curve and the sounds object are shared with the
 * original rather than duplicated.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyType
{
	public int typeID;

	public string name;

	public AnimationCurve spawnRateCurve;

	public GameObject livePrefab;

	public GameObject deadStandardPrefab;

	public GameObject deadHeadlessPrefab;

	public GameObject spikedPrefab;

	public GameObject headPrefab;

	public GameObject shotPrefab;

	public GameObject propGround;

	public GameObject muzzleFlashPrefab;

	public GameObject bloodSpatterPrefab;

	public GameObject boundsPrefab;

	public Transform worldParent;

	public AudioClip[] damageSounds;

	public AudioClip[] attackSounds;

	public int rngdFireFrame;

	public float baseHP;

	public float baseMP;

	public float baseBlockReaction;

	public float baseSimpleParryRate;

	public float baseBlockRecovery;

	public float baseHitRecovery;

	public float baseAttackTime;

	public float baseAttackInterval;

	public float baseBlockBreakerTime;

	public int blockBreakerFrame;

	public float blockBreakerDmgMulti;

	public float baseBlockBreakerPushSpeed;

	public float baseMovementSpeed;

	public float critMultiplier;

	public float sightRange;

	public float sightRadius;

	public float earshotRange;

	public float attackRange;

	public int framesToAggro;

	public float baseKnockback;

	public float baseCritChance;

	public float protoBaseDmg;

	public bool weaponWielder;

	public int wieldedWeaponPremadeIndex;

	public bool parrier;

	public bool decapitatable;

	public bool prowler;

	public float maxProwlIdleTime;

	public bool shooter;

	public bool burster;

	public int burstLength;

	public int rngdDmgTyp;

	public bool blockBreaker;

	public bool exploder;

	public bool flying;

	public GameObject explosionPrefab;

	public float baseExplosionTime;

	public int baseXP;

	public float minHarmfulForce;

	public float floorLevel;

	public int confinedToFloorType;

	public EnemySounds sounds;

	public bool ambidextrous;

	public int bossType;

	public Vector2 atkTimeMultiMinMax;

	public Vector2 atkIntvMultiMinMax;

	public Vector2 mvSpdMultiMinMax;

	/// <summary>
	/// The three multiplier ranges start at (1,1), and sounds gets its own EnemySounds, so a
	/// freshly constructed type never has a null sound set. All other fields keep their language
	/// defaults until configured.
	/// </summary>
	public EnemyType()
	{
		atkTimeMultiMinMax = Vector2.one;
		atkIntvMultiMinMax = Vector2.one;
		mvSpdMultiMinMax = Vector2.one;
		sounds = new EnemySounds();
	}

	/// <summary>
	/// Fields are copied one at a time, so a field added to this class must also be added here, or
	/// clones will silently carry its default value instead.
	/// </summary>
	public virtual EnemyType Clone()
	{
		EnemyType enemyType = new EnemyType();
		// worldParent and every prefab below are assigned by reference, so the clone and the
		// original point at the same scene parent and the same prefab assets.
		enemyType.worldParent = worldParent;
		enemyType.typeID = typeID;
		enemyType.name = name;
		enemyType.rngdFireFrame = rngdFireFrame;
		enemyType.livePrefab = livePrefab;
		enemyType.deadStandardPrefab = deadStandardPrefab;
		enemyType.deadHeadlessPrefab = deadHeadlessPrefab;
		enemyType.headPrefab = headPrefab;
		enemyType.shotPrefab = shotPrefab;
		enemyType.flying = flying;
		enemyType.boundsPrefab = boundsPrefab;
		enemyType.muzzleFlashPrefab = muzzleFlashPrefab;
		enemyType.bloodSpatterPrefab = bloodSpatterPrefab;
		// The clip arrays are shared, not copied. Replacing an element through one type changes it
		// for the other as well.
		enemyType.damageSounds = damageSounds;
		enemyType.attackSounds = attackSounds;
		enemyType.baseBlockReaction = baseBlockReaction;
		enemyType.baseSimpleParryRate = baseSimpleParryRate;
		enemyType.baseBlockRecovery = baseBlockRecovery;
		enemyType.baseHitRecovery = baseHitRecovery;
		enemyType.baseAttackTime = baseAttackTime;
		enemyType.baseAttackInterval = baseAttackInterval;
		enemyType.baseBlockBreakerTime = baseBlockBreakerTime;
		enemyType.blockBreakerDmgMulti = blockBreakerDmgMulti;
		enemyType.blockBreakerFrame = blockBreakerFrame;
		enemyType.baseBlockBreakerPushSpeed = baseBlockBreakerPushSpeed;
		enemyType.critMultiplier = critMultiplier;
		enemyType.sightRange = sightRange;
		enemyType.sightRadius = sightRadius;
		enemyType.earshotRange = earshotRange;
		enemyType.attackRange = attackRange;
		enemyType.framesToAggro = framesToAggro;
		enemyType.baseMovementSpeed = baseMovementSpeed;
		enemyType.baseHP = baseHP;
		enemyType.baseMP = baseMP;
		enemyType.weaponWielder = weaponWielder;
		enemyType.wieldedWeaponPremadeIndex = wieldedWeaponPremadeIndex;
		enemyType.parrier = parrier;
		enemyType.decapitatable = decapitatable;
		enemyType.prowler = prowler;
		enemyType.maxProwlIdleTime = maxProwlIdleTime;
		enemyType.shooter = shooter;
		enemyType.burster = burster;
		enemyType.burstLength = burstLength;
		enemyType.rngdDmgTyp = rngdDmgTyp;
		enemyType.blockBreaker = blockBreaker;
		enemyType.exploder = exploder;
		enemyType.baseCritChance = baseCritChance;
		enemyType.protoBaseDmg = protoBaseDmg;
		enemyType.spikedPrefab = spikedPrefab;
		enemyType.propGround = propGround;
		// AnimationCurve is a reference type, so editing the keys of this curve on the clone also
		// changes the original's spawn curve.
		enemyType.spawnRateCurve = spawnRateCurve;
		enemyType.baseXP = baseXP;
		enemyType.minHarmfulForce = minHarmfulForce;
		enemyType.baseKnockback = baseKnockback;
		enemyType.floorLevel = floorLevel;
		enemyType.baseExplosionTime = baseExplosionTime;
		enemyType.explosionPrefab = explosionPrefab;
		// The clone's own EnemySounds from the constructor is discarded and the original's object
		// is shared instead. Reassigning any of its clip arrays therefore affects both types.
		enemyType.sounds = sounds;
		enemyType.confinedToFloorType = confinedToFloorType;
		enemyType.ambidextrous = ambidextrous;
		enemyType.bossType = bossType;
		// Vector2 is a value type, so these three ranges are real copies and can be changed per
		// clone without touching the original.
		enemyType.atkTimeMultiMinMax = atkTimeMultiMinMax;
		enemyType.atkIntvMultiMinMax = atkIntvMultiMinMax;
		enemyType.mvSpdMultiMinMax = mvSpdMultiMinMax;
		return enemyType;
	}
}
