/*
 * Builds, for one room, an upper-level exit and possibly an upper-level target entrance, and
 * records them in room.auxArray. Each search tries, in order, a corridor tile beside the room, a
 * random room tile with upper access, an upper passage and then secret stairs. Each surrounding
 * tile is a Vector4 whose x,y is a perimeter cell and whose z,w is a one-step offset outward; from
 * it the code derives the incs cell one step out and the upper cell two steps out. The target side
 * runs first because its outcome, on floor type 0, sets a flag that is passed to every exit-side
 * search. Results also go into the shared grids ancGrid, which each call recreates, and
 * noUpperWallGrid.
 */
using UnityEngine;
using System;

public partial class WorldFunctions : MonoBehaviour {
	
	/// <summary>
	/// Returns (exit kind, target kind): kind 1 is the corridor or upper-access tile result, 2 an
	/// upper passage and 3 secret stairs, with 0 for a missing target. When no exit is found it
	/// returns Vector2.zero and does not assign room.auxArray, even if a target was found.
	/// </summary>
	public virtual Vector2 CreateUpperEntranceAndExit(
		Floor floor, Room room, bool tryUpperPassageToo,
		bool trySecretStairsToo) {
		// The push types stay 0 until the matching entry is written to room.auxArray, and together
		// they form the returned vector.
		int exitPushType = 0; int targetPushType = 0;
		// Every position starts at (-1, -1) and every props vector at -1, so a negative x is the
		// "not found" test throughout the method.
		Vector2 upperExitPosition = new Vector2(-1, -1);
		Vector2 upperTargetPosition = new Vector2(-1, -1);
		Vector2 exitIncsPosition = new Vector2(-1, -1);
		Vector2 targetIncsPosition = new Vector2(-1, -1);
		int targetOrientation = 0;
		int exitOrientation = 0;
		
		Vector2 exitPerimeterPosition = new Vector2(-1, -1);
		Vector2 targetPerimeterPosition = new Vector2(-1, -1);
		UnityScript.Lang.Array surroundingTiles = null;
		UnityScript.Lang.Array tempSurroundingTiles = null;
		
		int chosenIndex;
		Vector4 chosenPassageProps = new Vector4(-1, -1, -1, -1);
		// The push arrays collect the flat values that are later copied, after the kind tag, into
		// an auxArray entry. The target side uses passagePushArray and upperStairsPushArray; the
		// exit side uses upperPassagePushArray and upperStairsPushArray2.
		UnityScript.Lang.Array passagePushArray = new UnityScript.Lang.Array();
		Vector3 chosenUpperStairsProps = new Vector3(-1, -1, -1);
		UnityScript.Lang.Array upperStairsPushArray = new UnityScript.Lang.Array();
		Vector4 upperPassageProps = new Vector4(-1, -1, -1, -1);
		UnityScript.Lang.Array upperPassagePushArray = new UnityScript.Lang.Array();
		Vector3 chosenStairsProps = new Vector3(-1, -1, -1);
		UnityScript.Lang.Array upperStairsPushArray2 = new UnityScript.Lang.Array();

		// Recreated on every call, so marks made for an earlier room are dropped; it has the same
		// dimensions as floor.grid.
		ancGrid = new bool[floor.grid.GetLength(0), floor.grid.GetLength(1)];
		// The target side is searched only when connectedEnclaveToAnnex is set and the room is
		// exitWalkerThrough; otherwise every target value stays at -1.
		if(connectedEnclaveToAnnex && room.exitWalkerThrough) {
			// The three booleans are fixed at false, true, false here, whereas the exit side
			// passes the room's own flags.
			surroundingTiles = GetSurroundingCorridorTiles(floor, room, false, true, false);
			for(int k4 = 0; k4 < surroundingTiles.length; k4++) {
				Vector4 tile = (Vector4)surroundingTiles[k4];
				// A tile already on the ground-level grid (value 1) is taken as is; otherwise
				// CreateUpperCorridor is tried on it. The first tile for which either holds wins.
				if(groundLevelGrid[(int)tile.x, (int)tile.y] == 1) {
					// Example: tile (4, 7, 1, 0) gives incs cell (5, 7), upper cell (6, 7),
					// perimeter (4, 7) and orientation IncsToOrientation(1, 0).
					upperTargetPosition = new Vector2(tile.x + (tile.z * 2), 
											tile.y + (tile.w * 2));
					targetIncsPosition = new Vector2(tile.x + tile.z, 
													tile.y + tile.w);
					targetOrientation = IncsToOrientation((int)tile.z, (int)tile.w);
					targetPerimeterPosition = new Vector2(tile.x, tile.y);
					ancGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = true;
					break;
				} else if(CreateUpperCorridor(floor, (int)tile.x, (int)tile.y, -1)) {
					upperTargetPosition = new Vector2(tile.x + (tile.z * 2), 
											tile.y + (tile.w * 2));
					targetIncsPosition = new Vector2(tile.x + tile.z, 
													tile.y + tile.w);
					targetOrientation = IncsToOrientation((int)tile.z, (int)tile.w);
					targetPerimeterPosition = new Vector2(tile.x, tile.y);
					ancGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = true;
					break;
				}					
			}
			// Fallback when no corridor tile worked: one room tile with upper access is picked at
			// random instead of taking the first.
			if(upperTargetPosition.x < 0) {
				if(surroundingTiles != null) surroundingTiles.Clear();
				surroundingTiles = GetSurroundingRoomTilesWithUpperAccess(floor, room, false, true, false);
					if(surroundingTiles.length > 0) {
						// Random.Range with int bounds excludes the upper bound. The length check
						// above keeps an empty list from reaching this index.
						chosenIndex = UnityEngine.Random.Range(0, surroundingTiles.length);
						Vector4 tile = (Vector4)surroundingTiles[chosenIndex];
						upperTargetPosition = new Vector2(tile.x + (tile.z * 2), 
											tile.y + (tile.w * 2));
						targetIncsPosition = new Vector2(tile.x + tile.z, 
													tile.y + tile.w);
						targetOrientation = IncsToOrientation((int)tile.z, (int)tile.w);
						targetPerimeterPosition = new Vector2(tile.x, tile.y);
						ancGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = true;
					}
			}
			// The passage and the secret stairs are tried only when neither tile search found a
			// target, each over the room's perimeter tiles in order.
			if(upperTargetPosition.x < 0) {
				if(tryUpperPassageToo) {
					surroundingTiles.Clear();
					surroundingTiles = GetRoomPerimeterTiles(floor, room);
					for(int m7 = 0; m7 < surroundingTiles.length; m7++) {
						Vector4 tile = (Vector4)surroundingTiles[m7];
						// An x >= 0 marks success. When nothing fits, the loop leaves
						// chosenPassageProps holding the last failed result, whose x is still
						// negative.
						chosenPassageProps = TryUpperPassage(floor, (int)tile.x, (int)tile.y, 1, false, true, false);
						if(chosenPassageProps.x >= 0) {
							// Eleven values in order: perimeter x,y; passage props x,y,z,w; the
							// cell one step from (props.x, props.y) along orientation z; the
							// tile's outward orientation; and the cell one step outward from the
							// tile.
							passagePushArray.Push(tile.x);
							passagePushArray.Push(tile.y);
							passagePushArray.Push(chosenPassageProps.x);
							passagePushArray.Push(chosenPassageProps.y);
							passagePushArray.Push(chosenPassageProps.z);
							passagePushArray.Push(chosenPassageProps.w);
							// Mathf.Repeat wraps z into [0, 360), so for example -90 becomes 270
							// before it is passed to OrientationIncs.
							passagePushArray.Push(chosenPassageProps.x + OrientationIncs((int)Mathf.Repeat(chosenPassageProps.z, 360))[0]);
							passagePushArray.Push(chosenPassageProps.y + OrientationIncs((int)Mathf.Repeat(chosenPassageProps.z, 360))[1]);
							passagePushArray.Push(IncsToOrientation((int)tile.z, (int)tile.w));
							passagePushArray.Push(tile.x + tile.z);
							passagePushArray.Push(tile.y + tile.w);
							// Marks the ancGrid line from the perimeter tile (values 0, 1) to the
							// passage position (values 2, 3), reading back the values just pushed.
							SetAncGridLine(Convert.ToInt32(passagePushArray[0]), Convert.ToInt32(passagePushArray[1]),
							     Convert.ToInt32(passagePushArray[2]), Convert.ToInt32(passagePushArray[3]), true); 
							break;
						}
					}
				}
				// Secret stairs are tried only if no passage was chosen. This includes the case
				// where tryUpperPassageToo was false and chosenPassageProps kept its -1.
				if(chosenPassageProps.x < 0) {
					if(trySecretStairsToo) {
						if(surroundingTiles != null) surroundingTiles.Clear();
						surroundingTiles = GetRoomPerimeterTiles(floor, room); 
						for(int k2 = 0; k2 < surroundingTiles.length; k2++) {
							Vector4 tile = (Vector4)surroundingTiles[k2];
							// The returned x,y is used as a one-step offset from the tile, and z
							// scales the swapped offset into a side step; x >= 0 is the success
							// test.
							chosenUpperStairsProps = 
								TrySecretStairs(floor, room, (int)tile.x, 
								(int)tile.y, false, true, false);
							if(chosenUpperStairsProps.x >= 0) {
								// Thirteen values in order: the tile; tile plus one step and the
								// orientation of the reversed step; tile plus two steps and the
								// orientation of the side step; the end cell two steps out plus
								// the side step; the tile's outward orientation; and the cell one
								// step outward.
								upperStairsPushArray.Push(tile.x);
								upperStairsPushArray.Push(tile.y);
								upperStairsPushArray.Push(tile.x + chosenUpperStairsProps.x);
								upperStairsPushArray.Push(tile.y + chosenUpperStairsProps.y);
								upperStairsPushArray.Push(IncsToOrientation((int)(-chosenUpperStairsProps.x),
								                                           (int)(-chosenUpperStairsProps.y)));
								upperStairsPushArray.Push(tile.x + (chosenUpperStairsProps.x * 2));
								upperStairsPushArray.Push(tile.y + (chosenUpperStairsProps.y * 2));
								upperStairsPushArray.Push(IncsToOrientation(
								        (int)(chosenUpperStairsProps.y * chosenUpperStairsProps.z),
									(int)(chosenUpperStairsProps.x * chosenUpperStairsProps.z)));
								// Example: tile (5, 5) with props (1, 0, 1) gives (6, 5), then (7,
								// 5), side step (0, 1) and end cell (7, 6).
								upperStairsPushArray.Push(tile.x +
									(chosenUpperStairsProps.x * 2) + (chosenUpperStairsProps.y * chosenUpperStairsProps.z));
								upperStairsPushArray.Push(tile.y +
									(chosenUpperStairsProps.y * 2) + (chosenUpperStairsProps.x * chosenUpperStairsProps.z));
								upperStairsPushArray.Push(IncsToOrientation(
									(int)tile.z, (int)tile.w));
								upperStairsPushArray.Push(tile.x + tile.z);
								upperStairsPushArray.Push(tile.y + tile.w);
								// Only the tile and the two stepped cells are marked in ancGrid;
								// the side-stepped end cell is not.
								ancGrid[Convert.ToInt32(upperStairsPushArray[0]), Convert.ToInt32(upperStairsPushArray[1])] = true;
								ancGrid[Convert.ToInt32(upperStairsPushArray[2]), Convert.ToInt32(upperStairsPushArray[3])] = true;
								ancGrid[Convert.ToInt32(upperStairsPushArray[5]), Convert.ToInt32(upperStairsPushArray[6])] = true;
								break;
							}
						}
					}
				}
			} else {
			   	ancGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = true;
			}		
		}
		
		// The flag becomes true only on floors with typeIndex 0 when the target side found
		// nothing. That includes the case where the target side was skipped at the
		// connectedEnclaveToAnnex check. The flag is then passed into every exit search.
		bool tryUpperAccessOnlyForTerminalCel = false;
		if(upperTargetPosition.x < 0 && chosenPassageProps.x < 0 && chosenUpperStairsProps.x < 0 &&
			floor.typeIndex == 0)
			tryUpperAccessOnlyForTerminalCel = true;
		// The exit search repeats the target side's order of corridor tile, random upper-access
		// tile, passage and stairs, but with the room's walker-through flags and the flag above.
		tempSurroundingTiles = GetSurroundingCorridorTiles(floor, room, room.exitWalkerThrough, 
						room.targetWalkerThrough, tryUpperAccessOnlyForTerminalCel);
		for(int k1 = 0; k1 < tempSurroundingTiles.length; k1++) {
			Vector4 tile = (Vector4)tempSurroundingTiles[k1];
			if(groundLevelGrid[(int)tile.x, (int)tile.y] == 1) {
				upperExitPosition = new Vector2(tile.x + (tile.z * 2), 
										tile.y + (tile.w * 2));
				exitIncsPosition = new Vector2(tile.x + tile.z, 
												tile.y + tile.w);
				exitOrientation = IncsToOrientation((int)tile.z, (int)tile.w);
				exitPerimeterPosition = new Vector2(tile.x, tile.y);
				ancGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] = true;
				break;
			} else if(CreateUpperCorridor(floor, (int)tile.x, (int)tile.y, -1)) {
				upperExitPosition = new Vector2(tile.x + (tile.z * 2), 
										tile.y + (tile.w * 2));
				exitIncsPosition = new Vector2(tile.x + tile.z, 
												tile.y + tile.w);
				exitOrientation = IncsToOrientation((int)tile.z, (int)tile.w);
				exitPerimeterPosition = new Vector2(tile.x, tile.y);
				ancGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] = true;
				break;
			}		
		}
		if(upperExitPosition.x < 0) {
			 if(tempSurroundingTiles != null) tempSurroundingTiles.Clear();
			 tempSurroundingTiles = GetSurroundingRoomTilesWithUpperAccess(floor, room, room.exitWalkerThrough, 
				room.targetWalkerThrough, tryUpperAccessOnlyForTerminalCel);
			 if(tempSurroundingTiles.length > 0) {
				chosenIndex = UnityEngine.Random.Range(0, tempSurroundingTiles.length);
				Vector4 tile = (Vector4)tempSurroundingTiles[chosenIndex];
				upperExitPosition = new Vector2(tile.x + (tile.z * 2), 
										tile.y + (tile.w * 2));
				exitIncsPosition = new Vector2(tile.x + tile.z, 
												tile.y + tile.w);
				exitOrientation = IncsToOrientation((int)tile.z, (int)tile.w);
				exitPerimeterPosition = new Vector2(tile.x, tile.y);
				ancGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] = true;
			 }
		}			
		if(upperExitPosition.x < 0) {
			if(tryUpperPassageToo) {
				// This reuses surroundingTiles, clearing whatever list the target side left in it.
				if(surroundingTiles != null) surroundingTiles.Clear();
				surroundingTiles = GetRoomPerimeterTiles(floor, room);
				for(int m6 = 0; m6 < surroundingTiles.length; m6++) {
					Vector4 tile = (Vector4)surroundingTiles[m6];
					upperPassageProps = TryUpperPassage(floor, (int)tile.x,
					   (int)tile.y, 1, room.exitWalkerThrough, room.targetWalkerThrough,
					   tryUpperAccessOnlyForTerminalCel); 
					// Same eleven-value layout as the target-side passage, but no ancGrid line is
					// drawn here.
					if(upperPassageProps.x >= 0) {
						upperPassagePushArray.Push(tile.x);
						upperPassagePushArray.Push(tile.y);
						upperPassagePushArray.Push(upperPassageProps.x);
						upperPassagePushArray.Push(upperPassageProps.y);
						upperPassagePushArray.Push(upperPassageProps.z);
						upperPassagePushArray.Push(upperPassageProps.w);
						upperPassagePushArray.Push(upperPassageProps.x + OrientationIncs((int)Mathf.Repeat(upperPassageProps.z, 360))[0]);
						upperPassagePushArray.Push(upperPassageProps.y + OrientationIncs((int)Mathf.Repeat(upperPassageProps.z, 360))[1]);
						upperPassagePushArray.Push(IncsToOrientation((int)tile.z, (int)tile.w));
						upperPassagePushArray.Push(tile.x + tile.z);
						upperPassagePushArray.Push(tile.y + tile.w);
						break;
					}
				}
			}
			if(upperPassageProps.x < 0) {
				if(trySecretStairsToo) {
					if(surroundingTiles != null) surroundingTiles.Clear();
					surroundingTiles = GetRoomPerimeterTiles(floor, room); 
					for(int k3 = 0; k3 < surroundingTiles.length; k3++) {
						Vector4 tile = (Vector4)surroundingTiles[k3];
						chosenStairsProps = 
							TrySecretStairs(floor, room, (int)tile.x, 
							(int)tile.y, room.exitWalkerThrough,
							room.targetWalkerThrough, tryUpperAccessOnlyForTerminalCel);
						// Same thirteen-value layout as the target-side stairs; ancGrid is left
						// untouched on this path.
						if(chosenStairsProps.x >= 0) {
							upperStairsPushArray2.Push(tile.x);
							upperStairsPushArray2.Push(tile.y);
							upperStairsPushArray2.Push(tile.x + chosenStairsProps.x);
							upperStairsPushArray2.Push(tile.y + chosenStairsProps.y);
							upperStairsPushArray2.Push(IncsToOrientation((int)(-chosenStairsProps.x),
							                                           (int)(-chosenStairsProps.y)));
							upperStairsPushArray2.Push(tile.x + (chosenStairsProps.x * 2));
							upperStairsPushArray2.Push(tile.y + (chosenStairsProps.y * 2));
							upperStairsPushArray2.Push(IncsToOrientation(
							        (int)(chosenStairsProps.y * chosenStairsProps.z),
								(int)(chosenStairsProps.x * chosenStairsProps.z)));
							upperStairsPushArray2.Push(tile.x +
								(chosenStairsProps.x * 2) + (chosenStairsProps.y * chosenStairsProps.z));
							upperStairsPushArray2.Push(tile.y +
								(chosenStairsProps.y * 2) + (chosenStairsProps.x * chosenStairsProps.z));
							upperStairsPushArray2.Push(IncsToOrientation(
								(int)tile.z, (int)tile.w));
							upperStairsPushArray2.Push(tile.x + tile.z);
							upperStairsPushArray2.Push(tile.y + tile.w);
							break;
						}
	
					}
				}
			}
		}
		
		// At most one exit kind is written, preferring the tile result, then the passage, then the
		// stairs. room.auxArray is replaced by a new array, so the exit entry is always at index
		// 0.
		if(upperExitPosition.x >= 0) {
			room.auxArray = new UnityScript.Lang.Array();
			UnityScript.Lang.Array exitEntry = new UnityScript.Lang.Array();
			room.auxArray.Push(exitEntry);
			// Kind-1 entry layout: tag 1, incs x,y, upper x,y, the reversed orientation, perimeter
			// x,y.
			exitEntry.Push(1);
			exitEntry.Push(exitIncsPosition.x);
			exitEntry.Push(exitIncsPosition.y);
			exitEntry.Push(upperExitPosition.x);
			exitEntry.Push(upperExitPosition.y);
			// The stored orientation is turned half a circle: 90 becomes 270, and 270 + 180 = 450
			// wraps to 90.
			exitEntry.Push(Mathf.Repeat(exitOrientation + 180, 360));
			exitEntry.Push(exitPerimeterPosition.x);
			exitEntry.Push(exitPerimeterPosition.y);
			// RotateQuestFaceIfNeedBe is called only when the quest face sits on this perimeter
			// tile, and it gets the unreversed outward orientation.
			if(currentQuestFacePosition.x == exitPerimeterPosition.x &&
				currentQuestFacePosition.y == exitPerimeterPosition.y)
				RotateQuestFaceIfNeedBe(floor, exitOrientation);
			// The cell first gets OrientationToIndex + 1 and is then collapsed: a raw 1 or 3
			// (index 0 or 2) becomes 5, and any other value becomes 6. For index 1, 1 + 1 = 2
			// gives 6.
			noUpperWallGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] = OrientationToIndex(exitOrientation) + 1;
			if(noUpperWallGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] == 1 ||
				noUpperWallGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] == 3)
				noUpperWallGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] = 5;
			else
				noUpperWallGrid[(int)exitIncsPosition.x, (int)exitIncsPosition.y] = 6;
			exitPushType = 1;
		} else if(upperPassageProps.x >= 0) {
			room.auxArray = new UnityScript.Lang.Array();
			UnityScript.Lang.Array exitEntry = new UnityScript.Lang.Array();
			room.auxArray.Push(exitEntry);
			exitEntry.Push(2);
			// The eleven passage values follow the tag, so entry[1], entry[2] is the perimeter
			// tile, entry[3], entry[4] the passage position, entry[5] its orientation and entry[9]
			// the tile's outward orientation.
			for(int x1 = 0; x1 < upperPassagePushArray.length; x1++) {
				exitEntry.Push(upperPassagePushArray[x1]);
			}
			// Both ends of the passage get OrientationToIndex + 1, without the 5/6 collapse used
			// for kind 1.
			noUpperWallGrid[Convert.ToInt32(exitEntry[3]), Convert.ToInt32(exitEntry[4])] =
				OrientationToIndex(Convert.ToInt32(exitEntry[5])) + 1;
			noUpperWallGrid[Convert.ToInt32(exitEntry[1]), Convert.ToInt32(exitEntry[2])] =
				OrientationToIndex(Convert.ToInt32(exitEntry[9])) + 1;
			exitPushType = 2;
		} else if(chosenStairsProps.x >= 0) {
			room.auxArray = new UnityScript.Lang.Array();
			UnityScript.Lang.Array exitEntry = new UnityScript.Lang.Array();
			room.auxArray.Push(exitEntry);
			exitEntry.Push(3);
			for(int z4 = 0; z4 < upperStairsPushArray2.length; z4++) {
				exitEntry.Push(upperStairsPushArray2[z4]);
			}					
			exitPushType = 3;
		}
		
		Vector2 retPushType;
		// With no exit, the target results are not written to auxArray, though ancGrid marks made
		// for them remain.
		if(exitPushType == 0)
			retPushType = Vector2.zero;
		else {
			// The target entry is appended after the exit entry, at index 1. room.auxArray exists
			// here because a nonzero exitPushType means one of the branches above created it. The
			// target kind follows the same preference order and layouts as the exit.
			if(upperTargetPosition.x >= 0) {
				UnityScript.Lang.Array targetEntry = new UnityScript.Lang.Array();
				room.auxArray.Push(targetEntry);
				targetEntry.Push(1);
				targetEntry.Push(targetIncsPosition.x);
				targetEntry.Push(targetIncsPosition.y);
				targetEntry.Push(upperTargetPosition.x);
				targetEntry.Push(upperTargetPosition.y);
				targetEntry.Push(Mathf.Repeat(targetOrientation + 180, 360));
				targetEntry.Push(targetPerimeterPosition.x);
				targetEntry.Push(targetPerimeterPosition.y);
				if(currentQuestFacePosition.x == targetPerimeterPosition.x &&
					currentQuestFacePosition.y == targetPerimeterPosition.y)
					RotateQuestFaceIfNeedBe(floor, targetOrientation);
				noUpperWallGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = OrientationToIndex(targetOrientation) + 1;
				if(noUpperWallGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] == 1 ||
					noUpperWallGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] == 3)
					noUpperWallGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = 5;
				else
					noUpperWallGrid[(int)targetIncsPosition.x, (int)targetIncsPosition.y] = 6;					
				targetPushType = 1;
			} else if(chosenPassageProps.x >= 0) {
				UnityScript.Lang.Array targetEntry = new UnityScript.Lang.Array();
				room.auxArray.Push(targetEntry);
				targetEntry.Push(2);
				for(int x2 = 0; x2 < passagePushArray.length; x2++) {
					targetEntry.Push(passagePushArray[x2]);
				}
				noUpperWallGrid[Convert.ToInt32(targetEntry[3]), Convert.ToInt32(targetEntry[4])] =
					OrientationToIndex(Convert.ToInt32(targetEntry[5])) + 1;
				noUpperWallGrid[Convert.ToInt32(targetEntry[1]), Convert.ToInt32(targetEntry[2])] =
					OrientationToIndex(Convert.ToInt32(targetEntry[9])) + 1;
				targetPushType = 2;
			} else if(chosenUpperStairsProps.x >= 0) {
				UnityScript.Lang.Array targetEntry = new UnityScript.Lang.Array();
				room.auxArray.Push(targetEntry);
				targetEntry.Push(3);
				for(int z5 = 0; z5 < upperStairsPushArray.length; z5++) {
					targetEntry.Push(upperStairsPushArray[z5]);
				}				
				targetPushType = 3;
			}						
			// Example: an exit by upper passage and a target by corridor tile return (2, 1); an
			// exit with no target returns (kind, 0).
			retPushType = new Vector2(exitPushType, targetPushType);
		}
		return retPushType;
		
	}
}
