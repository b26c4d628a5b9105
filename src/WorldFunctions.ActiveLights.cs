/*
 * Decides, from the player's position, which enemy markers to spawn and which corridor and room
 * lights to switch on or off, and converts between world positions and the dungeon grid. Each
 * culling pass compares squared distances with squared limits from globalGameControls. Inside an
 * inner radius the object is shown outright. Inside the outer radius it is shown only if a ray
 * from it toward the player first hits layer 9. Otherwise it is hidden. Rooms are switched through
 * EnableRoomLights and DisableRoomLights, which also set the room's active flag that the marker
 * pass reads. didTheseJustNow is allocated in SelectivelyDoRoomLights, so it must exist before any
 * EnableRoomLights call.
 */
using UnityEngine;
using System;

public partial class WorldFunctions : MonoBehaviour{
	
	public virtual void SelectivelyDoNMEMarkers ()
	{
		// The marker list shrinks during the loop, because each spawned marker is removed at index
		// i.
		for (int i = 0; i < unspawnedMarkers.length; i++) {
			// A marker with roomIndex 0 or below is never skipped here. A higher index is skipped
			// while its room is not active, so markers only spawn in lit rooms.
			if (((dynamic)unspawnedMarkers[i]).roomIndex > 0 && !activeFloor.rooms[((dynamic)unspawnedMarkers[i]).roomIndex].active)
				continue;
			// Squared distance is compared with squared limits to avoid a square root. With
			// nmeSpawnInvisDistance 10, the limit is 100, so a marker 8 units away (64) spawns
			// without a sight check.
			sqrLightDistance = (((dynamic)unspawnedMarkers[i]).position - playerTransform.position).sqrMagnitude;
			if(sqrLightDistance < Mathf.Pow(((dynamic)globalGameControls).nmeSpawnInvisDistance, 2)){
				// Born and dead markers become corpses, born living markers respawn through
				// SpawnBorn, and unborn markers are created fresh.
				if(((dynamic)unspawnedMarkers[i]).born)
					if(((dynamic)unspawnedMarkers[i]).dead)
						((dynamic)enemyFunctions).SpawnCorpse((WorldNMEMarker)unspawnedMarkers[i]);
					else
						((dynamic)enemyFunctions).SpawnBorn((WorldNMEMarker)unspawnedMarkers[i]);
				else
					((dynamic)enemyFunctions).CreateAndSpawn((WorldNMEMarker)unspawnedMarkers[i]);
				unspawnedMarkers.RemoveAt(i);
 			}
			else if(sqrLightDistance < Mathf.Pow(((dynamic)globalGameControls).nmeSpawnDistance, 2) && Physics.Raycast(((dynamic)unspawnedMarkers[i]).position, (playerTransform.position - ((dynamic)unspawnedMarkers[i]).position).normalized, out lightRayHit, ((dynamic)globalGameControls).nmeSpawnDistance, lightRayLayerMask) && lightRayHit.transform.gameObject.layer == 9){
				// Same three-way spawn choice as the inner-radius case, reached only when the ray
				// toward the player first hits layer 9.
				if(((dynamic)unspawnedMarkers[i]).born)
					if(((dynamic)unspawnedMarkers[i]).dead)
						((dynamic)enemyFunctions).SpawnCorpse((WorldNMEMarker)unspawnedMarkers[i]);
					else
						((dynamic)enemyFunctions).SpawnBorn((WorldNMEMarker)unspawnedMarkers[i]);
				else
					((dynamic)enemyFunctions).CreateAndSpawn((WorldNMEMarker)unspawnedMarkers[i]);
				unspawnedMarkers.RemoveAt(i);
			}	
		}
	}
	
	/// <summary>
	/// Deactivates every direct child of worldLights together with all of its descendants.
	/// </summary>
	public virtual void DisableAllLights(){
		foreach(var wol in worldLights.transform)
			(wol as Transform).gameObject.SetActiveRecursively(false);
	}
	
