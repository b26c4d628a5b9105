using System;
using UnityEngine;

// The textures of one item look (an armour piece or wand has several parts): ItemArrays.TexWandsT1[i].y.
[Serializable]
public class Textures
{
	public Texture2D[] y;
}
