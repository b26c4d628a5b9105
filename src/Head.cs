/*
 * Serializable entry pairing a name with a texture and a matching color-alpha texture.
 */
using System;
using UnityEngine;

[Serializable]
public class Head {
    public string name;
    public Texture2D tex;
    public Texture2D texColorAlpha;
}
