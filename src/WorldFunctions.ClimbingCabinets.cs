/*
 * Sets up and adjusts per-room bookkeeping for climbing cabinets, all stored in a room's
 * dynamically typed auxArray. InitializeLibrary builds the layout once: slot 0 holds 20 values
 * seeded with -1, slots 1 to 3 start as empty arrays, and a sizeX by sizeY bool grid is allocated.
 * RepositionClimbingCabinets reads slot 1 as a flat list of (x, y) pairs and shifts each
 * even-positioned pair one cell along the room edge it sits on, using the noUpperWallGrid values
 * at diagonal cells to choose a direction. When neither direction is allowed, it logs the pair and
 * writes 1 into slot 0 at index 16, so InitializeLibrary must have run first.
 */
using System;

public partial class WorldFunctions : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Returns true only on the call that actually builds the structures, and false on every later
	/// call for the same room, so callers can tell whether setup work has already been done.
	/// Existing contents are never reset.
	/// </summary>
	public virtual bool InitializeLibrary(Room room)
	{
		int result;
		// A non-null auxArray is taken as already initialized; its shape is not checked.
		if (room.auxArray == null)
		{
			// The outer array ends up with four entries, indexed 0 to 3, which
			// RepositionClimbingCabinets and other code reach by position.
			room.auxArray = new UnityScript.Lang.Array();
			// Slot 0 is a fixed-size table; the Push calls below give it exactly 20 entries,
			// indices 0 to 19.
			room.auxArray.Push(new UnityScript.Lang.Array());
			// Push goes through UnityRuntimeServices.Invoke because auxArray[0] is typed as
			// object, so the call is resolved at run time. Each entry starts as -1;
			// RepositionClimbingCabinets later overwrites index 16 with 1 when a cabinet cannot be
			// moved.
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			UnityScript.Lang.UnityRuntimeServices.Invoke(room.auxArray[0], "Push", new object[] { -1 }, typeof(UnityEngine.MonoBehaviour));
			// Slot 1 starts empty and is read later as x, y coordinate pairs at even and odd
			// indexes.
			room.auxArray.Push(new UnityScript.Lang.Array());
			room.auxArray.Push(new UnityScript.Lang.Array());
			room.auxArray.Push(new UnityScript.Lang.Array());
			// The grid is sized from the room's own extent, not its origin, so any index into it
			// must be relative to the room.
			room.miniMaze = (bool[,])System.Array.CreateInstance(typeof(bool), new int[] { room.sizeX, room.sizeY });
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}
	/// <summary>
	/// Every element of auxArray[1] is boxed, so all comparisons, arithmetic and indexing go
	/// through the Boo runtime helpers and UnboxInt32. The branch is picked by edge: x equal to
	/// originX is tested first, so a corner cell counts as the left edge.
	/// </summary>
	public virtual void RepositionClimbingCabinets(Floor floor, Room room)
	{
		// Steps two at a time so that index i is an x value and i + 1 its y. The length is read
		// again on every pass, but the loop never adds or removes entries.
		for (int i = 0; Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityScript.Lang.UnityRuntimeServices.GetProperty(room.auxArray[1], "length"))); i += 2)
		{
			// Left edge, for example originX 10: any pair with x 10 takes this branch.
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), room.originX))
			{
				// Only even y values are moved. A moved y becomes odd, so calling this method
				// again skips pairs it already shifted, while pairs that failed stay even and are
				// tried again.
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Modulus", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 2), 1))
				{
					continue;
				}
				// Looks at the cell diagonally outside the left wall, one row down: for (10, 6)
				// this reads noUpperWallGrid[9, 5]. Any value other than 6 or 2 there lets the
				// cabinet slide down.
				if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 6 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 2)
				{
					// Moves the cabinet one step down the wall, for example (10, 6) to (10, 5). x
					// is left unchanged.
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
					{
						i + 1,
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1)
					});
				}
				else if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 6 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 2)
				{
					// Fallback: the diagonal cell one row up, [9, 7] for the same pair, under the
					// same 6 and 2 test, moves (10, 6) to (10, 7).
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
					{
						i + 1,
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1)
					});
				}
				else
				{
					// Both diagonals were blocked; the pair keeps its even coordinates and its
					// position is logged.
					UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "COULD NOT MOVE CLIMBING CABINET FROM [", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i })), ","), Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 })), "]"));
					// Writes 1 at index 16 of slot 0, replacing the -1 seeded by
					// InitializeLibrary; later calls never reset it.
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[]
					{
						16,
						1
					});
				}
			}
			else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), room.originX + room.sizeX - 1))
			{
				// Right edge, for example originX 10 and sizeX 6 give x 15. The same even-y rule
				// applies as on the left.
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Modulus", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 2), 1))
				{
					continue;
				}
				// Mirror of the left-edge test, but on the column outside the right wall ([16, y -
				// 1] for x 15) and rejecting 6 or 4 instead of 6 or 2.
				if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 6 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 4)
				{
					// For (15, 8) with [16, 7] allowed, the pair becomes (15, 7).
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
					{
						i + 1,
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1)
					});
				}
				else if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 6 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 4)
				{
					// Down was blocked, so the upward diagonal [16, y + 1] was tested and the
					// cabinet moves up by one.
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
					{
						i + 1,
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1)
					});
				}
				else
				{
					// Neither side of the right wall qualified; the pair stays put and the shared
					// flag is raised.
					UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "COULD NOT MOVE CLIMBING CABINET FROM [", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i })), ","), Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 })), "]"));
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[]
					{
						16,
						1
					});
				}
			}
			else
			{
				// Every other pair is handled as lying on a horizontal edge, so here x must be
				// even for a move.
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Modulus", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 2), 1))
				{
					continue;
				}
				// Far edge in y, for example originY 4 and sizeY 8 give y 11. Pairs with any other
				// y fall to the else-if below.
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), room.originY + room.sizeY - 1))
				{
					// Looks at the row beyond the far edge, diagonally to the left: for (12, 11)
					// that is [11, 12]. Values 5 and 3 block the move.
					if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 5 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 3)
					{
						// Slides the cabinet left along the edge, for example (12, 11) to (11,
						// 11), leaving x odd so later calls skip it.
						Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
						{
							i,
							Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)
						});
					}
					else if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 5 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 3)
					{
						// Left was blocked, so the right diagonal [13, 12] was tested; success
						// moves the pair to (13, 11).
						Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
						{
							i,
							Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)
						});
					}
					else
					{
						// Both diagonals beyond the far edge were blocked; log and raise the
						// shared flag.
						UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "COULD NOT MOVE CLIMBING CABINET FROM [", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i })), ","), Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 })), "]"));
						Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[]
						{
							16,
							1
						});
					}
				}
				else if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 5 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 1)
				{
					// Any y other than the far edge is treated as the near edge, and the row below
					// is checked: for (12, 4), [11, 3] must be neither 5 nor 1 before the pair
					// becomes (11, 4).
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
					{
						i,
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)
					});
				}
				else if (noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 5 && noUpperWallGrid[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 }), 1))] != 1)
				{
					// Fallback to the right-hand diagonal [13, 3], which moves (12, 4) to (13, 4).
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[1], string.Empty, new object[]
					{
						i,
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i }), 1)
					});
				}
				else
				{
					// No allowed diagonal on this edge either; the pair keeps its position and
					// index 16 of slot 0 is set to 1.
					UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "COULD NOT MOVE CLIMBING CABINET FROM [", Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i })), ","), Boo.Lang.Runtime.RuntimeServices.GetSlice(room.auxArray[1], string.Empty, new object[] { i + 1 })), "]"));
					Boo.Lang.Runtime.RuntimeServices.SetSlice(room.auxArray[0], string.Empty, new object[]
					{
						16,
						1
					});
				}
			}
		}
	}
}
