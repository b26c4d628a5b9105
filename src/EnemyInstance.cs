/*
 * Holds one spawned enemy's combat stats (health, mana, timings, damage, weapons, movement)
 * together with the shared EnemyType it was built from. Clone makes a detached copy. It copies
 * most stat fields and clears the scene links. It then resolves the type again, either from the
 * caller's type array by typeIndex or, for rare mobs, from a "goldBlob" property read off a
 * component.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EnemyInstance
{
	public WorldNMEMarker worldNMEMarker;

	public int iD;

	public bool dead;

	public int typeIndex;

	public EnemyType enemyType;

	public Transform transform;

	public GameObject gameObject;

	public int keyHolder;

	public float hP;

	public float mP;

	public float maxHP;

	public float maxMP;

	public int aggro;

	public bool born;

	public bool isRareMob;

	public float blockReaction;

	public float simpleParryRate;

	public float blockRecovery;

	public float hitRecovery;

	public float attackTime;

	public float attackInterval;

	public float blockBreakerTime;

	public float blockBreakerPushSpeed;

	public int weaponID;

	public int weapon2ID;

	public float knockback;

	public float critChance;

	public float baseDmg;

	public float explosionTime;

	public float movementSpeed;

	public Vector3 originalPosition;

	public float speedMultiplier;

	public int mageType;

	public float atkTimeMulti;

	/// <summary>
	/// Only atkTimeMulti gets a non-default starting value (1). Every other field starts at zero,
	/// false or null.
	/// </summary>
	public EnemyInstance()
	{
		atkTimeMulti = 1f;
	}

	public virtual EnemyInstance Clone(EnemyType[] types, Component enemyArrays)
	{
		EnemyInstance enemyInstance = new EnemyInstance();
		enemyInstance.iD = iD;
		enemyInstance.typeIndex = typeIndex;
		enemyInstance.isRareMob = isRareMob;
		// Rare mobs ignore typeIndex when picking their type. The type comes from a "goldBlob"
		// property read at runtime from enemyArrays, and it is coerced to EnemyType when the
		// returned object is not one already. typeIndex is still copied, so for these clones it
		// need not match types[typeIndex].
		if (isRareMob)
		{
			EnemyInstance enemyInstance2 = enemyInstance;
			object goldBlobType = UnityRuntimeServices.GetProperty(enemyArrays, "goldBlob");
			if (!(goldBlobType is EnemyType))
			{
				goldBlobType = RuntimeServices.Coerce(goldBlobType, typeof(EnemyType));
			}
			enemyInstance2.enemyType = (EnemyType)goldBlobType;
		}
		else
		{
			// typeIndex must be a valid index into types; an out-of-range value throws here.
			enemyInstance.enemyType = types[typeIndex];
		}
		// The clone starts unbound to any scene object. worldNMEMarker, keyHolder and born are not
		// copied either, so they keep their defaults.
		enemyInstance.transform = null;
		enemyInstance.gameObject = null;
		enemyInstance.hP = hP;
		enemyInstance.mP = mP;
		enemyInstance.maxHP = maxHP;
		enemyInstance.maxMP = maxMP;
		enemyInstance.blockReaction = blockReaction;
		enemyInstance.simpleParryRate = simpleParryRate;
		enemyInstance.blockRecovery = blockRecovery;
		enemyInstance.hitRecovery = hitRecovery;
		enemyInstance.attackTime = attackTime;
		enemyInstance.attackInterval = attackInterval;
		enemyInstance.blockBreakerTime = blockBreakerTime;
		enemyInstance.blockBreakerPushSpeed = blockBreakerPushSpeed;
		enemyInstance.dead = dead;
		enemyInstance.aggro = aggro;
		enemyInstance.knockback = knockback;
		enemyInstance.critChance = critChance;
		enemyInstance.baseDmg = baseDmg;
		enemyInstance.movementSpeed = movementSpeed;
		enemyInstance.originalPosition = originalPosition;
		enemyInstance.weaponID = weaponID;
		enemyInstance.weapon2ID = weapon2ID;
		enemyInstance.explosionTime = explosionTime;
		enemyInstance.speedMultiplier = speedMultiplier;
		enemyInstance.mageType = mageType;
		enemyInstance.atkTimeMulti = atkTimeMulti;
		return enemyInstance;
	}
}
