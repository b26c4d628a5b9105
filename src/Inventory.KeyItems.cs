/*
 * Key, quest-item and shop helpers for the inventory. Each Has… method scans the inventory items
 * and returns the iD of the last match, or -1000 if there is none. Callers then pass that iD to
 * UseKey or RemoveAmazonQueen to take the item out. Interact opens the shop. The four shop sound
 * methods each pick a random clip from the matching GameSounds array, and play it only when the
 * shop's audio source is silent.
 */
using UnityEngine;

public partial class Inventory : MonoBehaviour
{
	//Overrides
	public virtual int HasSilverKey ()
	{
		// -1000 means no key was found. Callers can test the result against it, and
		// FindAndRemoveAmazonQueen does the same with its own search.
		var silverKey = -1000;

		for (int i = 0; i < arrays.inventoryItems.length; i++)
		{
			// A key is item type 25, and tier 2 is the one this method reports as silver. The loop
			// does not stop at the first hit, so with two silver keys the later one's iD is
			// returned.
			if (((dynamic)arrays.inventoryItems[i]).item.type == 25 && ((dynamic)arrays.inventoryItems[i]).item.tier == 2)
				silverKey = ((dynamic)arrays.inventoryItems[i]).iD;
		}
		// The notice appears only on failure, so a caller that gets a real iD shows nothing here.
		if (silverKey == -1000)
			((dynamic)messageText).SpawnNoticeText("SILVER KEY REQUIRED", 100);
		return silverKey;
	}

	/// <summary>
	/// This works like HasSilverKey but matches type 25 at tier 1. Its failure notice names the
	/// copper key.
	/// </summary>
	public virtual int HasCopperKey ()
	{
		var copperKey = -1000;

		for (int i = 0; i < arrays.inventoryItems.length; i++)
		{
			if (((dynamic)arrays.inventoryItems[i]).item.type == 25 && ((dynamic)arrays.inventoryItems[i]).item.tier == 1)
				copperKey = ((dynamic)arrays.inventoryItems[i]).iD;
		}
		if (copperKey == -1000)
			((dynamic)messageText).SpawnNoticeText("COPPER KEY REQUIRED", 100);
		return copperKey;
	}

	/// <summary>
	/// This matches type 25 at tier 4, and its failure notice names the gold key.
	/// </summary>
	public virtual int HasBossKey ()
	{
		var goldKey = -1000;

		for (int i = 0; i < arrays.inventoryItems.length; i++)
		{
			if (((dynamic)arrays.inventoryItems[i]).item.type == 25 && ((dynamic)arrays.inventoryItems[i]).item.tier == 4)
				goldKey = ((dynamic)arrays.inventoryItems[i]).iD;
		}
		if (goldKey == -1000)
			((dynamic)messageText).SpawnNoticeText("GOLD KEY REQUIRED", 100);
		return goldKey;
	}

