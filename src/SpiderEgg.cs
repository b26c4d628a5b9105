/*
 * Grows a spider egg in, then counts down to hatching. Over 0.4 to 0.6 s the base's scale follows
 * the shared growthCurve. Then, for about 6 to 8 s, an acid level falls from 1 toward 0 and is fed
 * to the material's "_Amount". Trigger calls PopToAcid, which leaves an acid pool sized by the
 * remaining acid and lowers the boss's egg count. When the countdown ends, PopToSpider spawns a
 * spiderling, raises the spiderling count and destroys the egg.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Collections;

[Serializable]
public class SpiderEgg : MonoBehaviour
{
	private GlobalGameControls gGC;

	public SpiderBossBehaviour sBB;

	[NonSerialized]
	public static AnimationCurve growthCurve;

	public Transform baseToGrowFrom;

	private float acidLevel = 1f;

	private float hatchTime = 7f;

	public Renderer eggRenderer;

	public GameObject acidPoolPrefab;

	public GameObject popToSpiderParticlesPrefab;

	public virtual void Start()
	{
		gGC = (GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls));
		StartCoroutine_Auto(StartGrowthAndSpawning());
	}

	public virtual void Trigger()
	{
		PopToAcid();
	}

	public virtual IEnumerator StartGrowthAndSpawning() {
		float initialScale = 0.83f;
		float growthTime = UnityEngine.Random.Range(0.4f, 0.6f);
		float t = default(float);
		for (t = 0; t < growthTime; t += UnityEngine.Time.deltaTime)
		{
			yield return new WaitForEndOfFrame();
			// The curve is read backwards as t grows; halfway through, it is sampled at 0.5. The
			// result scales all three axes equally.
			baseToGrowFrom.localScale = Vector3.one * growthCurve.Evaluate(1f - t / growthTime);
		}
		// Scale is set to exactly 1 because the last frame's t usually stops short of growthTime.
		baseToGrowFrom.localScale = Vector3.one;
		// The hatch time is 7 ± 1 s; a roll of -0.5 gives 6.5 s.
		float hTActual = hatchTime + UnityEngine.Random.Range(-1f, 1f);
		for (t = 0; t < hTActual; t += UnityEngine.Time.deltaTime)
		{
			eggRenderer.material.SetFloat("_Amount", acidLevel);
			yield return new WaitForEndOfFrame();
			// The level is updated after the yield, so the material shows the previous frame's
			// value. At t = 3.25 of 6.5 s the level is 0.5.
			acidLevel = 1f - t / hTActual;
		}
		PopToSpider();
	}

	public virtual void PopToAcid()
	{
		GameObject acidPool = (GameObject)UnityEngine.Object.Instantiate(acidPoolPrefab, base.transform.position, Quaternion.identity);
		acidPool.transform.parent = base.transform.parent;
		// The pool's width is 1.9 + acidLevel: 2.9 for an egg still full of acid, nearer 1.9 close
		// to hatching. The y axis is then reset to 1, so only the footprint changes.
		acidPool.transform.localScale = Vector3.one * (1.9f + 1f * (acidLevel / 1f));
		Vector3 poolScale = acidPool.transform.localScale;
		poolScale.y = 1f;
		acidPool.transform.localScale = poolScale;
		sBB.DecreaseEggCount();
	}

	public virtual void PopToSpider()
	{
		// The particles spawn 30 units below the egg's position.
		GameObject popParticles = (GameObject)UnityEngine.Object.Instantiate(popToSpiderParticlesPrefab, base.transform.position - Vector3.up * 30f, Quaternion.identity);
		popParticles.transform.parent = base.transform.parent;
		// SpawnSpiderling is called by name on GlobalGameControls.enemyFunctions with the egg's
		// position and a whole number from 0 to 359; the integer Range excludes 360.
		UnityRuntimeServices.Invoke(GlobalGameControls.enemyFunctions, "SpawnSpiderling", new object[] { base.transform.position, UnityEngine.Random.Range(0, 360) }, typeof(MonoBehaviour));
		sBB.IncreaseSpiderlingCount();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public virtual void Main()
	{
	}
}
