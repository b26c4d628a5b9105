/*
 * Hurts whatever stands in its trigger: the player through CharacterData's acid-hurt start and
 * stop calls, and enemies through a damage call made by name on their behaviour. Awake caches both
 * global components from the object named GlobalFunctions, so that object must exist before any
 * puddle wakes.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

// A pool of acid (or lava) on the floor: burns the player standing in it (CharacterData.StartPlayerAcidHurt,
// each call one hurt, at most every half second) and the enemies in it, until CurvePoolVanish dries it up.
[Serializable]
public class AcidPuddle : MonoBehaviour
{
	public bool isLava;
	public bool standingInsidePool;
	public float nMEHurtInterval = 0.5f;
	private bool hurtingPlayer = true;
	private bool hurtingNMEs = true;
	/// <summary>
	/// One timer serves every enemy in the pool and each hit resets it: with two enemies standing
	/// in it, only one of them is hurt each half second.
	/// </summary>
	private float nMEHurtTimer;
	private CharacterData characterData;
	private GlobalGameControls globalGameControls;

	public virtual void Awake()
	{
		GameObject globalFunctions = GameObject.Find("GlobalFunctions");
		characterData = (CharacterData)globalFunctions.GetComponent(typeof(CharacterData));
		globalGameControls = (GlobalGameControls)globalFunctions.GetComponent(typeof(GlobalGameControls));
	}

	public virtual void Update()
	{
		nMEHurtTimer += Time.deltaTime;
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if (other.gameObject == characterData.player)
		{
			standingInsidePool = true;
			if (hurtingPlayer) characterData.StartPlayerAcidHurt(isLava);
		}
		else if (hurtingNMEs && nMEHurtTimer >= nMEHurtInterval && other.gameObject.CompareTag("nmeDmgCollMain"))
		{
			nMEHurtTimer = 0;
			EnemyColliderScript nME = (EnemyColliderScript)other.gameObject.GetComponent(typeof(EnemyColliderScript));
			// Lava hurts enemies with its own base value and acid with the player's acid base, and
			// either base is passed through GetCurveAt.
			float dmg = globalGameControls.GetCurveAt(isLava ? globalGameControls.baseNMELavaDmg : globalGameControls.basePlayerAcidDmg);
			UnityRuntimeServices.Invoke(nME.enemyGeneralBehaviour, "TakeAcidDmg", new object[] { dmg, 1, false }, typeof(MonoBehaviour));
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject == characterData.player)
		{
			standingInsidePool = false;
			characterData.StopPlayerAcidHurt();
		}
	}

	public virtual void StopHurtingPlayer()
	{
		// Stays false from here on, so later stays no longer restart the player's hurt.
		hurtingPlayer = false;
		standingInsidePool = false;
		characterData.StopPlayerAcidHurt();
	}

	public virtual void StopHurtingNMEs()
	{
		hurtingNMEs = false;
	}
}