	public virtual void SelectivelyDoCLights ()
	{
		// This shared field is written again for every room by SelectivelyDoRoomLights.
		cLInvisDistMulti = 1;
		foreach(var cL in corridorLights){
			sqrLightDistance = ((cL as Transform).position - playerTransform.position).sqrMagnitude;
			// Corridor lights use their own inner radius, lightCullingInvisDistanceCorr. A light
			// outside the outer radius, or whose ray misses or first hits another layer, is turned
			// off.
			if(sqrLightDistance < Mathf.Pow(((dynamic)globalGameControls).lightCullingInvisDistanceCorr, 2))
				(cL as Transform).gameObject.SetActive(true);
			else if(sqrLightDistance < Mathf.Pow(((dynamic)globalGameControls).lightCullingDistance, 2))
				if(Physics.Raycast((cL as Transform).position, (playerTransform.position - (cL as Transform).position).normalized, out lightRayHit, (float)((dynamic)globalGameControls).lightCullingDistance, lightRayLayerMask))
					if(lightRayHit.transform.gameObject.layer == 9)
						(cL as Transform).gameObject.SetActive(true);
					else
						(cL as Transform).gameObject.SetActive(false);
				else
					(cL as Transform).gameObject.SetActive(false);
			else
				(cL as Transform).gameObject.SetActive(false);
		}
	}
	
	public virtual void SelectivelyDoRoomLights ()
	{
		int adjacents;
		int[] partnerDifferenceXY = new int[4];
		int[] adjacentsMapTiles = null;
		
		// The array is rebuilt on every call. EnableRoomLights marks each room it lights,
		// including combo partners, so partners already lit earlier in this pass are skipped.
		// Disabled rooms are never marked.
		didTheseJustNow = new bool[activeFloor.rooms.Length];
		for(var i = 0; i < activeFloor.rooms.Length; i ++){
			if(didTheseJustNow[i])
				continue;
			// If the player's cell holds 3 or 10 and this room is the player's room, the room and
			// its partners are lit with no distance test.
			if(((activeFloor.grid[(int)pGP.x, (int)pGP.y] == 3 || activeFloor.grid[(int)pGP.x, (int)pGP.y] == 10)) && (activeFloor.rooms[i] as Room).arrayIndex == playerRCIndex){
				EnableRoomLights((activeFloor.rooms[i] as Room), true);
				continue;
			}
			// Each flag marks a side of the room the player lies beyond: 0 past the top Y edge, 1
			// past the far X edge, 2 below originY, 3 left of originX.
			partnerDifferenceXY = new int[]{0,0,0,0};
			if(pGP.y > ((activeFloor.rooms[i] as Room).originY + ((activeFloor.rooms[i] as Room).sizeY - 1)))
				partnerDifferenceXY[0] = 1;
			if(pGP.x > ((activeFloor.rooms[i] as Room).originX + ((activeFloor.rooms[i] as Room).sizeX - 1)))
				partnerDifferenceXY[1] = 1;
			if(pGP.y < (activeFloor.rooms[i] as Room).originY)
				partnerDifferenceXY[2] = 1;
			if(pGP.x < (activeFloor.rooms[i] as Room).originX)
				partnerDifferenceXY[3] = 1;
			// Beyond two sides at once (diagonal) gives a multiplier of 0. The inner-radius test
			// then compares with 0 and can never pass, so only the ray test can light the room.
			if(partnerDifferenceXY[0]+partnerDifferenceXY[1]+partnerDifferenceXY[2]+partnerDifferenceXY[3] > 1)
				cLInvisDistMulti = 0;
			else{
				// Samples the mapTilesAux cell just outside each edge, in the player's row or
				// column. Example: originX 5 and sizeX 4 cover x 5 to 8, so a player at x 10 sets
				// flag 1 and samples mapTilesAux[9, pGP.y].
				adjacentsMapTiles = new int[]{mapTilesAux[(int)pGP.x, (activeFloor.rooms[i] as Room).originY + (activeFloor.rooms[i] as Room).sizeY], mapTilesAux[(activeFloor.rooms[i] as Room).originX + (activeFloor.rooms[i] as Room).sizeX, (int)pGP.y], mapTilesAux[(int)pGP.x, (activeFloor.rooms[i] as Room).originY-1], mapTilesAux[(activeFloor.rooms[i] as Room).originX-1, (int)pGP.y]};
				// With no flags set (the player is within the room's span on both axes), the
				// multiplier stays 0.
				cLInvisDistMulti = 0;
				for(adjacents = 0; adjacents < 4; adjacents ++)
					if(partnerDifferenceXY[adjacents] > 0 && adjacentsMapTiles[adjacents] < 0){
						// A negative tile just past the side the player is on restores the full
						// inner radius for this room.
						cLInvisDistMulti = 1;
						break;
					}
			}
			// Distance is measured to the room's middlePosition, so large rooms are judged by
			// their centre.
			sqrLightDistance = ((activeFloor.rooms[i] as Room).middlePosition - playerTransform.position).sqrMagnitude;
			if(sqrLightDistance < Mathf.Pow(((dynamic)globalGameControls).lightCullingInvisDistance * cLInvisDistMulti, 2))
				EnableRoomLights((activeFloor.rooms[i] as Room), true);
			else if(sqrLightDistance < Mathf.Pow(((dynamic)globalGameControls).lightCullingDistance, 2))
				if(Physics.Raycast((activeFloor.rooms[i] as Room).middlePosition, (playerTransform.position - (activeFloor.rooms[i] as Room).middlePosition).normalized, out lightRayHit, (float)((dynamic)globalGameControls).lightCullingDistance, lightRayLayerMask))
					if(lightRayHit.transform.gameObject.layer == 9)
						EnableRoomLights((activeFloor.rooms[i] as Room), true);
					else
						DisableRoomLights((activeFloor.rooms[i] as Room), true);
				else
					DisableRoomLights((activeFloor.rooms[i] as Room), true);
			else
				DisableRoomLights((activeFloor.rooms[i] as Room), true);
		}
	}
	
