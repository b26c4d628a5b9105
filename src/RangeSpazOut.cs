using UnityEngine;

// A flickering light: each frame its range jumps to a random value around the base range that
// WorldFunctions gives it (SetBaseRange, with the room lights' roomLightsBaseRange).
[System.Serializable]
public class RangeSpazOut : MonoBehaviour
{
	public float baseRange = 600;
	public float spazAmount = 0.1f;
	private Light lightComp;

	public virtual void Awake()
	{
		lightComp = (Light)GetComponent(typeof(Light));
	}

	public virtual void SetBaseRange(float range)
	{
		baseRange = range;
		// Before Awake lightComp is unset and only the base is stored; Update applies it.
		if (lightComp)
			lightComp.range = range;
	}

	/// <summary>
	/// With baseRange 600 and spazAmount 0.1, each frame picks a range in 540..660.
	/// </summary>
	public virtual void Update()
	{
		if (lightComp)
			lightComp.range = baseRange * (1 + Random.Range(-spazAmount, spazAmount));
	}
}
