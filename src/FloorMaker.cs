/*
 * Builds per-tile MaterialPropertyBlocks for a floor grid and can spawn one plane per tile to
 * preview them. Set fills mPBIndexGrid with an index into matPropBlocks for every tile. For floor
 * type 2 it paints carpet pieces from seven fixed blocks and returns. Otherwise it rolls random
 * wall-alpha bitmasks from Perlin noise, makes neighbouring tiles agree on shared bits, and builds
 * one block per distinct mask. GetMPBForTile, HasMPBForTile and MakeFloorPlanes read those two
 * fields, so Set must run first; Update drives a test run on a blank 21 by 21 grid when doIt is
 * ticked.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class FloorMaker : MonoBehaviour
{
	public bool doIt;
	public WorldFunctions wF;
	public AnimationCurve curve;
	public Transform parentTransform;
	
	/// <summary>
	/// Raised by Update for a single call of Set, which uses a blank grid in its place and lowers
	/// it again at the end.
	/// </summary>
	private bool testMode;
	/// <summary>
	/// Shared block table; tiles refer to it only by index through mPBIndexGrid.
	/// </summary>
	private MaterialPropertyBlock[] matPropBlocks;
	/// <summary>
	/// Same size as the input grid, one entry per tile, each value an index into matPropBlocks.
	/// </summary>
	private ushort[,] mPBIndexGrid;
	
	public Texture2D[] middleAlphasDungeon;
	public Texture2D[] middleAlphasFancy;
	public Texture2D[] nWSWAlphasDungeon;
	public Texture2D[] nWSWAlphasFancy;
	public Texture2D[] mMTexBump;
	public Texture2D[] mMTex;
	
	/// <summary>
	/// Chance, tested against Random.value, that an eligible corridor tile starts a carpet.
	/// </summary>
	public float corridorCarpetRate = 0.2f;
	public float masterRoomCarpetRate = 1f;
	/// <summary>
	/// Used as the exclusive upper bound of Random.Range, so the default 5 yields lengths 3 or 4.
	/// </summary>
	public int carpetMaxLength = 5;
	/// <summary>
	/// Chosen by floor.typeIndex outside test mode; its current property block is the base copied
	/// into every generated block.
	/// </summary>
	public Renderer[] motherRenderers;
	public GameObject masterPrefabDungeon;
	
	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
		if(doIt)
		{
			// Cleared first so each tick of the checkbox runs the test once.
			doIt = false;
			
			testMode = true;
			// testMode must be raised before this call: Set reads floor only outside test mode or
			// for tile codes 3 and 10, which the zeroed test grid never holds.
			Set(null, 10);
			MakeFloorPlanes(masterPrefabDungeon);
		}
	}

	public virtual void Set(Floor floor, int levels)
	{
		print("SETTING FLOOR");
		
		int i;
		
		int[,] inGrid = null;
		float wallBoost = 0f;
		Renderer motherRenderer = motherRenderers[0];
		Texture2D[] middleAlphasToUse = null;
		Texture2D[] nWSWAlphasToUse = null;
		
		if(testMode)
		{
			// Zero-filled, so no tile counts as wall, cave or boss room; earlier preview planes
			// under parentTransform are destroyed.
			inGrid = new int[21, 21];
			foreach(Transform t in parentTransform)
				Destroy(t.gameObject);
			
			middleAlphasToUse = middleAlphasDungeon;
			nWSWAlphasToUse = nWSWAlphasDungeon;
		}
		else
		{
			motherRenderer = motherRenderers[floor.typeIndex];
			
			// Raises the lower clamp of the noise so tiles of this type keep at least 75% of their
			// levels set.
			if(floor.typeIndex == 1)
				wallBoost = 0.75f;
			
			// Seeding from the floor makes the noise offset, carpet rolls and bit picks repeat for
			// the same floor.
			Random.seed = floor.seed;
			inGrid = floor.grid;
			
			if(floor.typeIndex != 2)
			{
				if(floor.typeIndex == 0)
				{
					middleAlphasToUse = middleAlphasDungeon;
					nWSWAlphasToUse = nWSWAlphasDungeon;
				}
				else
				{
					middleAlphasToUse = middleAlphasFancy;
					nWSWAlphasToUse = nWSWAlphasFancy;
				}
			}
		}
		
		// Allocated fresh each call, so every entry starts at 0 before carpets or mask indices are
		// written.
		mPBIndexGrid = new ushort[inGrid.GetLength(0), inGrid.GetLength(1)];
		
		int[,] wallGrid = null;
		if(testMode)
			wallGrid = new int[22, 22];
		else
			wallGrid = new int[floor.grid.GetLength(0) + 1, floor.grid.GetLength(1) + 1];
		
		// Random shift into the Perlin field so different floors sample different noise.
		Vector2 offsetVector = new Vector2(Random.Range(0, 99999), Random.Range(0, 99999));
		int bitCarAdjust = (int)Mathf.Pow(2, levels);
		float[,] curveGrid = new float[wallGrid.GetLength(0), wallGrid.GetLength(1)];
		
		int r;
		int xCo;
		Array arr = new Array();
		
		float adjust;
		float wallMin;
		int curveSample;
		
		if(!testMode && floor.typeIndex == 2)
		{
			//GET MATERIAL PROPERTY BLOCKS
			matPropBlocks = new MaterialPropertyBlock[7];
			// Block 0 gets no textures, so tiles left at index 0 receive a plain block.
			for(i = 0; i < 7; i++)
				matPropBlocks[i] = new MaterialPropertyBlock();
			
			// Blocks 1 to 4 are carpet ends: 1 and 3 share a texture pair with 3 mirrored by a
			// negative V scale, 2 and 4 share another with 4 mirrored in U; 5 and 6 are middle
			// pieces.
			motherRenderer.GetPropertyBlock(matPropBlocks[1]);
			matPropBlocks[1].SetTexture("_MainTex2", mMTex[1]);
			matPropBlocks[1].SetTexture("_Bump2", mMTexBump[1]);
			
			motherRenderer.GetPropertyBlock(matPropBlocks[2]);
			matPropBlocks[2].SetTexture("_MainTex2", mMTex[0]);
			matPropBlocks[2].SetTexture("_Bump2", mMTexBump[0]);
			
			motherRenderer.GetPropertyBlock(matPropBlocks[3]);
			matPropBlocks[3].SetTexture("_MainTex2", mMTex[1]);
			matPropBlocks[3].SetTexture("_Bump2", mMTexBump[1]);
			matPropBlocks[3].SetVector("_MainTex2_ST", new Vector4(1, -1, 0, 0));
			
			motherRenderer.GetPropertyBlock(matPropBlocks[4]);
			matPropBlocks[4].SetTexture("_MainTex2", mMTex[0]);
			matPropBlocks[4].SetTexture("_Bump2", mMTexBump[0]);
			matPropBlocks[4].SetVector("_MainTex2_ST", new Vector4(-1, 1, 0, 0));
			
			motherRenderer.GetPropertyBlock(matPropBlocks[5]);
			matPropBlocks[5].SetTexture("_MainTex2", mMTex[3]);
			matPropBlocks[5].SetTexture("_Bump2", mMTexBump[3]);
			
			motherRenderer.GetPropertyBlock(matPropBlocks[6]);
			matPropBlocks[6].SetTexture("_MainTex2", mMTex[2]);
			matPropBlocks[6].SetTexture("_Bump2", mMTexBump[2]);
			
			int tentativeIndex = -1000;
			// Direction 0 is +y, 1 is +x, 2 is -y, 3 is -x; assigners gives the opposite
			// direction, so a carpet's far end uses the start piece of the reverse direction, e.g.
			// direction 0 ends in value 3.
			Vector2[] planeSeeker = new Vector2[]{ new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
			int[] assigners = new int[]{ 2, 3, 0, 1 };
			int assigner1 = 0;
			int assigner2 = 0;
			int successfullPlaneIndex = 0;
			int successfullCarpetLength = 0;
			for(i = 1; i < floor.grid.GetLength(0) - 1; i++)
			{
				for(r = 1; r < floor.grid.GetLength(1) - 1; r++)
				{
					// Tiles already covered by an earlier carpet are skipped.
					if(mPBIndexGrid[i, r] != 0)
						continue;
					
					// Values below -999 mark a tile that cannot hold carpet; any other value is
					// handed on to the neighbour checks.
					tentativeIndex = wF.CorridorTileWorksForCarpet(floor, i, r);
					if(tentativeIndex < -999)
						continue;
					
					successfullPlaneIndex = -1;
					// Takes the first direction, in planeSeeker order, whose neighbour still fits
					// and is unassigned.
					for(xCo = 0; xCo < 4 && successfullPlaneIndex == -1; xCo++)
						if(wF.CorridorTileStillWorksForCarpet(floor, (int)(i + planeSeeker[xCo].x), (int)(r + planeSeeker[xCo].y), tentativeIndex))
							if(mPBIndexGrid[(int)(i + planeSeeker[xCo].x), (int)(r + planeSeeker[xCo].y)] == 0)
							{
								successfullPlaneIndex = xCo;
								break;
							}
					
					if(successfullPlaneIndex == -1)
						continue;
					
					// The rate is rolled only after a direction is found, so it applies per
					// eligible tile.
					if(!(Random.value <= corridorCarpetRate))
						continue;
					
					// Even directions run along y and use middle block 5, odd ones along x use 6.
					if(successfullPlaneIndex % 2 == 0)
						assigner1 = 5;
					else
						assigner1 = 6;
					assigner2 = assigners[successfullPlaneIndex] + 1;
					
					// Start piece is direction + 1, one of blocks 1 to 4.
					mPBIndexGrid[i, r] = (ushort)(successfullPlaneIndex + 1);
					
					successfullCarpetLength = Random.Range(3, carpetMaxLength);
					// Each step marks tile xCo and the tile before it as middle; on a break xCo
					// stays at the first tile that does not fit.
					for(xCo = 2; xCo < successfullCarpetLength; xCo++)
						if(wF.CorridorTileStillWorksForCarpet(floor, (int)(i + (planeSeeker[successfullPlaneIndex].x * xCo)), (int)(r + (planeSeeker[successfullPlaneIndex].y * xCo)), tentativeIndex))
							if(mPBIndexGrid[(int)(i + (planeSeeker[successfullPlaneIndex].x * xCo)), (int)(r + (planeSeeker[successfullPlaneIndex].y * xCo))] == 0)
							{
								mPBIndexGrid[(int)(i + (planeSeeker[successfullPlaneIndex].x * xCo)), (int)(r + (planeSeeker[successfullPlaneIndex].y * xCo))] = (ushort)assigner1;
								mPBIndexGrid[(int)(i + (planeSeeker[successfullPlaneIndex].x * (xCo - 1))), (int)(r + (planeSeeker[successfullPlaneIndex].y * (xCo - 1)))] = (ushort)assigner1;
							} else
								break;
						else
							break;
					
					// Caps the last marked tile: with length 4 and all tiles free, steps 2 and 3
					// fill tiles 1 to 3 as middle, the loop ends at xCo 4 and tile 3 becomes the
					// cap. If step 2 fails the cap falls on tile 1, which the direction search
					// already checked.
					mPBIndexGrid[(int)(i + (planeSeeker[successfullPlaneIndex].x * (xCo - 1))), (int)(r + (planeSeeker[successfullPlaneIndex].y * (xCo - 1)))] = (ushort)assigner2;
				}
			}
			
			//MASTER CARPETS
			Vector2[] roomPlaneSeeker = new Vector2[]{ new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1) };
			int[,] jointGrid = null;
			int[,] checkGrid = null;
			int hallOffset;
			int u;
			Array availableCarpetDirection = new Array();
			// Master and bubble rooms test every tile inside their rectangle; library and study
			// rooms get fixed layouts from their aux values.
			for(i = 0; i < floor.rooms.Length; i++)
				if(floor.rooms[i].detailType.architectureType == ArchitectureType.MasterRoom || floor.rooms[i].detailType.architectureType == ArchitectureType.BubbleRoom)
					for(u = floor.rooms[i].originX; u < floor.rooms[i].originX + floor.rooms[i].sizeX; u++)
						for(r = floor.rooms[i].originY; r < floor.rooms[i].sizeY + floor.rooms[i].originY; r++)
						{
							if(mPBIndexGrid[u, r] != 0)
								continue;
							
							tentativeIndex = wF.MasterRoomTileWorksForCarpet(floor, floor.rooms[i], u, r);
							if(tentativeIndex < -999)
								continue;
							
							successfullPlaneIndex = -1;
							availableCarpetDirection.Clear();
							availableCarpetDirection = new Array();
							for(xCo = 0; xCo < 4 && successfullPlaneIndex == -1; xCo++)
								if(wF.MasterRoomTileStillWorksForCarpet(floor, floor.rooms[i], (int)(u + planeSeeker[xCo].x), (int)(r + planeSeeker[xCo].y), tentativeIndex))
									if(mPBIndexGrid[(int)(u + planeSeeker[xCo].x), (int)(r + planeSeeker[xCo].y)] == 0)
									{
										// The break keeps at most one direction in the list, the
										// first that fits, so the random pick below has a single
										// choice.
										availableCarpetDirection.Push(xCo);
										break;
									}
							if(availableCarpetDirection.length == 0)
								continue;
							
							// With the default rate of 1 every tile that found a direction gets a
							// carpet.
							if(!(Random.value <= masterRoomCarpetRate))
								continue;
							
							successfullPlaneIndex = (int)availableCarpetDirection[Random.Range(0, availableCarpetDirection.length)];
							if(successfullPlaneIndex % 2 == 0)
								assigner1 = 5;
							else
								assigner1 = 6;
							assigner2 = assigners[successfullPlaneIndex] + 1;
							
							mPBIndexGrid[u, r] = (ushort)(successfullPlaneIndex + 1);
							
							successfullCarpetLength = Random.Range(3, carpetMaxLength);
							for(xCo = 2; xCo < successfullCarpetLength; xCo++)
								if(wF.MasterRoomTileStillWorksForCarpet(floor, floor.rooms[i], (int)(u + (planeSeeker[successfullPlaneIndex].x * xCo)), (int)(r + (planeSeeker[successfullPlaneIndex].y * xCo)), tentativeIndex))
									if(mPBIndexGrid[(int)(u + (planeSeeker[successfullPlaneIndex].x * xCo)), (int)(r + (planeSeeker[successfullPlaneIndex].y * xCo))] == 0)
									{
										mPBIndexGrid[(int)(u + (planeSeeker[successfullPlaneIndex].x * xCo)), (int)(r + (planeSeeker[successfullPlaneIndex].y * xCo))] = (ushort)assigner1;
										mPBIndexGrid[(int)(u + (planeSeeker[successfullPlaneIndex].x * (xCo - 1))), (int)(r + (planeSeeker[successfullPlaneIndex].y * (xCo - 1)))] = (ushort)assigner1;
									} else
										break;
								else
									break;
							
							mPBIndexGrid[(int)(u + (planeSeeker[successfullPlaneIndex].x * (xCo - 1))), (int)(r + (planeSeeker[successfullPlaneIndex].y * (xCo - 1)))] = (ushort)assigner2;
						}
					else if(floor.rooms[i].detailType.architectureType == ArchitectureType.Library)
					{
						// Aux 0 equal to 1 lays runs along the first and last rows, ends 2 and 4
						// with 6 between, and, when sizeY is over 3, along the first and last
						// columns with 1, then 5, then 3 one row before the end.
						if(AuxValue(floor.rooms[i], 0) == 1)
						{
							mPBIndexGrid[floor.rooms[i].originX, floor.rooms[i].originY] = 2;
							mPBIndexGrid[floor.rooms[i].originX, floor.rooms[i].originY + floor.rooms[i].sizeY - 1] = 2;
							for(u = floor.rooms[i].originX + 1; u < floor.rooms[i].originX + floor.rooms[i].sizeX - 1; u++)
							{
								mPBIndexGrid[u, floor.rooms[i].originY] = 6;
								
								mPBIndexGrid[u, floor.rooms[i].originY + floor.rooms[i].sizeY - 1] = 6;
							}
							mPBIndexGrid[floor.rooms[i].originX + floor.rooms[i].sizeX - 1, floor.rooms[i].originY] = 4;
							mPBIndexGrid[floor.rooms[i].originX + floor.rooms[i].sizeX - 1, floor.rooms[i].originY + floor.rooms[i].sizeY - 1] = 4;
							
							if(floor.rooms[i].sizeY > 3)
							{
								mPBIndexGrid[floor.rooms[i].originX, floor.rooms[i].originY + 1] = 1;
								mPBIndexGrid[floor.rooms[i].originX + floor.rooms[i].sizeX - 1, floor.rooms[i].originY + 1] = 1;
								for(r = floor.rooms[i].originY + 2; r < floor.rooms[i].sizeY + floor.rooms[i].originY - 2; r++)
								{
									mPBIndexGrid[floor.rooms[i].originX, r] = 5;
									mPBIndexGrid[floor.rooms[i].originX + floor.rooms[i].sizeX - 1, r] = 5;
								}
								mPBIndexGrid[floor.rooms[i].originX, floor.rooms[i].originY + floor.rooms[i].sizeY - 2] = 3;
								mPBIndexGrid[floor.rooms[i].originX + floor.rooms[i].sizeX - 1, floor.rooms[i].originY + floor.rooms[i].sizeY - 2] = 3;
							}
						}
					}
					else if(floor.rooms[i].detailType.architectureType == ArchitectureType.Study)
					{
						jointGrid = new int[floor.rooms[i].sizeX, floor.rooms[i].sizeY];
						checkGrid = new int[floor.rooms[i].sizeX, floor.rooms[i].sizeY];
						// With aux 11 at 0, checkGrid first marks an aux 1 by aux 2 block walked
						// from the start chosen by aux 0 (0 to 3 are the corners, 4 starts one
						// tile in from the origin) in the matching roomPlaneSeeker direction; e.g.
						// aux 0, 2, 3 marks x origin to origin+1 and y origin to origin+2.
						if(AuxValue(floor.rooms[i], 11) == 0)
						{
							Vector2[] walkDirections = new Vector2[]{ new Vector2(floor.rooms[i].originX, floor.rooms[i].originY), new Vector2(floor.rooms[i].originX, floor.rooms[i].originY + floor.rooms[i].sizeY - 1), new Vector2(floor.rooms[i].originX + floor.rooms[i].sizeX - 1, floor.rooms[i].originY + floor.rooms[i].sizeY - 1), new Vector2(floor.rooms[i].originX + floor.rooms[i].sizeX - 1, floor.rooms[i].originY), new Vector2(floor.rooms[i].originX + 1, floor.rooms[i].originY + 1) };
							int callX = (int)roomPlaneSeeker[AuxValue(floor.rooms[i], 0)].x;
							int callY = (int)roomPlaneSeeker[AuxValue(floor.rooms[i], 0)].y;
							for(u = (int)walkDirections[AuxValue(floor.rooms[i], 0)].x; u != (int)walkDirections[AuxValue(floor.rooms[i], 0)].x + (AuxValue(floor.rooms[i], 1) * callX); u += callX)
								for(r = (int)walkDirections[AuxValue(floor.rooms[i], 0)].y; r != (int)walkDirections[AuxValue(floor.rooms[i], 0)].y + (AuxValue(floor.rooms[i], 2) * callY); r += callY)
									checkGrid[u - floor.rooms[i].originX, r - floor.rooms[i].originY] = 1;
							hallOffset = 0;
							// Every second column from originX gets a runner;
							// successfullCarpetLength holds that column's checkGrid value at row
							// 0, and the runner stops at the first row whose mark differs.
							for(u = floor.rooms[i].originX + hallOffset; u < floor.rooms[i].originX + floor.rooms[i].sizeX; u += 2)
							{
								successfullCarpetLength = checkGrid[u - floor.rooms[i].originX, 0];
								for(r = floor.rooms[i].originY + 1; r < floor.rooms[i].originY + floor.rooms[i].sizeY; r++)
								{
									mPBIndexGrid[u, r] = 5;
									mPBIndexGrid[u, r - 1] = 5;
									// On a change the current tile is cleared and the previous one
									// capped with 3, or also cleared when the run would be a
									// single tile.
									if(checkGrid[u - floor.rooms[i].originX, r - floor.rooms[i].originY] != successfullCarpetLength)
									{
										mPBIndexGrid[u, r] = 0;
										if(r > floor.rooms[i].originY + 1)
											mPBIndexGrid[u, r - 1] = 3;
										else
											mPBIndexGrid[u, r - 1] = 0;
										break;
									} else if(r == floor.rooms[i].originY + 1)
										mPBIndexGrid[u, r - 1] = 1;
								}
								// r reaches the room end only when no break happened, so the last
								// tile gets the end cap.
								if(r == floor.rooms[i].originY + floor.rooms[i].sizeY)
									mPBIndexGrid[u, r - 1] = 3;
							}
						}
						else
						{
							// Otherwise runners start one column in and cover each second column
							// over the full room height.
							hallOffset = 1;
							for(u = floor.rooms[i].originX + hallOffset; u < floor.rooms[i].originX + floor.rooms[i].sizeX; u += 2)
							{
								mPBIndexGrid[u, floor.rooms[i].originY] = 1;
								for(r = floor.rooms[i].originY + 1; r < floor.rooms[i].originY + floor.rooms[i].sizeY - 1; r++)
									mPBIndexGrid[u, r] = 5;
								mPBIndexGrid[u, floor.rooms[i].originY + floor.rooms[i].sizeY - 1] = 3;
							}
						}
					}
			// Type 2 ends here: the bit passes and mask blocks below never run, and matPropBlocks
			// keeps the seven carpet blocks.
			return;
		}
		else
			for(i = 0; i < wallGrid.GetLength(0); i++)
				for(r = 0; r < wallGrid.GetLength(1); r++)
				{
					wallMin = wallBoost;
					// Clamped reads let the extra row and column of wallGrid reuse the nearest
					// grid tile; tile code 4 lifts the minimum to 0.6.
					if(inGrid[Mathf.Clamp(i, 0, inGrid.GetLength(0) - 1), Mathf.Clamp(r, 0, inGrid.GetLength(1) - 1)] == 4)
						wallMin = Mathf.Max(0.6f, wallBoost);
					
					adjust = 1f;
					if(inGrid[Mathf.Clamp(i, 0, inGrid.GetLength(0) - 1), Mathf.Clamp(r, 0, inGrid.GetLength(1) - 1)] == 3)
					{
						if(floor.rooms[floor.indexGrid[Mathf.Clamp(i, 0, inGrid.GetLength(0) - 1), Mathf.Clamp(r, 0, inGrid.GetLength(1) - 1)]].detailType.architectureType == ArchitectureType.Cave)
							adjust = 0.2f; //DARKENING CAVES INSIDE
					} else if(inGrid[Mathf.Clamp(i, 0, inGrid.GetLength(0) - 1), Mathf.Clamp(r, 0, inGrid.GetLength(1) - 1)] == 10)
						if(floor.rooms[floor.indexGrid[Mathf.Clamp(i, 0, inGrid.GetLength(0) - 1), Mathf.Clamp(r, 0, inGrid.GetLength(1) - 1)]].detailType.specialRoomType == SpecialRoomType.SpiderBoss)
							adjust = 0.1f;
					
					curveGrid[i, r] = curve.Evaluate(Mathf.PerlinNoise((float)(i + offsetVector.x) / (float)(wallGrid.GetLength(0) * 0.1f), (float)(r + offsetVector.y) / (float)(wallGrid.GetLength(1) * 0.1f)));
					// Example with levels 10: a curve value of 0.37 gives 3.7, rounded to 4 bits;
					// on a code 4 tile the clamp lifts it to 0.6, so 6 bits; in a cave the cap of
					// 0.2 gives 2.
					curveSample = Mathf.RoundToInt(Mathf.Clamp(curveGrid[i, r], wallMin, adjust) * levels);
					
					// Picks curveSample distinct bit positions from 0 to levels-1 without
					// replacement.
					arr.Clear();
					for(xCo = 0; xCo < levels; xCo++)
						arr.Push(xCo);
					for(xCo = 0; xCo < curveSample; xCo++)
					{
						var re = Random.Range(0, arr.length);
						wallGrid[i, r] = wallGrid[i, r] | (1 << (int)arr[re]);
						arr.RemoveAt(re);
					}
				}
		
		int v;
		// Bits 16, 32, 64 and 128 are the four corners meeting between tiles (i,r), (i,r+1),
		// (i+1,r+1) and (i+1,r); three or more set makes all four set, otherwise all clear. Tiles
		// are changed in place, so later windows see earlier results.
		for(i = 0; i < wallGrid.GetLength(0)-1; i++)
			for(r = 0; r < wallGrid.GetLength(1)-1; r++)
			{
				v = 0;
				if((wallGrid[i, r] & 16) != 0)
					v++;
				if((wallGrid[i, r+1] & 32) != 0)
					v++;
				if((wallGrid[i+1, r+1] & 64) != 0)
					v++;
				if((wallGrid[i+1, r] & 128) != 0)
					v++;
				if(v > 2)
				{
					wallGrid[i, r] |= 16;
					wallGrid[i, r+1] |= 32;
					wallGrid[i+1, r+1] |= 64;
					wallGrid[i+1, r] |= 128;
				} else {
					wallGrid[i, r] &= ~16;
					wallGrid[i, r+1] &= ~32;
					wallGrid[i+1, r+1] &= ~64;
					wallGrid[i+1, r] &= ~128;
				}
			}
		
		for(i = 0; i < wallGrid.GetLength(0)-1; i++)
			for(r = 0; r < wallGrid.GetLength(1)-1; r++)
			{
				// Bit 1 of a tile and bit 4 of its +r neighbour describe one edge, as do bit 2 and
				// bit 8 of the +i neighbour; either being set makes both set, otherwise both
				// clear.
				if((((wallGrid[i, r+1] & 4) != 0) || ((wallGrid[i, r] & 1) != 0)))
				{
					wallGrid[i, r] |= 1;
					wallGrid[i, r+1] |= 4;
				}
				else
				{
					wallGrid[i, r] &= ~1;
					wallGrid[i, r+1] &= ~4;
				}
				if((((wallGrid[i+1, r] & 8) != 0) || ((wallGrid[i, r] & 2) != 0)))
				{
					wallGrid[i, r] |= 2;
					wallGrid[i+1, r] |= 8;
				}
				else
				{
					wallGrid[i, r] &= ~2;
					wallGrid[i+1, r] &= ~8;
				}
			}
		
		float sTi = Time.time;
		Array indexArr = new Array();
		// Replaces each tile's entry with the position of its mask in indexArr, adding masks in
		// first-seen order, e.g. masks 5, 9, 5 get 0, 1, 0; only the grid-sized part of wallGrid
		// is indexed.
		for(i = 0; i < mPBIndexGrid.GetLength(0); i++)
			for(r = 0; r < mPBIndexGrid.GetLength(1); r++)
			{
				for(xCo = 0; xCo < indexArr.length; xCo++)
					if((int)indexArr[xCo] == wallGrid[i, r])
					{
						mPBIndexGrid[i, r] = (ushort)xCo;
						break;
					}
				// xCo reaches the list length only when the search found no match.
				if(xCo >= indexArr.length)
				{
					indexArr.Push(wallGrid[i, r]);
					mPBIndexGrid[i, r] = (ushort)(indexArr.length - 1);
				}
			}

		matPropBlocks = new MaterialPropertyBlock[indexArr.length];
		int wallTemper = 0;
		for(xCo = 0; xCo < matPropBlocks.Length; xCo++)
		{
			matPropBlocks[xCo] = new MaterialPropertyBlock();
			motherRenderer.GetPropertyBlock(matPropBlocks[xCo]);
			// Bits 0 to 5 switch _UseAlpha1 to _UseAlpha6.
			for(r = 0; r < 6; r++)
			{
				if(((int)indexArr[xCo] & (1 << r)) != 0)
					wallTemper = 1;
				else wallTemper = 0;
				matPropBlocks[xCo].SetFloat("_UseAlpha"+(r+1), wallTemper);
			}
			
			// Bits 64 and 128 pick the _Alpha7 texture: both give entry 2, only 64 gives 0, only
			// 128 gives 1.
			if(((int)indexArr[xCo] & 64) != 0 && ((int)indexArr[xCo] & 128) != 0)
			{
				matPropBlocks[xCo].SetFloat("_UseAlpha7", 1);
				matPropBlocks[xCo].SetTexture("_Alpha7", nWSWAlphasToUse[2]);
			} else if(((int)indexArr[xCo] & 64) != 0)
			{
				matPropBlocks[xCo].SetFloat("_UseAlpha7", 1);
				matPropBlocks[xCo].SetTexture("_Alpha7", nWSWAlphasToUse[0]);
			} else if(((int)indexArr[xCo] & 128) != 0)
			{
				matPropBlocks[xCo].SetFloat("_UseAlpha7", 1);
				matPropBlocks[xCo].SetTexture("_Alpha7", nWSWAlphasToUse[1]);
			} else
				matPropBlocks[xCo].SetFloat("_UseAlpha7", 0);
			
			// Same choice for the middle alphas; bit 256 needs levels of at least 9 and bit 512 at
			// least 10.
			if(((int)indexArr[xCo] & 256) != 0 && ((int)indexArr[xCo] & 512) != 0)
			{
				matPropBlocks[xCo].SetFloat("_UseAlpha9", 1);
				matPropBlocks[xCo].SetTexture("_Alpha9", middleAlphasToUse[2]);
			} else if(((int)indexArr[xCo] & 256) != 0)
			{
				matPropBlocks[xCo].SetFloat("_UseAlpha9", 1);
				matPropBlocks[xCo].SetTexture("_Alpha9", middleAlphasToUse[0]);
			} else if(((int)indexArr[xCo] & 512) != 0)
			{
				matPropBlocks[xCo].SetFloat("_UseAlpha9", 1);
				matPropBlocks[xCo].SetTexture("_Alpha9", middleAlphasToUse[1]);
			} else
				matPropBlocks[xCo].SetFloat("_UseAlpha9", 0);
		}
		
		print("FLOOR SET");
		// Cleared so the next call reads a real floor.
		testMode = false;
	}

	private int AuxValue(Room room, int index)
	{
		// Treats the room's first aux entry as a list and converts the requested element to int.
		return System.Convert.ToInt32(((IList)room.auxArray[0])[index]);
	}

	public virtual MaterialPropertyBlock GetMPBForTile(int x, int y)
	{
		return matPropBlocks[mPBIndexGrid[x, y]];
	}
	
	public virtual bool HasMPBForTile(int x, int y)
	{
		// In the carpet path 0 means no carpet; in the mask path 0 is simply the mask of tile
		// (0,0).
		return mPBIndexGrid[x, y] > 0;
	}
	
	public virtual void MakeFloorPlanes (GameObject masterPrefab)
	{
		print("MAKING FLOOR PLANES");
		
		GameObject xp = null;
		int i = 0;
		int u = default(int);
		for(i = 0; i < mPBIndexGrid.GetLength(0); i++)
		{
			for(u = 0; u < mPBIndexGrid.GetLength(1); u++)
			{
				// Planes sit 100 units apart and become children of parentTransform, which a
				// test-mode Set clears.
				xp = (GameObject)Instantiate(masterPrefabDungeon, parentTransform.position + (new Vector3(i, 0, u) * 100f), Quaternion.identity);
				xp.transform.parent = parentTransform;
				((Renderer)xp.GetComponent(typeof(Renderer))).SetPropertyBlock(matPropBlocks[mPBIndexGrid[i, u]]);
			}
		}
		// After the loops i and u hold the grid sizes, so their product is the plane count.
		print("MADE "+(i*u)+ " FLOOR PLANES");
	}

	public virtual void Main ()
	{
	}
}