	/// <summary>
	/// Requires at least one entrance, because entrances[0] is read before the loop. Returns the
	/// best P result's x and y, with the squared distance packed into z.
	/// </summary>
	public virtual Vector3 FindClosestEntrance (Room room)
	{
		var lowestEntrance = 0;
		var foundEntrancePos = Vector3.zero;
		var xyEnt = P((int)((dynamic)room.entrances[0]).x, (int)((dynamic)room.entrances[0]).y, 0);
		var sqrDist = (xyEnt - playerTransform.position).sqrMagnitude;
		foundEntrancePos.x = xyEnt.x;
		foundEntrancePos.y = xyEnt.y;
		foundEntrancePos.z = sqrDist;
		// The loop starts at 0 and compares entrance 0 with itself. The strict less-than keeps the
		// earlier entrance on a tie.
		for(var i = 0; i < room.entrances.length; i++){
			xyEnt = P((int)((dynamic)room.entrances[i]).x, (int)((dynamic)room.entrances[i]).y, 0);
			sqrDist = (xyEnt - playerTransform.position).sqrMagnitude;
			if(sqrDist < (P((int)((dynamic)room.entrances[lowestEntrance]).x, (int)((dynamic)room.entrances[lowestEntrance]).y, 0) - playerTransform.position).sqrMagnitude){
				lowestEntrance = i;
				foundEntrancePos.x = xyEnt.x;
				foundEntrancePos.y = xyEnt.y;
				foundEntrancePos.z = sqrDist;
			}
		}
		return foundEntrancePos;
	}
	
	public virtual Vector4[] ClosestEntrances ()
	{
		var closestEntrances = new Vector4[activeFloor.rooms.Length];
		var foundEntrancePos = Vector3.zero;
		for(var i = 0; i < activeFloor.rooms.Length; i++){
			foundEntrancePos = FindClosestEntrance((activeFloor.rooms[i] as Room));
			closestEntrances[i].x = foundEntrancePos.x;
			closestEntrances[i].y = foundEntrancePos.y;
			closestEntrances[i].z = foundEntrancePos.z;
			// w keeps the room index, so the array can be sorted by z (squared distance) without
			// losing which room each entry belongs to.
			closestEntrances[i].w = i;
		}
		return closestEntrances;
	}	
	
	public virtual void EnableActiveLights (Vector2 position, bool isCorridor, int index)
	{
		// Only rooms are handled. For a corridor the call does nothing.
		if(!isCorridor){
			EnableRoomLights((activeFloor.rooms[index] as Room), true);
			EnableAdjacentLights((activeFloor.rooms[index] as Room));
		}
	}
	/// <summary>
	/// When comboPartnersToo is true, partners are lit with false so they do not recurse further.
	/// Rooms that list each other as partners therefore cannot recurse endlessly.
	/// </summary>
	public virtual void EnableRoomLights (Room room, bool comboPartnersToo)
	{
		// Throws if SelectivelyDoRoomLights has not yet allocated didTheseJustNow.
		didTheseJustNow[room.arrayIndex] = true;
		var rli = 0;
		for(rli = 0; rli < room.lightWOIs.length; rli++)
			(room.lightWOIs[rli] as WorldObjectInstance).gameObject.SetActive((true));
		room.active = true;
		// The room's switchoffables are shown while it is lit and its switchonables are hidden.
		// DisableRoomLights reverses both.
		room.switchoffables.SetActive(true);
		room.switchonables.SetActive(false);
		if(comboPartnersToo && room.comboPartners != null)
			for(rli = 0; rli < room.comboPartners.length; rli++)
				EnableRoomLights(activeFloor.rooms[(int)room.comboPartners[rli]], false);
	}
	
