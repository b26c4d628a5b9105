/*
 * Lets the player eat or drink the base object. Interact passes HP, MP, time and flags to
 * CharacterData, marks any world object as used, spawns particles and an optional corpse, and
 * destroys the base object. Carnivore-only food removes its own interaction when the character
 * cannot eat corpses.
 */
using UnityEngine;

[System.Serializable]
public class Edible : MonoBehaviour
{
	public float baseHPAdded;
	public float baseMPAdded;
	CharacterData cD;
	public float time;
	public GameObject baseObject;
	public bool onlyIfCarnivore = false;
	public GameObject[] particlesPrefabs;
	public GameObject deadPrefab;
	WOIHolder wOIHolder;
	public bool isDrink = false;
	public bool isCritter = false;
	public bool isSpider = false;

	public virtual void Start()
	{
		cD = (CharacterData)GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData));
		// The holder is optional; without one wOIHolder stays null, and the check in Interact
		// allows for that.
		if ((WOIHolder)baseObject.GetComponent(typeof(WOIHolder)))
			wOIHolder = (WOIHolder)baseObject.GetComponent(typeof(WOIHolder));
		if (onlyIfCarnivore && !cD.CanConsumeCorpse())
		{
			gameObject.tag = "";
			Destroy((InteractionHandler)gameObject.GetComponent(typeof(InteractionHandler)));
			Destroy(this);
		}
	}

	public virtual void Interact()
	{
		int whichParticles = 0;
		if (onlyIfCarnivore)
		{
			// Negative results become 0. A result of 1 moves all HP into MP. The index is then
			// capped to the last prefab, so a result of 3 with two prefabs picks index 1.
			whichParticles = Mathf.Max(cD.BodyDisposalEffects(baseObject.transform.position), 0);
			if (whichParticles == 1)
			{
				baseMPAdded += baseHPAdded;
				baseHPAdded = 0;
			}
			whichParticles = Mathf.Min(whichParticles, particlesPrefabs.Length - 1);
		}
		cD.ConsumeFood(baseHPAdded, baseMPAdded, time, isDrink, isSpider);
		if ((bool)wOIHolder)
			wOIHolder.wOI.used = true;
		if (isCritter)
			((GlobalGameControls)GameObject.Find("GlobalFunctions").GetComponent(typeof(GlobalGameControls))).cheever.IncStat(StatVonSteam.STT_CRITTERSEATEN, 1);
		Instantiate(particlesPrefabs[whichParticles], transform.position, transform.rotation);
		if ((bool)deadPrefab)
		{
			GameObject newdead = (GameObject)Instantiate(deadPrefab, baseObject.transform.position, baseObject.transform.rotation);
			newdead.transform.parent = baseObject.transform.parent;
			if ((bool)((Rigidbody)newdead.GetComponent(typeof(Rigidbody))))
			{
				((Rigidbody)newdead.GetComponent(typeof(Rigidbody))).AddForce(Vector3.up * 100);
				((Rigidbody)newdead.GetComponent(typeof(Rigidbody))).AddTorque(new Vector3(Random.Range(-30, 30), 0, 0));
			}
		}
		Destroy(baseObject);
	}
}
