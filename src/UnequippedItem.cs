using System;
using UnityEngine;

// Sits on a world item's object (the one with the rigidbody). A weapon knocked out of an enemy's hand
// (EnemyGeneralBehaviour.Disarm: a copy of the world item object from ItemArrays.GetUnEquipCopy) becomes
// the world item it was: it lies where it fell and can be picked up.
[Serializable]
public class UnequippedItem : MonoBehaviour
{
	public virtual void SetUnequippedItem(int iD)
	{
		ItemInstance itemInstance = ItemFunctions.arrays.FindWorldItemInstance(iD);
		if (itemInstance == null) return;
		itemInstance.notActuallyInWorld = false;
		itemInstance.position = transform.position;
		itemInstance.@object = gameObject;
		Pickupable pickupable = (Pickupable)GetComponentInChildren(typeof(Pickupable));
		pickupable.item = itemInstance.item;
		pickupable.itemID = iD;
		if (itemInstance.item.textures != null && itemInstance.item.textures.Length > 0) pickupable.renderer.material.mainTexture = itemInstance.item.textures[0];
	}
}