	public virtual void DisableRoomLights (Room room, bool comboPartnersToo)
	{
		// If any partner is the player's room, the method returns and this room stays lit.
		// Partners earlier in the list have already been switched off by then.
		if(comboPartnersToo && room.comboPartners != null)
			for(var q = 0; q < room.comboPartners.length; q++)
				if((int)room.comboPartners[q] == playerRCIndex)
					return;
				else
					DisableRoomLights(activeFloor.rooms[(int)room.comboPartners[q]], false);
		// Partner calls pass false, so they skip the player-room check and always switch off.
		for(var rli = 0; rli < room.lightWOIs.length; rli++)
			(room.lightWOIs[rli] as WorldObjectInstance).gameObject.SetActive((false));
		room.active = false;
		room.switchoffables.SetActive(false);
		room.switchonables.SetActive(true);
	}
	
	public virtual void EnableAdjacentLights (Room room)
	{
		for(var i = 0; i < room.adjacentRooms.length; i++)
			EnableRoomLights((room.adjacentRooms[i] as Room), true);
	}
	
	/// <summary>
	/// Only switches lights on. This file has no matching corridor switch-off.
	/// </summary>
	public virtual void EnableCorridorLights (Corridor corridor)
	{
		for(var i = 0; i < corridor.lightWOIs.length; i++)
			(corridor.lightWOIs[i] as WorldObjectInstance).gameObject.SetActive(true);
	}
	
	public virtual Vector3 PlayerGridPos ()
	{
		// Grid x comes from world x, grid y from world z, and grid z from world y. Example:
		// boxSize 4, origin x 0 and player x 11 give 2.75, which rounds to grid x 3.
		return new Vector3(Mathf.RoundToInt((playerTransform.position.x - dungeonOrigin.position.x) / ((dynamic)globalGameControls).boxSize), Mathf.RoundToInt((playerTransform.position.z - dungeonOrigin.position.z) / ((dynamic)globalGameControls).boxSize), Mathf.RoundToInt((playerTransform.position.y - dungeonOrigin.position.y) / ((dynamic)globalGameControls).boxSize));
	}
	public virtual Vector3 WorldToGrid (Vector3 pos)
	{
		return new Vector3(Mathf.RoundToInt((pos.x - dungeonOrigin.position.x) / ((dynamic)globalGameControls).boxSize), Mathf.RoundToInt((pos.z - dungeonOrigin.position.z) / ((dynamic)globalGameControls).boxSize), Mathf.RoundToInt((pos.y - dungeonOrigin.position.y) / ((dynamic)globalGameControls).boxSize));
	}
	
