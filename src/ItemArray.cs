using System;

// A list of items, as the inspector holds it (ItemArrays.legendaryItems[type].items).
[Serializable]
public class ItemArray
{
	/// <summary>
	/// CreateRandomized picks an entry at random, so the list must not be empty.
	/// </summary>
	public Item[] items;
}
