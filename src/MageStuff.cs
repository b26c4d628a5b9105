using UnityEngine;

// The mage's own objects (staff structure, spell effects) sit on EnemyGeneralBehaviour; this marks the mage
// part of an enemy prefab and holds nothing the scripts read.
[System.Serializable]
public class MageStuff : MonoBehaviour
{
}
