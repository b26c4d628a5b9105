/*
 * Picks enemy type indices from weighted (type, weight) Vector2 tables for floors and rooms,
 * records world object instances in room, corridor and floor lists, and runs the coroutines that
 * change floors or start a loaded world. The weighted pickers share one scheme: x holds the type
 * index and y the weight. Weights are summed from the last entry backwards until the random value
 * falls below the running total. A global fixed type overrides the floor and room pickers, and
 * with tiered spawning off those two pick uniformly over every premade type. Floor changes set
 * floorGenerated and floorLoaded as they progress.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class WorldFunctions : MonoBehaviour
{
	public virtual int GetRandomNMEType(Floor floor)
	{
		int result;

		if (globalGameControls.fixedNMEType >= 0)
		{
			result = globalGameControls.fixedNMEType;
		}
		else
		{
			float rnd = UnityEngine.Random.value;
	
			if (globalGameControls.tieredNMESpawn)
			{
				float cumulativeRnd = 0;

				// Walks backwards adding up weights. For example, with rates
				// (3,0.2),(5,0.3),(1,0.5) and rnd 0.6, the total is 0.5 at type 1, which is not
				// below 0.6. It then reaches 0.8 at type 5, so 5 is returned.
				for (int i = floor.nMESpawnRates.Length - 1; i >= 0; i--)
				{
					cumulativeRnd += floor.nMESpawnRates[i].y;

					if (rnd < cumulativeRnd)
					{
						return (int)floor.nMESpawnRates[i].x;
					}
				}
			}
			else
			{
				// Untiered spawning ignores the floor table and chooses uniformly among all
				// premade enemy types.
				return UnityEngine.Random.Range(0, enemyArrays.enemyTypesPremade.Length);
			}

			// Reached when the weights add up to no more than rnd, for instance a total of 0.9
			// with rnd 0.95; the first entry's type is then used.
			result = (int)floor.nMESpawnRates[0].x;
		}

		return result;
	}

	/// <summary>
	/// Same weighted pick as GetRandomNMEType, but per room; useThisArray, when given, replaces the
	/// room detail type's allowed table.
	/// </summary>
	public virtual int GetRandomNMETypeForRoom(Room room, Vector2[] useThisArray)
	{
		int result;

		if (globalGameControls.fixedNMEType >= 0)
		{
			result = globalGameControls.fixedNMEType;
		}
		else if (room.gameplayVariant == Variant.Chargers)
		{
			result = 7;
		}
		else
		{
			float rnd = UnityEngine.Random.value;
			Vector2[] allowedNMETypes = null;

			if (useThisArray != null)
			{
				allowedNMETypes = useThisArray;
			}
			else
			{
				allowedNMETypes = room.detailType.allowedNMETypes;
			}

			if (globalGameControls.tieredNMESpawn)
			{
				float cumulativeRnd = 0;

				for (int i = allowedNMETypes.Length - 1; i >= 0; i--)
				{
					cumulativeRnd += allowedNMETypes[i].y;

					if (rnd < cumulativeRnd)
					{
						return (int)allowedNMETypes[i].x;
					}
				}
			}
			else
			{
				return UnityEngine.Random.Range(0, enemyArrays.enemyTypesPremade.Length);
			}

			// An empty table gives the loop nothing to pick, so the room origin is printed and a
			// premade type is chosen uniformly instead.
			if (allowedNMETypes.Length == 0)
			{
				print(("NO POSSIBLE ENEMY TYPES IN ARRAY FOR ROOM AT ORIGIN " + new Vector2((float)room.originX, (float)room.originY)) + " <-------------------------------- LOOOOL");
				result = UnityEngine.Random.Range(0, enemyArrays.enemyTypesPremade.Length);
			}
			else
			{
				result = (int)allowedNMETypes[0].x;
			}
		}

		return result;
	}

	/// <summary>
	/// Keeps only the floor's shooter types, or its flying types when shooter is false, and
	/// rescales their weights to sum to one before the weighted draw. The fixed-type setting is not
	/// consulted here.
	/// </summary>
	public virtual int GetRandomSpecificNMEType(Floor floor, bool flying, bool shooter)
	{
		if (globalGameControls.tieredNMESpawn)
		{
			UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
			int i = default(int);

			i = 0;

			for (; i < floor.nMESpawnRates.Length; i++)
			{
				// shooter takes precedence: when it is set, flying is never checked, and when both
				// are false nothing is collected.
				if (shooter)
				{
					if (enemyArrays.enemyTypesPremade[UnityScript.Lang.UnityBuiltins.parseInt(floor.nMESpawnRates[i].x)].shooter)
					{
						arr.Push(floor.nMESpawnRates[i]);
					}
				}
				else if (flying && enemyArrays.enemyTypesPremade[UnityScript.Lang.UnityBuiltins.parseInt(floor.nMESpawnRates[i].x)].flying)
				{
					arr.Push(floor.nMESpawnRates[i]);
				}
			}

			float sum = 0;

			i = 0;

			for (; i < arr.length; i++)
			{
				sum += ((Vector2)arr[i]).y;
			}

			Vector2[] floorNMESpawnRates = new Vector2[arr.length];

			i = 0;

			// Each weight is divided by the filtered total; weights 2 and 6 become 0.25 and 0.75,
			// so the draw spans the whole range of Random.value.
			for (; i < arr.length; i++)
			{
				Vector2 spawnRate = (Vector2)arr[i];
				spawnRate.y = spawnRate.y / sum;
				arr[i] = spawnRate;
				floorNMESpawnRates[i] = spawnRate;
			}

			// Vector2YCompare sets the order, which decides which entry the backward walk reaches
			// first.
			System.Array.Sort(floorNMESpawnRates, new System.Comparison<Vector2>(this.Vector2YCompare));

			sum = 0;

			float rnd = UnityEngine.Random.value;

			i = floorNMESpawnRates.Length - 1;

			for (; i >= 0; i--)
			{
				sum += floorNMESpawnRates[i].y;

				if (rnd < sum)
				{
					return (int)floorNMESpawnRates[i].x;
				}
			}
		}
		else
		{
			// Without tiered spawning the flying and shooter flags are ignored and type 1 is
			// returned.
			return 1;
		}

		// Reached when the walk picks no filtered entry.
		return 0;
	}

	/// <summary>
	/// Builds an instance and appends it to the room's list; carriers get an empty subObjects array
	/// ready for child objects.
	/// </summary>
	public virtual void AddWorldObjectInstance(Room room, Vector3 position, Quaternion rotation, WorldObject worldObject, int wOIndex, bool universal, Vector2 gridPos, Vector3[] triggeredWOIs)
	{
		WorldObjectInstance wOInstance = new WorldObjectInstance();

		wOInstance.rotation = rotation;
		wOInstance.gridPos = gridPos;
		wOInstance.position = position;
		wOInstance.worldObject = worldObject;
		wOInstance.worldObjectIndex = wOIndex;
		wOInstance.sizeBracket = worldObject.sizeBracket;
		wOInstance.universal = universal;

		if (worldObject.carrier)
		{
			wOInstance.subObjects = new UnityScript.Lang.Array();
		}

		// The triggered entries are copied one by one into a new array, so later writes to the
		// caller's array do not reach the instance.
		if (triggeredWOIs != null)
		{
			wOInstance.triggeredWOIs = new Vector3[triggeredWOIs.Length];
			
			for (int i = 0; i < triggeredWOIs.Length; i++)
			{
				wOInstance.triggeredWOIs[i] = triggeredWOIs[i];
			}
		}

		room.worldObjectInstances.Push(wOInstance);
	}

	/// <summary>
	/// Only the transform and object references are set for lights; grid position, size bracket and
	/// the universal flag are not set here.
	/// </summary>
	public virtual void AddLightWOI(Room room, Vector3 position, Quaternion rotation, WorldObject worldObject, int wOIndex)
	{
		WorldObjectInstance wOInstance = new WorldObjectInstance();

		wOInstance.rotation = rotation;
		wOInstance.position = position;
		wOInstance.worldObject = worldObject;
		wOInstance.worldObjectIndex = wOIndex;
		room.lightWOIs.Push(wOInstance);
	}

	/// <summary>
	/// Corridor counterpart of AddWorldObjectInstance, without triggered entries.
	/// </summary>
	public virtual void AddWorldObjectInstanceToCorridor(Corridor corridor, Vector3 position, Quaternion rotation, WorldObject worldObject, int wOIndex, bool universal, Vector2 gridPos)
	{
		WorldObjectInstance wOInstance = new WorldObjectInstance();

		wOInstance.gridPos = gridPos;
		wOInstance.rotation = rotation;
		wOInstance.position = position;
		wOInstance.worldObject = worldObject;
		wOInstance.worldObjectIndex = wOIndex;
		wOInstance.sizeBracket = worldObject.sizeBracket;
		wOInstance.universal = universal;

		if (worldObject.carrier)
		{
			wOInstance.subObjects = new UnityScript.Lang.Array();
		}

		corridor.worldObjectInstances.Push(wOInstance);
	}

	public virtual void AddLightWOIToCorridor(Corridor corridor, Vector3 position, Quaternion rotation, WorldObject worldObject, int wOIndex)
	{
		WorldObjectInstance wOInstance = new WorldObjectInstance();

		wOInstance.rotation = rotation;
		wOInstance.position = position;
		wOInstance.worldObject = worldObject;
		wOInstance.worldObjectIndex = wOIndex;
		corridor.lightWOIs.Push(wOInstance);
	}

	/// <summary>
	/// Appends to the floor-wide corridor light list rather than to one corridor.
	/// </summary>
	public virtual void AddWorldObjectInstanceToCLights(Floor floor, Vector3 position, Quaternion rotation, WorldObject worldObject, int wOIndex)
	{
		WorldObjectInstance wOInstance = new WorldObjectInstance();

		wOInstance.rotation = rotation;
		wOInstance.position = position;
		wOInstance.worldObject = worldObject;
		wOInstance.worldObjectIndex = wOIndex;
		floor.corridorLights.Push(wOInstance);
	}

	public virtual void Main()
	{
	}
	
	/// <summary>
	/// Waits up to 200 seconds of frame time, then opens the challenge room unless cRFTRunning has
	/// been cleared in the meantime.
	/// </summary>
	private IEnumerator CompleteRestartFromTimeout()
	{
		// The flag keeps a second copy from starting while one is already waiting.
		if (cRFTRunning)
		{
			yield break;		
		}
		
		cRFTRunning = true;
		
		float t = 0.0f;

		while (t < 200 && cRFTRunning)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
		
		if (cRFTRunning)
		{
			OpenChallengeRoom();
		}
	}

	/// <summary>
	/// Moves the active character to the next floor. It shows the story loading screen and waits
	/// for the menu's signal, then regenerates or creates that floor. Finally it loads the floor
	/// and refills the shop.
	/// </summary>
	private IEnumerator RegenActiveFloor()
	{
		globalGameControls.RecordCharPlayTime();
		previousPlayerFloor = characterData.activeCharacter.floor;

		// True when the next floor is not stored yet. On floor 2 with three stored floors, 3 >= 3,
		// so story progress, floor stats and a new floor follow.
		if (Mathf.Max(characterData.activeCharacter.floor + 1, 0) >= activeWorld.floors.length)
		{
			int storyProg = characterData.activeCharacter.storyProgress;
			// The character is read into a local, changed and assigned back, so the new progress
			// is stored through activeCharacter.
			var activeCharacter = characterData.activeCharacter;
			// Progress is clamped to the last story text index, so at the final text it stays put
			// and the stat below is not sent.
			activeCharacter.storyProgress = Mathf.Clamp(characterData.activeCharacter.storyProgress + 1, 0, characterData.races[characterData.activeCharacter.raceIndex].storyTexts.Length - 1);
			characterData.activeCharacter = activeCharacter;

			if (characterData.activeCharacter.storyProgress != storyProg)
				globalGameControls.cheever.SetStoryProgressStat(characterData.activeCharacter.raceIndex, characterData.activeCharacter.storyProgress);

			if (characterData.activeCharacter.floor == 1)
			{
				globalGameControls.RecordTimeOnFloorOne();
			}

			globalGameControls.cheever.IncStat(StatVonSteam.STT_MAXFLOOR, characterData.activeCharacter.floor + 1);
		}

		globalGameControls.loadingScreen.SetActive(true);
		globalGameControls.keyboardInterface.DisableMouseLook();
		globalGameControls.mainMenu.SetActive(true);
		globalGameControls.StartCoroutine(globalGameControls.timedLoadingScreenRuntime());
		GlobalGameControls.mainMenuFunctions.JustShowStoryScreen();
		globalGameControls.StartCoroutine(globalGameControls.SetMainMenuInactiveWhenReady());
		floorGenerated = false;
		floorLoaded = false;

		// Generation is held back, one frame at a time, until the main menu sets startLoadingNow.
		while (GlobalGameControls.mainMenuFunctions.startLoadingNow != true)
		{
			yield return new WaitForEndOfFrame();
		}

		if (Mathf.Max(characterData.activeCharacter.floor + 1, 0) < activeWorld.floors.length)
		{
			// A stored floor is rebuilt from its saved seed, and the result replaces the stored
			// entry.
			GenerateNewFloor(activeWorld.parameters, characterData.activeCharacter.floor + 1, ((Floor)activeWorld.floors[characterData.activeCharacter.floor + 1]).seed);
			activeWorld.floors[characterData.activeCharacter.floor + 1] = generatedFloor;

			yield return new WaitForEndOfFrame();

			floorGenerated = true;
		}
		else
		{
			// A floor past the stored list is added, and a save is scheduled for once loading has
			// finished.
			AddNewFloor();
			globalGameControls.StartCoroutine(globalGameControls.SaveWhenLoaded());

			yield return new WaitForEndOfFrame();

			floorGenerated = true;
		}

		if (generatedFloor.typeIndex == 1)
		{
			globalGameControls.cheever.Unlock(Cheeve.ACH_REACHFLOORTYPE1_1_16);
		}
		else if (generatedFloor.typeIndex == 2)
		{
			globalGameControls.cheever.Unlock(Cheeve.ACH_REACHFLOORTYPE2_1_17);
			characterData.CancelQuestIfCantBeDoneOnFloor(2);
		}

		// The floor number goes up only after generation, because the code above addresses the
		// next floor as floor + 1.
		var currentCharacter = characterData.activeCharacter;
		currentCharacter.floor = characterData.activeCharacter.floor + 1;
		characterData.activeCharacter = currentCharacter;

		// floorLoaded, the shop and mouse look are restored only after LoadActiveFloor completes.
		yield return StartCoroutine(LoadActiveFloor(true));

		floorLoaded = true;
		GlobalGameControls.inventory.PopulateShop();
		globalGameControls.keyboardInterface.EnableMouseLook();
	}

	/// <summary>
	/// Going back a floor is refused with a notice, and no floor state changes.
	/// </summary>
	private IEnumerator RegenPrevFloor()
	{
		GlobalGameControls.messageText.SpawnNoticeText("IT'S JAMMED... NO WAY TO GO BUT UP.", 130);

		yield break;
	}

	/// <summary>
	/// Loads a saved world and places the player, marking the floor as already generated so that
	/// only loading remains.
	/// </summary>
	public virtual IEnumerator StartupWorld(World world, Vector3 playerPos)
	{
		globalGameControls.loadingScreen.SetActive(true);
		globalGameControls.timedLoadingScreenRuntime();
		floorGenerated = true;
		floorLoaded = false;

		yield return StartCoroutine(LoadWorld(world));

		// With this flag set, the saved player position is not applied, and the flag is cleared
		// for later loads.
		if (GlobalGameControls.mustMakeNewFloorForOldSavegame)
		{
			GlobalGameControls.mustMakeNewFloorForOldSavegame = false;
		}
		else
		{
			SetPlayerPosition(playerPos);
		}

		// Set one below the active floor, the same relation RegenActiveFloor leaves after moving
		// on.
		previousPlayerFloor = activeFloor.number - 1;
		floorLoaded = true;

		yield break;
	}
}
