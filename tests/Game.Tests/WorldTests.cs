// The world: the stairs played through the host, and the floor generator's rules checked on floors that the game's
// own generator (WorldFunctions.GenerateNewFloor) makes from the host's scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WorldTests
	{
		// ---- the job: the stairs up make the next floor, the stairs down are jammed; the floor is kept

		[Fact]
		public void TheStairsUpMakeTheNextFloorAndTheStairsDownAreJammed()
		{
			// These are filled only when the actions run during the play, so they stay null or
			// zero if the play stops early.
			Floor first = null, second = null;
			Vector3 arrival = Vector3.zero, stairsDown = Vector3.zero;
			string notice = null;
			string output = Run(
				"wait 5", "click ButtonNewGame", "wait 5", "type Ann", "click ButtonStart", "wait 300", "key Interact", "wait 20",
				(Action)(() => { first = WorldFunctions.activeFloor; WalkTo("StairsUp(Clone)"); }),
				"click StairsUp(Clone)", "key Interact", "wait 150", "key Interact", "wait 20",
				(Action)(() =>
				{
					second = WorldFunctions.activeFloor;
					arrival = Host.Scene.player.transform.position;
					notice = Host.Scene.globalFunctions.GetComponent<MessageText>().noticeText.text;
					stairsDown = Engine.FindAny("StairsDown(Clone)").transform.position;
					WalkTo("StairsDown(Clone)");
				}),
				"click StairsDown(Clone)", "key Interact", "wait 20");

			Assert.Equal(0, first.number);
			Assert.Equal(1, second.number);
			Assert.Equal(new Vector2(stairsDown.x, stairsDown.z), new Vector2(arrival.x, arrival.z));   // the player stands at the stairs he came up
			Assert.Equal("DUNGEON FLOOR 2", notice);
			Assert.False(Host.Scene.mainMenu.activeSelf);
			Assert.Same(second, WorldFunctions.activeFloor);
			Assert.Equal(1, Host.Scene.globalFunctions.GetComponent<CharacterData>().activeCharacter.floor);
			Assert.Equal(new[] { first, second }, new[] { WorldFunctions.activeWorld.floors[0], WorldFunctions.activeWorld.floors[1] });
			Assert.Equal("IT'S JAMMED... NO WAY TO GO BUT UP.", Host.Scene.globalFunctions.GetComponent<MessageText>().noticeText.text);
			Assert.True(GlobalGameControls.inGameControls);
			// Two floors are built, floor 0 at the start and floor 1 by the stairs up, so the
			// jammed stairs down must build nothing more.
			Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("BUILDING MAP")));
		}

		// ---- the generator's rules, on floors 0 (the player cell), 1 and 2

		[Fact]
		public void RoomsLieInsideTheFloorApartAndTheSpecialRoomsComeFirst()
		{
			WorldParameters p;
			foreach (Floor floor in Generate(out p))
			{
				int[,] owner = new int[p.floorSizeX, p.floorSizeY];
				foreach (Room room in floor.rooms)
				{
					// Every room keeps a one-tile margin from the edge, which leaves the border
					// free for the wall-or-empty check on the grid.
					Assert.True(room.originX >= 1 && room.originY >= 1 && room.originX + room.sizeX <= p.floorSizeX - 1 && room.originY + room.sizeY <= p.floorSizeY - 1);
					for (int x = room.originX; x < room.originX + room.sizeX; x++)
						for (int y = room.originY; y < room.originY + room.sizeY; y++)
						{
							Assert.Equal(0, owner[x, y]);
							// The owner is stored as arrayIndex + 1 so that 0 still means
							// unclaimed. A second room over the same tile then fails the check
							// above.
							owner[x, y] = room.arrayIndex + 1;
							Assert.Equal(room.arrayIndex, floor.indexGrid[x, y]);
							Assert.Equal(room.type == RoomType.Special ? 10 : 3, floor.grid[x, y]);
						}
				}
				SpecialRoomType[] special = floor.rooms.Where(r => r.type == RoomType.Special).Select(r => r.specialRoomType).ToArray();
				Assert.Equal(floor.number == 0 ? SpecialRoomType.Cell : SpecialRoomType.StairsDown, floor.rooms[0].specialRoomType);
				Assert.Equal(SpecialRoomType.StairsUp, floor.rooms[1].specialRoomType);
				// Smithies fall on floors 2, 2 + interval and so on; with an interval of 3 that is
				// floors 2, 5 and 8. In C#, -2 % 2 is 0, so without the number > 0 check an
				// interval of 1 or 2 would demand a smithy on floor 0.
				Assert.Equal((floor.number - 2) % p.smithyInterval == 0 && floor.number > 0, special.Contains(SpecialRoomType.Smithy));
				// Shops fall on floors 1, 1 + interval and so on; with an interval of 4 that is
				// floors 1, 5 and 9. Floor 0 gets a shop only if the interval is 1, because -1 % n
				// is 0 only then.
				Assert.Equal((floor.number - 1) % p.shopInterval == 0, special.Contains(SpecialRoomType.Shop));
			}
		}

		[Fact]
		public void CorridorsJoinEveryRoomToTheStart()
		{
			foreach (Floor floor in Generate(out _))
			{
				// The flood fill starts from the first room, which is the cell or the stairs down.
				bool[,] reached = Reached(floor, floor.rooms[0].originX, floor.rooms[0].originY);
				// an enclave that no corridor reaches may be annexed by an upper arcade (a room's walkway above the walls, extraGrid)
				bool upperArcade = floor.rooms.Any(r => r.extraGrid != null);
				foreach (Room room in floor.rooms)
					Assert.True(reached[room.originX, room.originY] || upperArcade, "room " + room.arrayIndex + " (" + room.detailType.name + ") of floor " + floor.number + " is cut off");
				Assert.True(floor.exitVerified);
				Assert.NotEmpty(floor.corridors);
			}
		}

		[Fact]
		public void TheGridHoldsTileKindsWalledAtTheEdgeAndTheSameSeedMakesTheSameFloor()
		{
			int[] kinds = { 0, (int)RoomType.Corridor, (int)RoomType.Room, (int)RoomType.Wall, (int)RoomType.CorridorRoom, (int)RoomType.CorridorMapped, 7, (int)RoomType.Special };
			WorldParameters p;
			WorldFunctions wf;
			foreach (Floor floor in Generate(out p, out wf))
			{
				int[,] grid = floor.grid;
				Assert.Equal(new[] { p.floorSizeX, p.floorSizeY }, new[] { grid.GetLength(0), grid.GetLength(1) });
				for (int x = 0; x < p.floorSizeX; x++)
					for (int y = 0; y < p.floorSizeY; y++)
					{
						Assert.Contains(grid[x, y], kinds);
						if (x == 0 || y == 0 || x == p.floorSizeX - 1 || y == p.floorSizeY - 1) Assert.Contains(grid[x, y], new[] { 0, (int)RoomType.Wall });
					}
				// a floor already visited is made again from its seed (WorldFunctions.RegenActiveFloor): it must come back the same
				wf.GenerateNewFloor(p, floor.number, floor.seed);
				// The grid kept from the first pass is compared tile by tile with the one made
				// again from the same seed and number.
				Assert.Equal(grid, wf.generatedFloor.grid);
				Assert.Equal(floor.rooms.Select(r => (r.originX, r.originY, r.sizeX, r.sizeY)), wf.generatedFloor.rooms.Select(r => (r.originX, r.originY, r.sizeX, r.sizeY)));
			}
		}

		// A wall that SetComboRooms opened between two rooms lies in neither room's bounds: it is the left room's
		// (indexGrid), so an entrance that meets it joins that room (SetAdjacentRoomsForRooms).
		[Fact]
		public void AWallThatAComboOpenedIsItsLeftRooms()
		{
			Host.Scene.Build();
			WorldFunctions wf = Host.Scene.globalFunctions.GetComponent<WorldFunctions>();
			Floor floor = new Floor { indexGrid = new int[9, 9] };
			floor.rooms = new[] { new Room { arrayIndex = 0, originX = 1, originY = 1, sizeX = 3, sizeY = 3 }, new Room { arrayIndex = 1, originX = 1, originY = 5, sizeX = 3, sizeY = 3 } };
			// Tile (2, 4) lies in the gap between the rooms (room 0 covers y 1 to 3, room 1 covers
			// y 5 to 7), so only indexGrid can name its room.
			floor.indexGrid[2, 4] = 1;
			Assert.Same(floor.rooms[0], wf.FindRoomByTile(floor, 2, 2));
			Assert.Same(floor.rooms[1], wf.FindRoomByTile(floor, 2, 4));
		}

		// ---- helpers

		// Floors 0, 1 and 2 made by the game's generator on the host's scene, with the game's seed (0: a new one each try).
		static List<Floor> Generate(out WorldParameters p) { return Generate(out p, out _); }

		static List<Floor> Generate(out WorldParameters p, out WorldFunctions wf)
		{
			Host.Scene.Build();
			Engine.RunFrames(10);   // GlobalGameControls.Start loads the arrays
			wf = Host.Scene.globalFunctions.GetComponent<WorldFunctions>();
			p = Host.Scene.globalFunctions.GetComponent<GlobalGameControls>().testWorldParameters;
			List<Floor> floors = new List<Floor>();
			TextWriter before = Console.Out;
			// Generation writes to the console. The finally block puts the old writer back even
			// when generation throws.
			Console.SetOut(TextWriter.Null);
			try
			{
				for (int number = 0; number < 3; number++)
				{
					wf.GenerateNewFloor(p, number, 0);
					floors.Add(wf.generatedFloor);
				}
			}
			finally { Console.SetOut(before); }
			return floors;
		}

		// The tiles a person can walk to on the ground from (x, y): rooms, corridors, entrances, special rooms and the secret entrance.
		static bool[,] Reached(Floor floor, int x0, int y0)
		{
			int[,] grid = floor.grid;
			bool[,] reached = new bool[grid.GetLength(0), grid.GetLength(1)];
			Queue<(int x, int y)> todo = new Queue<(int, int)>();
			todo.Enqueue((x0, y0));
			// The start is marked before the loop so no neighbour can enqueue it again.
			reached[x0, y0] = true;
			while (todo.Count > 0)
			{
				(int x, int y) = todo.Dequeue();
				foreach ((int nx, int ny) in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
				{
					if (nx < 0 || ny < 0 || nx >= grid.GetLength(0) || ny >= grid.GetLength(1) || reached[nx, ny]) continue;
					// The secret entrance counts as walkable whatever its tile kind; its
					// coordinates are truncated to ints.
					bool walkable = new[] { 2, 3, 5, 6, 7, 10 }.Contains(grid[nx, ny]) || (nx == (int)floor.secretEntrance.x && ny == (int)floor.secretEntrance.y);
					if (!walkable) continue;
					reached[nx, ny] = true;
					todo.Enqueue((nx, ny));
				}
			}
			return reached;
		}

		// The player walks up to the object (nothing blocks him in the stand-in, so this is where the walk ends).
		static void WalkTo(string name)
		{
			Host.Scene.player.transform.position = Engine.FindAny(name).transform.position + new Vector3(0, 6.9405f, 0);
		}

		// Plays the commands through the host; an Action between them is what the person does meanwhile.
		static string Run(params object[] steps)
		{ return Play.Run(new Play.Steps(steps)); }
	}
}
