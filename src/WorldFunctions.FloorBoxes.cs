/*
 * Turns the floor grids into scene objects and sets per-cell rail flags. The ground-level grid is
 * covered with merged rectangles: solid cells get one floor collider per rectangle, and sunken
 * cells get one pit plane per rectangle plus four tiled walls. Separate passes randomly mark
 * rail-free directions in noRailGrid, then spawn cockroaches, cobwebs, mosses, spike rows, the
 * save console, the item hatch or prisoner chute, and stairs. The props come from shared lists and
 * position fields, and everything ends up under roomArchitecture. Untyped records are read by
 * property name through the reflection helpers at the end.
 */
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;
using System;

public partial class WorldFunctions : MonoBehaviour {
	/// <summary>
	/// Greedy rectangle cover, scanning row-major. Each unchecked cell starts a rectangle of its
	/// own kind (value &gt;= 0 or &lt; 0). The first axis is extended until a row breaks the run,
	/// and the second axis until the first cell of the other kind or an already covered cell. The
	/// covered cells are then marked so later scans skip them.
	/// </summary>
	public virtual void  ConstructFloorBoxesAndPits (Floor floor ){
		var i= 0;
		var j= 0;
		var k= 0;
		var l= 0;
		var m= 0;
		var n= 0;
		// Marks cells already covered by an earlier rectangle, so no cell gets two boxes or pits.
		var boxChecked= new bool[groundLevelGrid.GetLength (0), groundLevelGrid.GetLength (1)];
		var correctlySized= false;
		var rowsDone= false;
		var position= new Vector3 ();
		var partPrefab= null as GameObject;
		var newPart= null as GameObject;
		var newHolder= new GameObject ();
		newHolder.transform.parent = roomArchitecture;
		newHolder.transform.localScale = Vector3.one;
		newHolder.name = "FloorBoxes_and_Pits";
		var pitHolder= null as GameObject;
		var wallBlocks= new MaterialPropertyBlock[5];
		// A temporary wall instance supplies the prefab renderer's current properties, so each
		// block starts from those values. Only the texture tiling is then changed.
		newPart = Instantiate (floor.type.specialFloorPlane[12], Vector3.zero, Quaternion.identity) as GameObject;
		for (var w = 0; w < 5; w++) {
			wallBlocks[w] = new MaterialPropertyBlock ();
			newPart.GetComponent<Renderer> ().GetPropertyBlock (wallBlocks[w]);
			// Block w tiles the texture 1 + w times along x, so a wall spanning 3 cells uses block
			// 2 and repeats the texture 3 times instead of stretching it.
			wallBlocks[w].SetVector ("_MainTex_ST", new Vector4 (1 + w, 1, 1, 1));
			wallBlocks[w].SetVector ("_Bump_ST", new Vector4 (1 + w, 1, 1, 1));
		}
		Destroy (newPart);
		for (i = 0; i < groundLevelGrid.GetLength (0); i++) {
			for (j = 0; j < groundLevelGrid.GetLength (1); j++) {
				if (boxChecked[i, j]) {
					continue;
				}
				if (groundLevelGrid[i, j] >= 0) {
					partPrefab = floor.type.specialFloorPlane[10];
					correctlySized = false;
					m = groundLevelGrid.GetLength (0);
					n = groundLevelGrid.GetLength (1);
					rowsDone = false;
					// m and n start at the grid bounds and shrink to the first blocking row and
					// column. Example: row i is solid for 3 cells and then blocked, so n becomes j
					// + 3. A later row blocked at j + 1 sets m to that row and ends the loop.
					for (k = i; k < m && !rowsDone; k++) {
						for (l = j; l < n; l++) {
							if (groundLevelGrid[k, l] < 0 || boxChecked[k, l]) {
								if (correctlySized) {
									m = k;
								}
								else {
									n = l;
									correctlySized = true;
									if (n == j) {
										m = k;
										rowsDone = true;
									}
								}
								break;
							}
						}
					}
					// Converts the end indices into a height and width of at least 1 that stay
					// inside the grid.
					m = Mathf.Clamp (m - i, 1, groundLevelGrid.GetLength (0) - i);
					n = Mathf.Clamp (n - j, 1, groundLevelGrid.GetLength (1) - j);
					// Centres the box on its rectangle: with m = 3 the centre is at i + 1, in
					// world units scaled by boxSize and offset by dungeonOrigin. The box sits one
					// level down, at y = -1.
					position = new Vector3 (i + (m - 1) / 2f, -1, j + (n - 1) / 2f) * FloatPropertyOf (globalGameControls, "boxSize") + dungeonOrigin.position;
					newPart = Instantiate (partPrefab, position, Quaternion.identity) as GameObject;

					var size = newPart.GetComponent<BoxCollider> ().size;
					// Sizes the collider at 100 units per covered cell on each axis, rather than
					// scaling the transform.
					size.x = 100 * m;
					newPart.GetComponent<BoxCollider> ().size = size;
					size = newPart.GetComponent<BoxCollider> ().size;
					size.z = 100 * n;
					newPart.GetComponent<BoxCollider> ().size = size;

					newPart.name = "floorBox_" + i + "," + j;
					newPart.transform.parent = newHolder.transform;
				}
				else {
					// Each pit gets its own holder so that the plane and its four walls stay
					// grouped.
					pitHolder = new GameObject ();
					pitHolder.transform.parent = newHolder.transform;
					pitHolder.name = "pit_" + i + "," + j;

					partPrefab = floor.type.specialFloorPlane[11];
					correctlySized = false;
					m = groundLevelGrid.GetLength (0);
					n = groundLevelGrid.GetLength (1);
					rowsDone = false;
					for (k = i; k < m && !rowsDone; k++) {
						for (l = j; l < n; l++) {
							if (groundLevelGrid[k, l] >= 0 || boxChecked[k, l]) {
								if (correctlySized) {
									m = k;
								}
								else {
									n = l;
									correctlySized = true;
									if (n == j) {
										m = k;
										rowsDone = true;
									}
								}
								break;
							}
						}
					}
					m = Mathf.Clamp (m - i, 1, groundLevelGrid.GetLength (0) - i);
					n = Mathf.Clamp (n - j, 1, groundLevelGrid.GetLength (1) - j);
					position = new Vector3 (i + (m - 1) / 2f, 0, j + (n - 1) / 2f) * FloatPropertyOf (globalGameControls, "boxSize") + dungeonOrigin.position;

					newPart = Instantiate (partPrefab, position, Quaternion.identity) as GameObject;
					// The pit plane is scaled to span the whole m by n rectangle.
					newPart.transform.localScale = new Vector3 (m, 1, n);
					newPart.transform.parent = pitHolder.transform;

					//the walls around the pit
					partPrefab = floor.type.specialFloorPlane[12];

					// Four walls are placed on the rectangle's edge cells: the far j edge, the far
					// i edge (90°), the near j edge (180°) and the near i edge (270°). Each is
					// scaled to the length of its side.
					position = new Vector3 (i + (m - 1) / 2f, 0, j + n - 1) * FloatPropertyOf (globalGameControls, "boxSize") + dungeonOrigin.position;

					newPart = Instantiate (partPrefab, position, Quaternion.identity) as GameObject;
					newPart.transform.localScale = new Vector3 (m, 1, 1);
					newPart.transform.parent = pitHolder.transform;
					// The block index is the side length minus 1, capped at the last block. Sides
					// of 5 or more cells therefore all tile 5 times.
					newPart.GetComponent<Renderer> ().SetPropertyBlock (wallBlocks[Mathf.Min (m - 1, wallBlocks.Length - 1)]);

					position = new Vector3 (i + m - 1, 0, j + (n - 1) / 2f) * FloatPropertyOf (globalGameControls, "boxSize") + dungeonOrigin.position;

					newPart = Instantiate (partPrefab, position, Quaternion.Euler (0, 90, 0)) as GameObject;
					newPart.transform.localScale = new Vector3 (n, 1, 1);
					newPart.transform.parent = pitHolder.transform;
					newPart.GetComponent<Renderer> ().SetPropertyBlock (wallBlocks[Mathf.Min (n - 1, wallBlocks.Length - 1)]);

					position = new Vector3 (i + (m - 1) / 2f, 0, j) * FloatPropertyOf (globalGameControls, "boxSize") + dungeonOrigin.position;

					newPart = Instantiate (partPrefab, position, Quaternion.Euler (0, 180, 0)) as GameObject;
					newPart.transform.localScale = new Vector3 (m, 1, 1);
					newPart.transform.parent = pitHolder.transform;
					newPart.GetComponent<Renderer> ().SetPropertyBlock (wallBlocks[Mathf.Min (m - 1, wallBlocks.Length - 1)]);

					position = new Vector3 (i, 0, j + (n - 1) / 2f) * FloatPropertyOf (globalGameControls, "boxSize") + dungeonOrigin.position;

					newPart = Instantiate (partPrefab, position, Quaternion.Euler (0, 270, 0)) as GameObject;
					newPart.transform.localScale = new Vector3 (n, 1, 1);
					newPart.transform.parent = pitHolder.transform;
					newPart.GetComponent<Renderer> ().SetPropertyBlock (wallBlocks[Mathf.Min (n - 1, wallBlocks.Length - 1)]);
				}

				// Runs for both boxes and pits, and uses the clamped m and n as sizes.
				for (k = i; k < m + i; k++) {
					for (l = j; l < n + j; l++) {
						boxChecked[k, l] = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Bit dir (0 to 3) of a cell's ushort flags says whether the rail on that side is left out.
	/// </summary>
	public virtual bool  GetNoRailGridAt (int x,int y,int dir ) => (((!((noRailGrid[x, y] & 1 << dir) == 0)) ? (1) : (0)) != 0);
	
	
	public virtual void  SetNoRailGridAt (int x,int y,int dir ) => noRailGrid[x, y] = (ushort)(noRailGrid[x, y] | 1 << dir);
	
	
	public virtual void  ClearNoRailGridAt (int x,int y,int dir ) => noRailGrid[x, y] = (ushort)(noRailGrid[x, y] & ~(1 << dir));
	
	
	/// <summary>
	/// Only cells where floor.grid is 3 are considered. Below-ground cells in Chasms or BubbleRoom
	/// rooms use chasmsNoRailRate, and other below-ground cells use noRailRate. Ground-level cells
	/// are affected only in MasterRoom or BubbleRoom rooms, using noRailRateMR. Each of the four
	/// directions is rolled on its own. With a rate of 0.25, about one side in four loses its rail.
	/// </summary>
	public virtual void  SetNoRailGrid (Floor floor ){
		var i= 0;
		var j= 0;
		var k= 0;
		for (i = 0; i < noRailGrid.GetLength (0); i++) {
			for (j = 0; j < noRailGrid.GetLength (1); j++) {
				if (floor.grid[i, j] == 3) {
					if (groundLevelGrid[i, j] < 0) {
						if ((floor.rooms[floor.indexGrid[i, j]].detailType.architectureType == ArchitectureType.Chasms || floor.rooms[floor.indexGrid[i, j]].detailType.architectureType == ArchitectureType.BubbleRoom)) {
							for (k = 0; k < 4; k++) {
								if (UnityEngine.Random.value < FloatPropertyOf (globalGameControls, "chasmsNoRailRate")) {
									SetNoRailGridAt(i, j, k);
								}
							}
						} else {
							for (k = 0; k < 4; k++) {
								if (UnityEngine.Random.value < FloatPropertyOf (globalGameControls, "noRailRate")) {
									SetNoRailGridAt(i, j, k);
								}
							}
						}
					} else {
						if ((floor.rooms[floor.indexGrid[i, j]].detailType.architectureType == ArchitectureType.MasterRoom || floor.rooms[floor.indexGrid[i, j]].detailType.architectureType == ArchitectureType.BubbleRoom)) {
							for (k = 0; k < 4; k++) {
								if (UnityEngine.Random.value < FloatPropertyOf (globalGameControls, "noRailRateMR")) {
									SetNoRailGridAt(i, j, k);
								}
							}
						}
					}
				}
			}
		}
	}
	
	
	public virtual void  ConstructAllCockroaches (){
		// An empty list only prints a message, and no holder object is created.
		if (currentCockroaches.length == 0) { MonoBehaviour.print ("No cockroaches to construct."); return; }
		var newHolder1 = new GameObject ();
		newHolder1.transform.parent = roomArchitecture;
		newHolder1.name = "Cockroaches";
		
		var cockroach = null as GameObject;
		var cInfo = Vector4.zero;
		for (var i = 0; i < currentCockroaches.length; i++) {
			// Each entry packs the cell in x and y and the constraint pair in z and w.
			cInfo = (Vector4)currentCockroaches[i];
			// The cockroach is placed at the cell's ground level through P.
			cockroach = Instantiate (cockroachForTilePrefab, P ((int)cInfo.x, (int)cInfo.y, groundLevelGrid[(int)cInfo.x, (int)cInfo.y]), Quaternion.identity) as GameObject;
			cockroach.transform.parent = newHolder1.transform;
			cockroach.name = "cockroach at " + cInfo.x + "," + cInfo.y;
			cockroach.GetComponent<ConstraintsHolder> ().constraints = new Vector2 (cInfo.z, cInfo.w); 
		}
	}
	
	
	public virtual void  ConstructAllExtraCobwebs (Floor floor ){
		
		if (currentExtraCobwebs.length == 0) return;
		
		var newCobweb = null as GameObject;
		var position = Vector3.zero;
		
		//construct ONE holder to put everything under; otherwise, the hierarchy gets really outta hand.
		var newHolder1 = new GameObject ();
		newHolder1.name = "Extra_Cobwebs";
		newHolder1.transform.parent = roomArchitecture;
		newHolder1.transform.localScale = Vector3.one;
		
		for (var i =0; i < currentExtraCobwebs.length; i++) {
			var cobweb = currentExtraCobwebs[i];
			// The prefab is chosen by offset 2 plus the entry's w. z gives the yaw in degrees.
			newCobweb = floor.type.addEnvFeaturePrefabs[2 + IntPropertyOf (cobweb, "w")];
			position = P (IntPropertyOf (cobweb, "x"), IntPropertyOf (cobweb, "y"), 
					groundLevelGrid[IntPropertyOf (cobweb, "x"), IntPropertyOf (cobweb, "y")]);
			newCobweb = Instantiate (newCobweb, position, Quaternion.Euler (0, FloatPropertyOf (cobweb, "z"), 0)) as GameObject;
			newCobweb.transform.parent = newHolder1.transform;
		}
	}
	
	
	public virtual void  ConstructAllMosses (){
		if (currentMagicMosses.length == 0) { MonoBehaviour.print ("No mosses to construct."); return; }
		// One property block per moss is created, at the same index as the MagicMoss_i object
		// name. The array is replaced on each call.
		magicMossReferenceMPBs = new MaterialPropertyBlock[currentMagicMosses.length];
		var newMoss = null as GameObject;
		var motherRenderer = magicMossMotherRenderer;
		var mmPrefab = magicMossPrefab;
		
		//construct ONE holder to put everything under; otherwise, the hierarchy gets really outta hand.
		var newHolder1 = new GameObject ();
		newHolder1.name = "Magic_Mosses";
		newHolder1.transform.parent = roomArchitecture;
		newHolder1.transform.localScale = Vector3.one;
		
		for (var i = 0; i < currentMagicMosses.length; i++) {
			var moss = currentMagicMosses[i];
			// The prefab and source renderer are chosen in order: small mosses first, then floor
			// type index 2, then the default pair.
			if (BoolPropertyOf (moss, "isSmall")) {
				motherRenderer = magicMossMotherRendererSmall; 
				mmPrefab = magicMossPrefabSmall; 
			} else if (activeFloor.typeIndex == 2) {
				motherRenderer = magicMossMotherRendererMM;
				mmPrefab = magicMossPrefabMM;
			} else {
				motherRenderer = magicMossMotherRenderer;
				mmPrefab = magicMossPrefab;
			}
			magicMossReferenceMPBs[i] = new MaterialPropertyBlock();
			motherRenderer.GetPropertyBlock (magicMossReferenceMPBs[i]);
			magicMossReferenceMPBs[i].SetTexture ("_SupercutoffTex", 
				magicMossSuperalphas[IntPropertyOf (moss, "superalphaIndex")]);
			// The same uV tiling is used for both the alpha and bump textures.
			magicMossReferenceMPBs[i].SetVector ("_AlphaTex_ST", (Vector4)PropertyOf (moss, "uV"));
			magicMossReferenceMPBs[i].SetVector ("_Bump_ST", (Vector4)PropertyOf (moss, "uV"));
			if (BoolPropertyOf (moss, "isSmall")) {
				magicMossReferenceMPBs[i].SetFloat ("_StructCutoff", FloatPropertyOf (moss, "structTexCutoff"));
				// Maps structTexCutoff linearly from the smallMossCOMinMax range: a cutoff at the
				// minimum gives 0.9943, and one at the maximum gives 0.99. The midpoint gives
				// 0.99215.
				magicMossReferenceMPBs[i].SetFloat ("_Distance", 
					0.9943f - 0.0043f * ((FloatPropertyOf (moss, "structTexCutoff") - smallMossCOMinMax.x) / 
					(smallMossCOMinMax.y - smallMossCOMinMax.x)));
			}
			newMoss = Instantiate (mmPrefab, (Vector3)PropertyOf (moss, "position"), (Quaternion)PropertyOf (moss, "rotation")) as GameObject;
			newMoss.name = "MagicMoss_" + i;
			newMoss.transform.parent = newHolder1.transform;
			if (BoolPropertyOf (moss, "isSmall")) {
				// Small mosses are forced to unit local scale after parenting.
				newMoss.transform.localScale = Vector3.one;
				newMoss.name = "MagicMoss_" + i + "_(small)";
			}
			newMoss.GetComponent<MagicMossMaker> ().Set (FloatPropertyOf (moss, "subRotation"),
				magicMossReferenceMPBs[i]);
		}
	}
	
	
	/// <summary>
	/// r holds the start cell in x and y, the direction code in z and the tile count in w. The
	/// tiles step one cell at a time along DirectionIncs.
	/// </summary>
	public virtual void  ConstructSpikesTileRow (Vector4 r ){
		var sprikes = worldArrays.floorTypes[1].roomDetailTypes[5].additionalPrefabs[18];
		var directionInc = DirectionIncs ((int)r.z);
		var position = Vector3.zero;
		var newPart = null as GameObject;
		for (var i = 0; i < r.w; i++) {
			position = P ((int)(r.x + directionInc[0] * i), (int)(r.y + directionInc[1] * i), 
					groundLevelGrid[(int)(r.x + directionInc[0] * i), (int)(r.y + directionInc[1] * i)]);
			newPart = Instantiate (sprikes, position, Quaternion.identity) as GameObject;
			newPart.transform.parent = roomArchitecture;
			// Repeat with period 4.5 numbers the tiles 1 to 5 for i = 0 to 4, then 1 to 4 for i =
			// 5 to 8. It starts again at 1 for i = 9, so the pattern repeats every 9 tiles.
			newPart.GetComponent<PointToChild> ().thing.GetComponent<FloorSpikes> ().numberInSet = (int)Mathf.Repeat ((float)i, 4.5f) + 1;
		}
	}
	
	
	public virtual void  ConstructSavegameConsole (Floor floor ){
		// savePos gives the cell in x and y and the yaw in z.
		var position = P ((int)floor.savePos.x, (int)floor.savePos.y, 
				groundLevelGrid[(int)floor.savePos.x, (int)floor.savePos.y]);
		var rotation = Quaternion.Euler (0, floor.savePos.z, 0);
		var newPart = Instantiate (floor.type.saveConsole, position, rotation) as GameObject;
		newPart.transform.parent = roomArchitecture;
	}	
	
	
	public virtual void  ConstructItemHatch (Floor floor ){
		// A negative x means there is no item hatch. The prisoner chute is then built instead, but
		// only if its own x is non-negative.
		if (currentItemHatchPos.x >= 0) {
			var position = P ((int)currentItemHatchPos.x, (int)currentItemHatchPos.y, 
					groundLevelGrid[(int)currentItemHatchPos.x, (int)currentItemHatchPos.y]);
			var rotation = Quaternion.Euler (0, currentItemHatchPos.z, 0);
			var newPart = Instantiate (floor.type.itemHatchPrefab, position, rotation) as GameObject;
			newPart.transform.parent = roomArchitecture;
			// Hint 18 not yet seen by the active character: a hint collider is added at the hatch.
			if (!HintSeen (18)) {
				newPart = Instantiate (itemHatchHintCollPrefab, position, Quaternion.identity) as GameObject;
				newPart.transform.parent = roomArchitecture;
			}
		} else if (currentPrisonerChutePos.x >= 0) {
			ConstructPrisonerChute (floor);
		}
	}
	
	
	public virtual void  ConstructPrisonerChute (Floor floor ){
		// The chute is placed at height level 0, not at the cell's ground level.
		var position = P ((int)currentPrisonerChutePos.x, (int)currentPrisonerChutePos.y, 0);
		var rotation = Quaternion.Euler (0, currentPrisonerChutePos.z, 0);
		var newPart = Instantiate (floor.type.addEnvFeaturePrefabs[8], position, rotation) as GameObject;
		newPart.transform.parent = roomArchitecture;
		if (!HintSeen (20)) {
			newPart = Instantiate (prisonerChuteHintCollPrefab, position, Quaternion.identity) as GameObject;
			newPart.transform.parent = roomArchitecture;
		}
	}
	
	
	public virtual void  ConstructStairs (Floor floor ,int x ,int y ){ //sees if this position in slopeGrid should be stairs, and if so, builds it
		if (slopeGrid[x, y] == 0) return;
		// A value of 0 means no slope, and 10 and 11 are skipped here. Values 1 to 4 select a yaw
		// of 0, 90, 180 or 270 degrees. Any other value keeps the all-zero default quaternion.
		if (slopeGrid[x, y] == 10 || slopeGrid[x, y] == 11) return;
		
		var newStairs = floor.type.stairs;
		
		var position = P (x, y, groundLevelGrid[x, y]);
		
		var rotation = default(Quaternion);
		
		if (slopeGrid[x, y] == 1) { rotation = Quaternion.identity; }
		else if (slopeGrid[x, y] == 2) { rotation = Quaternion.Euler (0, 90, 0); }
		else if (slopeGrid[x, y] == 3) { rotation = Quaternion.Euler (0, 180, 0); }
		else if (slopeGrid[x, y] == 4) { rotation = Quaternion.Euler (0, 270, 0); }
		
		var newPart = Instantiate (newStairs, position, rotation) as GameObject;
		newPart.transform.parent = roomArchitecture;
	}
	
	
	/// <summary>
	/// Looks up a member by name at runtime, so a misspelled name is only noticed when the code
	/// runs.
	/// </summary>
	object PropertyOf (object target, string name ){
		return UnityRuntimeServices.GetProperty (target, name);
	}
	
	int IntPropertyOf (object target, string name ){
		return Convert.ToInt32 (PropertyOf (target, name));
	}
	
	float FloatPropertyOf (object target, string name ){
		return Convert.ToSingle (PropertyOf (target, name));
	}
	
	bool BoolPropertyOf (object target, string name ){
		return Convert.ToBoolean (PropertyOf (target, name));
	}
	
	bool HintSeen (int index ){
		// Reads the active character's hintsSeen list and converts the entry at index to a bool.
		// Each hint is identified by its list position.
		var hintsSeen = PropertyOf (PropertyOf (characterData, "activeCharacter"), "hintsSeen") as System.Collections.IList;
		return Convert.ToBoolean (hintsSeen[index]);
	}
}