	/// <summary>
	/// The item's name is read before RemoveItem runs, because the item can no longer be looked up
	/// by iD once it has been removed.
	/// </summary>
	public virtual void UseKey (int iD)
	{
		string name = ((dynamic)arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, iD)]).item.name;
		((dynamic)messageText).SpawnNoticeText(name.ToUpper() + " USED", 100);
		RemoveItem(iD);
	}

	/// <summary>
	/// The dead flag chooses the copy: true matches the queen item at level 0, false matches it at
	/// level 1. Any other level is never returned, and neither is any other name.
	/// </summary>
	public virtual int HasAmazonQueen (bool dead)
	{
		var queen = -1000;

		for (int i = 0; i < arrays.inventoryItems.length; i++)
		{
			if (((dynamic)arrays.inventoryItems[i]).item.type == 0 &&
			    ((dynamic)arrays.inventoryItems[i]).item.name == "Ava, Queen of the Amazons")
				if (((dynamic)arrays.inventoryItems[i]).item.level == 0 && dead)
					queen = ((dynamic)arrays.inventoryItems[i]).iD;
				else	if (((dynamic)arrays.inventoryItems[i]).item.level == 1 && !dead)
							queen = ((dynamic)arrays.inventoryItems[i]).iD;
		}
		return queen;
	}

	public virtual void RemoveAmazonQueen (int iD)
	{
		RemoveItem(iD);
	}

	/// <summary>
	/// This prefers the level-0 copy and falls back to the level-1 copy. For example, with only a
	/// level-1 queen of iD 12, the first search gives -1000 and the second gives 12, which is then
	/// removed. With neither, nothing happens.
	/// </summary>
	public virtual void FindAndRemoveAmazonQueen ()
	{
		var queen = HasAmazonQueen(true);
		if (queen > -1000)
			RemoveAmazonQueen(queen);
		else
		{
			queen = HasAmazonQueen(false);
			if (queen > -1000)
				RemoveAmazonQueen(queen);
		}
	}

	/// <summary>
	/// A blueOrGreen of 2 looks for texture index -7. Any other value looks for -6. The result is
	/// the last quest item (type 0) with that index, or -1000.
	/// </summary>
	public virtual int HasJellymanFlask (int blueOrGreen)
	{
		var flask = -1000;
		var texIndex = -6;
		
		if (blueOrGreen == 2)
			texIndex = -7;
		
		for (int i = 0; i < arrays.inventoryItems.length; i++)
		{
			if (((dynamic)arrays.inventoryItems[i]).item.type == 0 &&
			    ((dynamic)arrays.inventoryItems[i]).item.textureIndex == texIndex)
				flask = ((dynamic)arrays.inventoryItems[i]).iD;
		}
		
		return flask;
	}

	// The shopkeeper (an InteractionHandler pointing here): greets, stocks the floor's shop on the first visit,
	// and opens the shop beside the bag.
	public virtual void Interact ()
	{
		// The greeting must be chosen before InitializeShop runs. PlaySoundShopGreet reads
		// shopInitialized, so stocking the shop first would change which greeting plays.
		PlaySoundShopGreet();
		if (!WorldFunctions.activeFloor.shopInitialized) InitializeShop();
		shopGameObject.SetActive(true);
		keyboardInterface.ActivateInventory();
		keyboardInterface.DisableMouseLook();
	}

	public virtual void PlaySoundShopGreet ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = null;
			// The known greeting is used when the shop is not yet stocked on a floor past the
			// first. In every other case the plain greeting plays, including any later visit to
			// the same shop.
			if (!WorldFunctions.activeFloor.shopInitialized &&
			    ((dynamic)characterData).activeCharacter.floor > 1)
				clip = globalGameControls.sounds.shopKnownGreeting[Random.Range(0, globalGameControls.sounds.shopKnownGreeting.Length)];
			else
				clip = globalGameControls.sounds.shopGreeting[Random.Range(0, globalGameControls.sounds.shopGreeting.Length)];

			// Turning looping off and stopping the source clears anything it was set to loop
			// before the one-shot plays.
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	public virtual void PlaySoundShopGoodbye ()
	{
		// If a shop line is already playing, this call is dropped rather than cutting that line
		// off. The buy and sell sounds follow the same rule.
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = globalGameControls.sounds.shopGoodbye[Random.Range(0, globalGameControls.sounds.shopGoodbye.Length)];
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	public virtual void PlaySoundShopBuy ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = globalGameControls.sounds.shopBuy[Random.Range(0, globalGameControls.sounds.shopBuy.Length)];
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	public virtual void PlaySoundShopSell ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = globalGameControls.sounds.shopSell[Random.Range(0, globalGameControls.sounds.shopSell.Length)];
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	public virtual string AddRandomItemToInventory (int tier)
	{
		// CreateRandomSingle's result is looked up among the floor's world items, so the new item
		// is expected to be there. It is moved into the bag and its world entry is then removed.
		var itemNumber = itemFunctions.CreateRandomSingle(tier);
		int itemIndex = ArrayFindItem((UnityScript.Lang.Array)WorldFunctions.activeFloor.worldItems, itemNumber);
		// The name is read first because RemoveWorldItem removes the entry at itemIndex.
		var name = ((ItemInstance)WorldFunctions.activeFloor.worldItems[itemIndex]).item.name;
		AddItemAuto(((ItemInstance)WorldFunctions.activeFloor.worldItems[itemIndex]).item);
		RemoveWorldItem(itemIndex);
		return name;
	}

	public virtual void GamepadControl ()
	{

	}

	public virtual void Update ()
	{
		// Drag and drop in the bag is handled every frame.
		DragNDrop();
	}

	public virtual void Main () { }
}
