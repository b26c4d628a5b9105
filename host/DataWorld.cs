// The world's data and scene parts that the inspector would hold, in their plainest working form: one floor type
// (the dungeon) whose room detail types are all one plain cellar, the special rooms (player cell, stairs down and
// up, shop, smithy), the world objects and prefabs the generator instantiates (blank, with the components and
// children it looks up), WorldFunctions' scene fields, the world parameters of a new game and the minimap's tiles.
// Prefab fields left unset here get a blank placeholder from the Inspector.
// The stairs that a person uses are the stairs rooms' base prefabs: once a floor is built they stand in the scene
// as "StairsUp(Clone)" and "StairsDown(Clone)" (UseStairs, InteractionHandler, a collider, tag "use"):
//   click StairsUp(Clone)   (look at them, within GlobalGameControls.interactionRange)   then   key Interact
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		static partial void DataWorld(GlobalGameControls ggc)
		{
			WorldFunctions wf = globalFunctions.GetComponent<WorldFunctions>();
			WorldArrays wa = ggc.worldArrays;

			// ---- the floor type and its rooms
			RoomDetailType cellar = WRoom("Cellar", ArchitectureType.Cellar);
			FloorType ft = new FloorType { name = "Dungeon", roomSizeRatesBySizeBracket = new float[] { 1, 1, 1 } };
			ft.roomDetailTypes = Enumerable.Repeat(cellar, 8).ToArray();   // indices 1, 5 and 7 are read directly
			ft.altarRoomDetailType = WRoom("Altar", ArchitectureType.AltarRoom);
			ft.corridorDetailTypes = new[] { WRoom("Corridor", ArchitectureType.Arcade) };
			ft.stairsDowns = new[] { WSpecial("StairsDown", 1, 1, 1, 0, SpecialRoomType.StairsDown) };
			ft.stairsUps = new[] { WSpecial("StairsUp", 1, 1, 1, 0, SpecialRoomType.StairsUp) };
			ft.stairsOut = WSpecial("StairsOut", 1, 1, 1, 0, SpecialRoomType.StairsOut);
			ft.smithy = WSpecial("Smithy", 1, 1, 1, 0, SpecialRoomType.Smithy);
			ft.shop = WSpecial("Shop", 1, 1, 1, 0, SpecialRoomType.Shop);
			ft.bossRoomDetailType = WSpecial("BossRoom", 5, 5, 5, 1, SpecialRoomType.SpiderBoss);
			WUseStairs(ft.stairsUps[0].basePrefab, true);
			WUseStairs(ft.stairsDowns[0].basePrefab, false);
			WUseStairs(ft.stairsOut.basePrefab, true);   // the way out (the last floor's: WorldFunctions.FloorUp ends the game)

			// ---- its world objects and prefabs
			GameObject torch = Prefab("Torch", typeof(Light), typeof(PointToChild));
			torch.GetComponent<PointToChild>().thing = WChild(torch, "flame", typeof(Light), typeof(RangeSpazOut));
			ft.lightWorldObjects = new[] { WO("Torch", torch) };
			ft.smallWOsUniversal = new[] { WO("Cup") };
			ft.mediumWOsUniversal = new[] { WO("Barrel"), WO("Crate"), WO("Bucket") };
			ft.largeWOsUniversal = new[] { WO("Cart") };
			ft.wallWOsUniversal = new[] { WO("Rack") };
			ft.traps = Enumerable.Range(0, 14).Select(i => WO("Trap" + i)).ToArray();
			ft.shrines = Enumerable.Range(0, 21).Select(i => WO("Shrine" + i)).ToArray();
			ft.standardChest = WO("Chest", Prefab("Chest", typeof(ChestBaseScript)));
			ft.playerStartChest = WO("PlayerStartChest", Prefab("PlayerStartChest", typeof(ChestBaseScript)));
			ft.doorPrefabs = Enumerable.Range(0, 7).Select(i =>
			{
				GameObject door = Prefab("Door" + i, typeof(PointToChild));
				door.GetComponent<PointToChild>().thing = WChild(door, "leaf", typeof(DoorInteractionStandard));
				return door;
			}).ToArray();
			ft.specialFloorPlane = WPrefabs("SpecialFloorPlane", 13, typeof(MeshRenderer), typeof(BoxCollider));
			foreach (GameObject p in ft.specialFloorPlane) { BoxCollider c = p.GetComponent<BoxCollider>(); c.center = new Vector3(0, -50, 0); c.size = new Vector3(100, 1, 100); }   // the ground: half a box below the tile's centre (WorldFunctions.GetWorldGroundY)
			ft.secretEntrancePrefab = WPrefabs("SecretEntrance", 2);
			ft.secretEntranceOpenPrefab = WPrefabs("SecretEntranceOpen", 2);
			ft.wallBoxes = WPrefabs("WallBox", 2);
			ft.secretPassagePrefabs = WPrefabs("SecretPassage", 17);
			ft.questFaceBannerPrefabs = WPrefabs("QuestFaceBanner", 4);
			ft.windowPrefabs = WPrefabs("Window", 2);
			ft.outerWallPrefabs = WPrefabs("OuterWall", 3);
			ft.addEnvFeaturePrefabs = WPrefabs("EnvFeature", 15);
			ft.comboCeilingPrefabs = WPrefabs("ComboCeiling", 5);
			ft.challengeGate = Prefab("ChallengeGate", typeof(ChallengeRoomGate));
			wa.floorTypes = new[] { ft };
			wa.playerCell = WSpecial("PlayerCell", 3, 3, 3, 1, SpecialRoomType.Cell);
			WChild(wa.playerCell.basePrefab, "playerChestMarker");

			// ---- WorldFunctions' scene fields: where the floor is built, and its makers
			GameObject world = Obj("World", null);
			wf.dungeonOrigin = Obj("DungeonOrigin", world.transform).transform;
			wf.worldLights = Obj("WorldLights", world.transform);
			wf.worldEnemies = Obj("WorldEnemies", world.transform);
			wf.worldGeometry = Obj("WorldGeometry", world.transform);
			wf.perimeterBoxes = Obj("PerimeterBoxes", world.transform);
			wf.floorBoxes = Obj("FloorBoxes", world.transform);
			wf.roomArchitecture = Obj("RoomArchitecture", world.transform).transform;
			wf.rooms = Obj("Rooms", world.transform).transform;
			wf.corridors = Obj("Corridors", world.transform).transform;
			wf.corridorLights = Obj("CorridorLights", world.transform).transform;
			wf.roomColliders = Obj("RoomColliders", world.transform).transform;
			wf.corridorColliders = Obj("CorridorColliders", world.transform).transform;
			wf.worldItemObjects = Obj("WorldItemObjects", world.transform).transform;
			wf.additionalLightCullingColls = Obj("AdditionalLightCullingColls", world.transform).transform;
			wf.player = player;
			wf.playerTransform = player.transform;
			wf.emptyGO = Prefab("Empty");
			wf.boundsColliderPrefab = Prefab("BoundsCollider", typeof(BoxCollider));
			wf.cockroachForTilePrefab = Prefab("Cockroach", typeof(ConstraintsHolder));
			wf.outerRoomPriorityCurve = AnimationCurve.Linear(0, 0.5f, 1, 0.5f);
			wf.genericNMEAmountByVariantBySizeBracket = Enumerable.Repeat(new Vector3(1, 2, 3), 16).ToArray();
			RoomDetailType artSecRoom = WRoom("ArtSecRoom", ArchitectureType.ArtSecRoomDungeon);
			artSecRoom.fixedSizeX = artSecRoom.fixedSizeY = 3;
			artSecRoom.basePrefab = Prefab("ArtSecRoom", typeof(PointToChild));
			artSecRoom.basePrefab.GetComponent<PointToChild>().thing = WChild(artSecRoom.basePrefab, "chestSpot");
			wf.artSecRoomDetailTypes = new[] { artSecRoom };
			wf.magicMossSuperalphas = new Texture2D[8];
			wf.magicMossPrefab = WMoss("MagicMoss");
			wf.magicMossPrefabMM = WMoss("MagicMossMM");
			wf.magicMossPrefabSmall = WMoss("MagicMossSmall");

			FloorMaker floorMaker = Obj("FloorMaker", world.transform).AddComponent<FloorMaker>();
			floorMaker.wF = wf;
			floorMaker.curve = AnimationCurve.Linear(0, 0, 1, 1);
			floorMaker.parentTransform = floorMaker.transform;
			floorMaker.motherRenderers = Enumerable.Range(0, 3).Select(i => Obj("FloorMother" + i, floorMaker.transform).AddComponent<MeshRenderer>()).ToArray<Renderer>();
			floorMaker.middleAlphasDungeon = new Texture2D[3];
			floorMaker.nWSWAlphasDungeon = new Texture2D[3];
			floorMaker.middleAlphasFancy = new Texture2D[3];
			floorMaker.nWSWAlphasFancy = new Texture2D[3];
			wf.floorMaker = floorMaker;
			SatanPathfinding satan = Obj("SatanPathfinding", world.transform).AddComponent<SatanPathfinding>();
			satan.roomArchitecture = wf.roomArchitecture;
			satan.waypointNodePrefab = Prefab("WaypointNode", typeof(WaypointNode));
			satan.waypointAreaPrefab = Prefab("WaypointArea", typeof(WaypointArea), typeof(BoxCollider));
			satan.waypointAreaPrefab.GetComponent<BoxCollider>().isTrigger = true;
			satan.waypointPathfinderPrefab = Prefab("WaypointPathfinder", typeof(WaypointPathfinder));
			wf.satanPathfinding = satan;
			wf.masterRoomGenerator = Obj("MasterRoomGenerator", world.transform).AddComponent<MasterRoomGenerator>();
			wf.masterRoomGenerator.doIt = false;   // the editor's room-generation test: off in play

			// ---- a new game's world: a small dungeon (the depth slider sets height and depthBracket)
			ggc.testWorldParameters = new WorldParameters
			{
				height = 1, floorSizeX = 31, floorSizeY = 31, roomSizeMin = 3, roomSizeMax = 5, roomHeightMax = 2,
				lightsPerSquare = 0.1f, entrancesPerSquare = 0.1f, maxCorridorLength = 10, corridorBendiness = 0.5f,
				roomNumberMultiplier = 1, removeDeadEndiness = 0.5f, deadEndShorteningCycles = 2, smithyInterval = 2, shopInterval = 2,
			};
			ggc.dualGridRate = 0;

			// ---- the minimap's tiles
			Minimap minimap = globalFunctions.GetComponent<Minimap>();
			minimap.tilesParent = Obj("MinimapTiles", null).transform;
			minimap.secretIconsParent = Obj("MinimapSecretIcons", null);
			minimap.tpfI = Prefab("TileI"); minimap.tpfII = Prefab("TileII"); minimap.tpfL = Prefab("TileL");
			minimap.tpfO = Prefab("TileO"); minimap.tpfU = Prefab("TileU");
			minimap.tpf2x2CircCorner = Prefab("Tile2x2CircCorner"); minimap.tpf15x15CircCorner = Prefab("Tile15x15CircCorner");
			minimap.tpfStairsUp = Prefab("TileStairsUp"); minimap.tpfStairsDown = Prefab("TileStairsDown");
			minimap.tpfDoor = Prefab("TileDoor"); minimap.tpfDoorLocked = Prefab("TileDoorLocked");
			minimap.tpfSmithy = Prefab("TileSmithy"); minimap.tpfSmithyAnvil = Prefab("TileSmithyAnvil"); minimap.tpfShop = Prefab("TileShop");
			minimap.tpfSave = Prefab("TileSave"); minimap.tpfSilverKey = Prefab("TileSilverKey");
			minimap.tpfItemHatch = Prefab("TileItemHatch"); minimap.tpfPrisonerChute = Prefab("TilePrisonerChute");
		}

		// A plain room: its columns (PointToChildren with a spot for each light), 31 additional prefabs with a renderer "m", a few world objects.
		static RoomDetailType WRoom(string name, ArchitectureType architecture)
		{
			RoomDetailType d = new RoomDetailType { name = name, architectureType = architecture, minHeight = 1, maxHeight = 2, ratesBySizeBracket = new float[] { 1, 1, 1 } };
			d.columnPrefabBase = WColumn(name + "Column3x3");
			d.columnPrefabTile = WColumn(name + "Column3x5");
			d.columnPrefabTop = WColumn(name + "Column5x3");
			d.columnPrefabHTile = WColumn(name + "Column5x5");
			d.additionalPrefabs = Enumerable.Range(0, 31).Select(i => { GameObject g = Prefab(name + "Extra" + i); WChild(g, "m", typeof(MeshRenderer)); return g; }).ToArray();
			d.objectsSmall = new[] { WO(name + "Jug") };
			d.objectsMedium = new[] { WO(name + "Chair") };
			d.objectsLarge = new[] { WO(name + "Table") };
			d.objectsWall = new[] { WO(name + "Shelf") };
			d.wOsLargePerSquare = d.wOsMediumPerSquare = d.wOsWallPerSquare = 0.1f;
			d.wOsSmallProbability = 0.5f;
			d.nMEsPerSquare = 0.2f;
			d.allowedNMETypes = new[] { new Vector2(0, 1), new Vector2(18, 1) };   // rats and spiders
			return d;
		}

		// A special room: fixed size and entrance, built from its base prefab.
		static RoomDetailType WSpecial(string name, int sizeX, int sizeY, int entranceX, int entranceY, SpecialRoomType type)
		{
			return new RoomDetailType
			{
				name = name, fixedSizeX = sizeX, fixedSizeY = sizeY, fixedEntranceX = entranceX, fixedEntranceY = entranceY,
				specialRoomType = type, architectureType = ArchitectureType.Special, minHeight = 1, maxHeight = 1,
				ratesBySizeBracket = new float[3], basePrefab = Prefab(name),
			};
		}

		// The stairs a person uses: tagged "use", a collider for the look ray, and the interaction that calls UseStairs.Interact.
		static void WUseStairs(GameObject stairs, bool up)
		{
			stairs.tag = "use";
			stairs.AddComponent<BoxCollider>();
			UseStairs use = stairs.AddComponent<UseStairs>();
			use.up = up;
			stairs.AddComponent<InteractionHandler>().iScriptActual = use;
		}

		static GameObject WColumn(string name)
		{
			GameObject g = Prefab(name, typeof(PointToChildren));
			g.GetComponent<PointToChildren>().things = Enumerable.Range(0, 8).Select(i => WChild(g, "light" + i)).ToArray();
			return g;
		}

		static GameObject WMoss(string name)
		{
			GameObject g = Prefab(name, typeof(MagicMossMaker));
			MagicMossMaker moss = g.GetComponent<MagicMossMaker>();
			moss.quadRenderer = WChild(g, "quad", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			moss.quad = moss.quadRenderer.transform;
			return g;
		}

		static WorldObject WO(string name, GameObject prefab = null)
		{
			return new WorldObject { name = name, prefab = prefab ?? Prefab(name), emptyPrefab = Prefab(name + "Empty"), gridDimensions = Vector2.one };
		}

		static GameObject[] WPrefabs(string name, int n, params Type[] components)
		{
			return Enumerable.Range(0, n).Select(i => Prefab(name + i, components)).ToArray();
		}

		static GameObject WChild(GameObject parent, string name, params Type[] components)
		{
			GameObject g = Obj(name, parent.transform);
			foreach (Type t in components) g.AddComponent(t);
			return g;
		}
	}
}
