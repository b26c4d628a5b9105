using System;
using UnityEngine;

// One component of a free-crafted weapon: which component item, and where and how turned it sits in the weapon.
[Serializable]
public class CraftingMapItem
{
	public int type;
	public Item item;
	public Vector3 position;
	public float rotation;

	public virtual CraftingMapItem Clone()
	{
		CraftingMapItem a = new CraftingMapItem();
		a.type = type;
		// A deep copy: the item is cloned too, and a null item stays null.
		a.item = item == null ? null : item.Clone();
		a.position = position;
		a.rotation = rotation;
		return a;
	}
}
