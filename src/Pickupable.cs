using System;
using UnityEngine;

// Sits on a world item's sprite (BillboardStructure/sprite, layer 15): which item it is. Interacting with it
// (InteractionHandler) puts the item into the inventory and takes it out of the world.
[Serializable]
public class Pickupable : MonoBehaviour
{
	public Item item;
	public int itemID;

	public virtual void Interact()
	{
		GlobalGameControls.inventory.AddItemAuto(item);
		RemoveThis();
	}

	// The world item's own object (the one with the rigidbody).
	public virtual GameObject GetGO()
	{
		// The floor record's object is preferred. Otherwise the sprite's grandparent is used.
		int index = FindWorldItemIndex();
		if (index >= 0)
		{
			GameObject worldObject = ((ItemInstance)WorldFunctions.activeFloor.worldItems[index]).@object;
			if (worldObject) return worldObject;
		}
		return transform.parent.parent.gameObject;
	}

	// Takes the item out of the floor's world items and destroys its object.
	public virtual void RemoveThis()
	{
		// The object is found before its record is removed, since GetGO looks it up through the
		// record.
		GameObject worldObject = GetGO();
		int index = FindWorldItemIndex();
		// With no record on the floor, the object is still destroyed.
		if (index >= 0) WorldFunctions.activeFloor.worldItems.RemoveAt(index);
		Destroy(worldObject);
	}

	public virtual int FindWorldItemIndex()
	{
		UnityScript.Lang.Array worldItems = WorldFunctions.activeFloor.worldItems;
		for (int i = 0; i < worldItems.length; i++)
		{
			// The first record with this iD is the one that matches.
			if (((ItemInstance)worldItems[i]).iD == itemID) return i;
		}
		return -1;
	}
}
