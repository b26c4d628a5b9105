using System;

// The words that item names are made of, one list per tier or item type: ItemArrays.Words1[tier - 1].word.
[Serializable]
public class Words
{
	public string[] word;
}
