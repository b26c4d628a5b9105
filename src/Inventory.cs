using UnityEngine;

public partial class Inventory : MonoBehaviour
{
	//Overrides
	override public int HasSilverKey ()
	{
		var silverKey = -1000;

		for (int i = 0; i < arrays.inventoryItems.length; i++)
		{
			if (((dynamic)arrays.inventoryItems[i]).item.type == 25 && ((dynamic)arrays.inventoryItems[i]).item.tier == 2)
				silverKey = ((dynamic)arrays.inventoryItems[i]).iD;
		}
		if (silverKey == -1000)
			((dynamic)messageText).SpawnNoticeText("SILVER KEY REQUIRED", 100);
		return silverKey;
	}

	override public int HasCopperKey ()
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

	override public int HasBossKey ()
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

	override public void UseKey (int iD)
	{
		string name = ((dynamic)arrays.inventoryItems[ArrayFindItem(arrays.inventoryItems, iD)]).item.name;
		((dynamic)messageText).SpawnNoticeText(name.ToUpper() + " USED", 100);
		RemoveItem(iD);
	}

	override public int HasAmazonQueen (bool dead)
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

	override public void RemoveAmazonQueen (int iD)
	{
		RemoveItem(iD);
	}

	override public void FindAndRemoveAmazonQueen ()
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

	override public int HasJellymanFlask (int blueOrGreen)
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

	override public void PlaySoundShopGreet ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = null;
			if (!((dynamic)worldFunctions).activeFloor.shopInitialized &&
			    ((dynamic)characterData).activeCharacter.floor > 1)
				clip = ((dynamic)globalGameControls).sounds.shopKnownGreeting[Random.Range(0, (int)((dynamic)globalGameControls).sounds.shopKnownGreeting.length)];
			else
				clip = ((dynamic)globalGameControls).sounds.shopGreeting[Random.Range(0, (int)((dynamic)globalGameControls).sounds.shopGreeting.length)];

			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	override public void PlaySoundShopGoodbye ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = ((dynamic)globalGameControls).sounds.shopGoodbye[Random.Range(0, (int)((dynamic)globalGameControls).sounds.shopGoodbye.length)];
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	override public void PlaySoundShopBuy ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = ((dynamic)globalGameControls).sounds.shopBuy[Random.Range(0, (int)((dynamic)globalGameControls).sounds.shopBuy.length)];
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	override public void PlaySoundShopSell ()
	{
		if (!shopAudio.isPlaying)
		{
			AudioClip clip = ((dynamic)globalGameControls).sounds.shopSell[Random.Range(0, (int)((dynamic)globalGameControls).sounds.shopSell.length)];
			shopAudio.loop = false;
			shopAudio.Stop();
			shopAudio.PlayOneShot(clip);
		}
	}

	override public string AddRandomItemToInventory (int tier)
	{
		var itemNumber = itemFunctions.CreateRandomSingle(tier);
		int itemIndex = ArrayFindItem((UnityScript.Lang.Array)((dynamic)worldFunctions).activeFloor.worldItems, itemNumber);
		var name = (string)((dynamic)worldFunctions).activeFloor.worldItems[itemIndex].item.name;
		AddItemAuto((Item)((dynamic)worldFunctions).activeFloor.worldItems[itemIndex].item);
		RemoveWorldItem(itemIndex);
		return name;
	}

	override public void GamepadControl ()
	{

	}

	override public void Update ()
	{
		DragNDrop();
	}

	override public void Main () { }
}
