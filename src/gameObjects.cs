/*
 * A serializable holder that lets a GameObject array appear as a single inspector field.
 */
using UnityEngine;

[System.Serializable]
public class gameObjects
{
    public GameObject[] array;
}
