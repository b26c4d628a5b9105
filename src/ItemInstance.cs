using System;
using UnityEngine;

// An item where it lies: in the world (activeFloor.worldItems), in the inventory (ItemArrays.inventoryItems)
// or in the shop (activeFloor.shopItems). position: a world position, or for the inventory
// (x, y, slot): slot -1 = the bag grid, 0..12 = an equipment slot, 14 = the shop grid,
// Inventory.tossedInItemHatchPos = tossed into the item hatch.
[Serializable]
public class ItemInstance
{
	public int iD;
	public Item item;
	public Vector3 position;
	[NonSerialized]
	public GameObject @object;
	public bool notActuallyInWorld;

	public virtual ItemInstance Clone()
	{
		ItemInstance a = new ItemInstance();
		a.iD = iD;
		// The item goes through its own Clone; @object below stays the same GameObject in both
		// instances.
		a.item = item == null ? null : item.Clone();
		a.position = position;
		a.@object = @object;
		a.notActuallyInWorld = notActuallyInWorld;
		return a;
	}
}
