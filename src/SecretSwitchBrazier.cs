using UnityEngine;

// A brazier that works as the floor's secret switch. Lighting it (Interact, through its InteractionHandler)
// marks its world object instance used and counts it with WorldFunctions.LightBrazier, which opens the
// secret entrance once all braziers of the floor are lit.
[System.Serializable]
public class SecretSwitchBrazier : MonoBehaviour
{
	public WorldObjectInstance worldObjectInstance;
	public GameObject fire;
	private WorldFunctions worldFunctions;

	public virtual void Start()
	{
		// Needs a GlobalFunctions object with a WorldFunctions component in the scene.
		worldFunctions = (WorldFunctions)GameObject.Find("GlobalFunctions").GetComponent(typeof(WorldFunctions));
		// A brazier whose world object instance is already used shows its fire from the start.
		if (fire)
			fire.SetActive(worldObjectInstance != null && worldObjectInstance.used);
	}

	public virtual void Interact()
	{
		if (worldObjectInstance == null || worldObjectInstance.used)
			return;
		// Used is marked before LightBrazier, so a repeated Interact never counts the same brazier
		// twice.
		worldObjectInstance.used = true;
		if (fire)
			fire.SetActive(true);
		worldFunctions.LightBrazier();
	}
}
