using UnityEngine;

// The lid of a chest (the object an InteractionHandler points at): opening it, by the player or by an enemy
// looking for weapons, spills its loot and marks the chest used in the floor's records.
[System.Serializable]
public class OpenChest : MonoBehaviour {

	public ChestBaseScript chestBase;
	public bool inCorridor;
	public Animator animat;
	public AudioSource openAudio;
	public Transform lootSpawnPoint;
	public int lootBracket = 1;
	public int lootAmountBracket = 1;
	public bool playerStartChest;
	public bool opened;

	public virtual void Interact () {
		// Repeated interactions after the first do nothing, so a chest spills loot once.
		if(opened)
			return;
		opened = true;
		animat.SetTrigger("Open");
		openAudio.Play();
		if(inCorridor)
			chestBase.SetUsedCorridor();
		else
			chestBase.SetUsed();
		// A start chest gives the fixed start cluster and ignores both brackets.
		if(playerStartChest)
			GlobalGameControls.itemFunctions.SpawnPStartCluster(lootSpawnPoint.position, lootSpawnPoint.forward);
		else
			GlobalGameControls.itemFunctions.SpawnRandomCluster(lootSpawnPoint.position, lootSpawnPoint.forward, lootBracket, lootAmountBracket);
	}
}
