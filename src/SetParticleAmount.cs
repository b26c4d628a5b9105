using UnityEngine;

// Sets the emission of a rage effect's particles: a base amount, more for each rage level, up to a maximum.
[System.Serializable]
public class SetParticleAmount : MonoBehaviour
{
	public float baseAmount = 10f;

	public float increasePerLevel = 10f;

	public float maxAmount = 60f;

	private int level;

	private bool atMax;

	public virtual void Increase()
	{
		level++;
		Apply();
	}

	public virtual void DoMaxIntensity()
	{
		atMax = true;
		Apply();
	}

	public virtual void Reset()
	{
		level = 0;
		atMax = false;
		Apply();
	}

	public virtual void Apply()
	{
		// With the defaults, level 3 gives 10 + 10 * 3 = 40, and level 5 and above stay at the 60
		// cap. DoMaxIntensity ignores the level.
		float amount = atMax ? maxAmount : Mathf.Min(baseAmount + increasePerLevel * level, maxAmount);
		((ParticleSystem)GetComponent(typeof(ParticleSystem))).emissionRate = amount;
	}
}
