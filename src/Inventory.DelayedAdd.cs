/*
 * Waits until frame end, adds the item at x,y, then repoints hotkeys holding the old ID to the
 * last inventory item's ID.
 */
using UnityEngine;
using System.Collections;

public partial class Inventory : MonoBehaviour {
	IEnumerator WaitThenAddItem (int iD, Item item, int x, int y)
	{
		yield return new WaitForEndOfFrame();
		AddItem (item, x, y, true, -1, false);
		
		for (int h=1; h<hotKeys.Length; h++)
		{
			if (hotKeys[h] == iD)
				hotKeys[h] = (int)UnityScript.Lang.UnityRuntimeServices.GetProperty (arrays.inventoryItems[arrays.inventoryItems.length-1], "iD");
		}
	}
}
