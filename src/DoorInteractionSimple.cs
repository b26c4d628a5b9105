using System;
using UnityEngine;

// The door of a cell in a cell block (WorldFunctions.ConstructCellBlock): it locks, opens and is remembered
// exactly like a standard door.
[Serializable]
public class DoorInteractionSimple : DoorInteractionStandard
{
}