	public virtual float GetWorldGroundY (Vector3 pos)
	{
		var posInGridUnits = WorldToGrid (pos);
		// Clamping keeps out-of-bounds positions on the nearest edge cell, so the array reads
		// below stay in range.
		posInGridUnits.x = Mathf.Clamp(posInGridUnits.x, 0, activeFloor.grid.GetLength(0) - 1);
		posInGridUnits.y = Mathf.Clamp(posInGridUnits.y, 0, activeFloor.grid.GetLength(1) - 1);
		// Only cells holding 3 consult the room's own height data. All other cells fall through to
		// groundLevelGrid.
		if(activeFloor.grid[(int)posInGridUnits.x, (int)posInGridUnits.y] == 3){
			var curRoom = (activeFloor.rooms[activeFloor.indexGrid[(int)posInGridUnits.x, (int)posInGridUnits.y]] as Room);
			// The cell is parsed as a number, halved, scaled by boxSize, and lowered by half a
			// box. Example: cell value 4, boxSize 2 and origin y 0 give 4/2*2 + 0 - 1 = 3.
			if(curRoom.superMasterGrid != null)
				return (UnityScript.Lang.UnityBuiltins.parseFloat(curRoom.superMasterGrid[(int)(posInGridUnits.x - curRoom.comboSystemOriginX), (int)(posInGridUnits.y - curRoom.comboSystemOriginY)]) / 2) * ((dynamic)globalGameControls).boxSize + dungeonOrigin.position.y - (((dynamic)globalGameControls).boxSize * 0.5f);
			else if(curRoom.masterGrid != null)
				return (UnityScript.Lang.UnityBuiltins.parseFloat(curRoom.masterGrid[(int)(posInGridUnits.x - curRoom.originX), (int)(posInGridUnits.y - curRoom.originY)]) / 2) * ((dynamic)globalGameControls).boxSize  + dungeonOrigin.position.y - (((dynamic)globalGameControls).boxSize * 0.5f);
			else if(curRoom.detailType.architectureType == ArchitectureType.Library)
				if(((dynamic)curRoom.auxArray[0])[0] == 1)
					if(pos.y > (dungeonOrigin.position.y + (((dynamic)globalGameControls).boxSize * 0.5f))){
						// On the outer ring of tiles of such a room, a position above half a box
						// returns the upper level at origin y plus half a box.
						if(posInGridUnits.x == curRoom.originX || posInGridUnits.x == curRoom.originX + curRoom.sizeX - 1)
							return (((dynamic)globalGameControls).boxSize * 0.5f) + dungeonOrigin.position.y;
						else if(posInGridUnits.y == curRoom.originY || posInGridUnits.y == curRoom.originY + curRoom.sizeY - 1)
							return (((dynamic)globalGameControls).boxSize * 0.5f) + dungeonOrigin.position.y;
					}
		}
		// groundLevelGrid values are used unhalved, unlike masterGrid values.
		return groundLevelGrid[(int)posInGridUnits.x, (int)posInGridUnits.y] * ((dynamic)globalGameControls).boxSize + dungeonOrigin.position.y - (((dynamic)globalGameControls).boxSize * 0.5f);
	}
	
	public virtual Vector3 GetSnappedToGrid(Vector3 pos){
		var gridPos = WorldToGrid (pos);
		// Swaps grid y and z back to world order, returning the world position of the nearest
		// cell's centre. The result is not clamped to the floor.
		return new Vector3 (gridPos.x, gridPos.z, gridPos.y) * ((dynamic)globalGameControls).boxSize + dungeonOrigin.position;
	}
	
	public virtual Vector3 GetSnappedToGridGroundRoom (Vector3 pos, Vector3 dir)
	{
		var gridPos = WorldToGrid (pos);
		gridPos.x = Mathf.Clamp(gridPos.x, 0, activeFloor.grid.GetLength(0) - 1);
		gridPos.y = Mathf.Clamp(gridPos.y, 0, activeFloor.grid.GetLength(1) - 1);
		// If the clamped cell does not hold 3, the position is stepped back 50 units against dir
		// and regridded, without clamping this time.
		if(activeFloor.grid[(int)gridPos.x, (int)gridPos.y] != 3)
			gridPos = WorldToGrid(pos - dir * 50);
		gridPos = new Vector3 (gridPos.x, gridPos.z, gridPos.y) * ((dynamic)globalGameControls).boxSize + dungeonOrigin.position;
		// Raises the point by half a box above the ground height; GetWorldGroundY clamps the cell
		// again on its own.
		gridPos.y = GetWorldGroundY (gridPos) + (((dynamic)globalGameControls).boxSize * 0.5f);
		return gridPos;
	}
	
	public virtual Vector3 GetBomberTarget (Room room)
	{
		var possibleBombTargets = new UnityScript.Lang.Array();
		var j = 0;
		var k = 0;
		// Collects every cell of the room's rectangle that invalidBomberTargetGrid does not flag.
		for(j = room.originX; j < room.sizeX + room.originX; j ++)
			for(k = room.originY; k < room.sizeY + room.originY; k ++)
				if(!invalidBomberTargetGrid[j, k])
					possibleBombTargets.Push(P(j, k, 0));
		// Random.Range with int bounds excludes the upper bound, so the index is always valid. A
		// room with no valid cell yields Vector3.zero.
		return possibleBombTargets.length > 0 ? (Vector3)possibleBombTargets[UnityEngine.Random.Range(0,possibleBombTargets.length)] : Vector3.zero;
	}
}
