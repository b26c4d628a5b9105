/*
 * Lays out a study room's inner block. CreateStudyInnerRoom measures entrance-free runs from each
 * room corner and picks one corner block, or a centred block on rooms whose sides sum to 10. It
 * can tie that block to a roof side from PossibleRoofs, or place a stair through a corridor run
 * written into floor.secretPassageGrid, or put it on a random cell bordering the block. It marks
 * the block in room.miniMaze and reserved cells with 88 in room.objectGrid. Results go into
 * numbered slots through SetStudyAuxValue.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Returns false when no corner or centre candidate exists; the candidate scan only calls
	/// EntranceNear, so this method writes nothing in that case. Otherwise it completes the layout
	/// and returns true.
	/// </summary>
	public virtual bool CreateStudyInnerRoom( Floor floor , Room room  )
	{
		UnityScript.Lang.Array points = new UnityScript.Lang.Array();
		int x;
		int y;
		int i;
		int j;
		// h and w are run lengths measured from the current corner along y and x; objectXAdd and
		// objectYAdd are run lengths along the opposite edge, used to shrink a run that spans the
		// whole room.
		int h = 0;
		int w = 0;
		int objectXAdd = 0;
		int objectYAdd = 0;
		// Corner 0 is (originX, originY); each of the four corner blocks is tried only when its
		// corner cell itself is free of entrances.
		if ( !this.EntranceNear( room.originX , room.originY , floor ) ) 
		{
			x = room.originX;
			y = room.originY;
			// Counts cells up the corner's column until EntranceNear returns true or the room
			// ends. Example: origin (0,0), sizeY 4, no entrance in that column, so h ends at 4.
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( y < room.originY + room.sizeY ) )
			{
				h = h + 1;
				y = y + 1;
			}
			y = room.originY;
			x = room.originX;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( x < room.originX + room.sizeX ) )
			{
				w = w + 1;
				x = x + 1;
			}
			// A run across the full width also measures the far column. The block then cannot
			// reach past an entrance on that side.
			if ( w == room.sizeX ) 
			{
				x = room.originX + room.sizeX - 1;
				objectYAdd = 0;
				y = room.originY;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( y < room.originY + room.sizeY ) )
				{
					objectYAdd = objectYAdd + 1;
					y = y + 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				y = room.originY + room.sizeY - 1;
				objectXAdd = 0;
				x = room.originX;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( x < room.originX + room.sizeX ) )
				{
					objectXAdd = objectXAdd + 1;
					x = x + 1;
				}
			}
			// w is clamped first, so h is clamped only if w still equals sizeX after that step.
			// Example: w=5=sizeX, h=4=sizeY, objectXAdd=3 gives w=3, and h stays 4.
			if ( h == room.sizeY ) 
			{
				w = Mathf.Min( objectXAdd , w );
			}
			if ( w == room.sizeX ) 
			{
				h = Mathf.Min( objectYAdd , h );
			}
			// Each candidate is stored as (corner index, max width, max depth); the corner index
			// later selects entries of setUpCorners and the direction tables.
			points.Push( new Vector3( 0 , w , h ) );
		}
		// Corner 1 is (originX, top row); depth is counted downward, so the y loop stops below
		// originY instead of at originY+sizeY.
		if ( !this.EntranceNear( room.originX , room.originY + room.sizeY - 1 , floor ) ) 
		{
			h = 0;
			w = 0;
			x = room.originX;
			y = room.originY + room.sizeY - 1;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( y >= room.originY ) )
			{
				h = h + 1;
				y = y - 1;
			}
			y = room.originY + room.sizeY - 1;
			x = room.originX;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( x < room.originX + room.sizeX ) )
			{
				w = w + 1;
				x = x + 1;
			}
			if ( w == room.sizeX ) 
			{
				x = room.originX + room.sizeX - 1;
				objectYAdd = 0;
				y = room.originY + room.sizeY - 1;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( y >= room.originY ) )
				{
					objectYAdd = objectYAdd + 1;
					y = y - 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				y = room.originY;
				objectXAdd = 0;
				x = room.originX;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( x < room.originX + room.sizeX ) )
				{
					objectXAdd = objectXAdd + 1;
					x = x + 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				w = Mathf.Min( objectXAdd , w );
			}
			if ( w == room.sizeX ) 
			{
				h = Mathf.Min( objectYAdd , h );
			}
			points.Push( new Vector3( 1 , w , h ) );
		}
		// Corner 2 is the far corner; both runs count toward the origin.
		if ( !this.EntranceNear( room.originX + room.sizeX - 1 , room.originY + room.sizeY - 1 , floor ) ) 
		{
			h = 0;
			w = 0;
			x = room.originX + room.sizeX - 1;
			y = room.originY + room.sizeY - 1;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( y >= room.originY ) )
			{
				h = h + 1;
				y = y - 1;
			}
			y = room.originY + room.sizeY - 1;
			x = room.originX + room.sizeX - 1;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( x >= room.originX ) )
			{
				w = w + 1;
				x = x - 1;
			}
			if ( w == room.sizeX ) 
			{
				x = room.originX;
				objectYAdd = 0;
				y = room.originY + room.sizeY - 1;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( y >= room.originY ) )
				{
					objectYAdd = objectYAdd + 1;
					y = y - 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				y = room.originY;
				objectXAdd = 0;
				x = room.originX + room.sizeX - 1;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( x >= room.originX ) )
				{
					objectXAdd = objectXAdd + 1;
					x = x - 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				w = Mathf.Min( objectXAdd , w );
			}
			if ( w == room.sizeX ) 
			{
				h = Mathf.Min( objectYAdd , h );
			}
			points.Push( new Vector3( 2 , w , h ) );
		}
		// Corner 3 is (right column, originY); width counts leftward and depth upward.
		if ( !this.EntranceNear( room.originX + room.sizeX - 1 , room.originY , floor ) ) 
		{
			h = 0;
			w = 0;
			x = room.originX + room.sizeX - 1;
			y = room.originY;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( y < room.originY + room.sizeY ) )
			{
				h = h + 1;
				y = y + 1;
			}
			y = room.originY;
			x = room.originX + room.sizeX - 1;
			while ( ( !this.EntranceNear( x , y , floor ) ) && ( x >= room.originX ) )
			{
				w = w + 1;
				x = x - 1;
			}
			if ( w == room.sizeX ) 
			{
				x = room.originX;
				objectYAdd = 0;
				y = room.originY;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( y < room.originY + room.sizeY ) )
				{
					objectYAdd = objectYAdd + 1;
					y = y + 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				y = room.originY + room.sizeY - 1;
				objectXAdd = 0;
				x = room.originX + room.sizeX - 1;
				while ( ( !this.EntranceNear( x , y , floor ) ) && ( x >= room.originX ) )
				{
					objectXAdd = objectXAdd + 1;
					x = x - 1;
				}
			}
			if ( h == room.sizeY ) 
			{
				w = Mathf.Min( objectXAdd , w );
			}
			if ( w == room.sizeX ) 
			{
				h = Mathf.Min( objectYAdd , h );
			}
			points.Push( new Vector3( 3 , w , h ) );
		}
		// Index 4 is the centre candidate, offered only when sizeX+sizeY is 10 and with a fixed 3
		// by 3 maximum.
		if ( room.sizeX + room.sizeY == 10 ) 
		{
			points.Push( new Vector3( 4 , 3 , 3 ) );
		}
		if ( points.length != 0 ) 
		{
			Vector3 selectedPoint = Vector3.zero;
			// Entries 0 to 3 are the corner cells in candidate-index order; entry 4 is the centre
			// cell, computed with integer division of the sizes.
			Vector2[] setUpCorners = new Vector2[]{new Vector2( room.originX , room.originY ),new Vector2( room.originX , room.originY + room.sizeY - 1 ),new Vector2( room.originX + room.sizeX - 1 , room.originY + room.sizeY - 1 ),new Vector2( room.originX + room.sizeX - 1 , room.originY ),new Vector2( room.originX + Mathf.FloorToInt( room.sizeX / 2 ) , room.originY + Mathf.FloorToInt( room.sizeY / 2 ) )};
			bool noRoofEntry = true;
			// A z of -1 in roofSetUp means no roof side was chosen; the later SetRoof call and aux
			// slot 3 test roofSetUp.z >= 0.
			Vector4 roofSetUp = new Vector4( -1 , -1 , -1 , -1 );
			UnityScript.Lang.Array pointsList = (UnityScript.Lang.Array) null;
			bool noSolution;
			UnityScript.Lang.Array possibleRoofSides;
			int roofIndex;
			// The roof-entry chance is read late-bound from globalGameControls and compared with a
			// uniform random value.
			if ( ( UnityEngine.Random.value < Convert.ToSingle( UnityRuntimeServices.GetProperty( this.globalGameControls , "studyRoofEntryRate" ) ) ) ) 
			{
				noRoofEntry = false;
				possibleRoofSides = this.PossibleRoofs( floor , room , room.exitWalkerThrough , room.targetWalkerThrough );
				pointsList = new UnityScript.Lang.Array();
				i = 0;
				while ( i < points.length )
				{
					noSolution = false;
					roofIndex = 0;
					while ( ( roofIndex < possibleRoofSides.length ) && !noSolution )
					{
						// A side whose x is 0 is matched against the corner's x coordinate, any
						// other against its y. A candidate is kept when some side's z lies within
						// 3 cells, e.g. corner x 10 and z 12 gives 2. Here noSolution is the found
						// flag.
						if ( ( ((Vector4)possibleRoofSides[roofIndex]).x == 0 ) ) 
						{
							if ( ( Mathf.Abs( setUpCorners[(int)((Vector3)points[i]).x].x - ((Vector4)possibleRoofSides[roofIndex]).z ) < 4 ) ) 
							{
								noSolution = true;
							}
						}
						else
						{
							if ( ( Mathf.Abs( setUpCorners[(int)((Vector3)points[i]).x].y - ((Vector4)possibleRoofSides[roofIndex]).z ) < 4 ) ) 
							{
								noSolution = true;
							}
						}
						roofIndex = roofIndex + 1;
					}
					if ( noSolution ) 
					{
						pointsList.Push( points[i] );
					}
					i = i + 1;
				}
				// If no candidate lies near any roof side, the method falls back to the stair
				// layout as if no roof entry was rolled.
				if ( ( pointsList.length == 0 ) ) 
				{
					noRoofEntry = true;
				}
				else
				{
					selectedPoint = (Vector3)( pointsList[UnityEngine.Random.Range( 0 , pointsList.length )] );
					noSolution = false;
					roofIndex = 0;
					// Sides are scanned cyclically from a random offset, so the first matching
					// side found is random. A match is certain, because the selected candidate
					// passed the filter above. roofSetUp keeps that matching side.
					int roofOffset = UnityEngine.Random.Range( 0 , possibleRoofSides.length );
					while ( ( roofIndex < possibleRoofSides.length ) && ( !noSolution ) )
					{
						roofSetUp = (Vector4)( possibleRoofSides[( roofOffset + roofIndex ) % possibleRoofSides.length] );
						if ( ( roofSetUp.x == 0 ) ) 
						{
							if ( ( Mathf.Abs( setUpCorners[(int)selectedPoint.x].x - roofSetUp.z ) < 4 ) ) 
							{
								noSolution = true;
								// Width is redrawn from the roof distance up to the maximum width,
								// inclusive, since integer Random.Range excludes its upper bound.
								// Example: distance 2 and max width 4 gives 2, 3 or 4. Depth is
								// drawn from 1 to the maximum depth.
								selectedPoint.y = UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( Mathf.Abs( setUpCorners[(int)selectedPoint.x].x - roofSetUp.z ) ) , UnityScript.Lang.UnityBuiltins.parseInt( selectedPoint.y + 1 ) );
								selectedPoint.z = UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( 1 ) , UnityScript.Lang.UnityBuiltins.parseInt( selectedPoint.z + 1 ) );
							}
						}
						else
						{
							if ( ( Mathf.Abs( setUpCorners[(int)selectedPoint.x].y - roofSetUp.z ) < 4 ) ) 
							{
								noSolution = true;
								selectedPoint.z = UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( Mathf.Abs( setUpCorners[(int)selectedPoint.x].y - roofSetUp.z ) ) , UnityScript.Lang.UnityBuiltins.parseInt( selectedPoint.z + 1 ) );
								selectedPoint.y = UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( 1 ) , UnityScript.Lang.UnityBuiltins.parseInt( selectedPoint.y + 1 ) );
							}
						}
						roofIndex = roofIndex + 1;
					}
					// The centre block ignores the roof-driven sizes and takes 2 or 3 cells on
					// each axis.
					if ( ( selectedPoint.x == 4 ) ) 
					{
						selectedPoint.y = UnityEngine.Random.Range( 2 , 4 );
						selectedPoint.z = UnityEngine.Random.Range( 2 , 4 );
					}
				}
			}
			Vector3 stairPos = new Vector3( -1 , -1 , -1 );
			Vector3 stairBegin = Vector3.zero;
			Vector3 stairEntrance = Vector3.zero;
			Vector3 stairSButch = Vector3.zero;
			float stairsAngle = 0;
			// For a corner index c, vectorsX[c].x and vectorsY[c].x are the x and y steps into the
			// room. vectorsX[c].y repeats the y step and vectorsY[c].y the x step. Example: corner
			// 2 steps (-1,-1). Entry 4 steps +x,+y for the centre.
			Vector2[] vectorsX = new Vector2[]{new Vector2( 1 , 1 ),new Vector2( 1 , -1 ),new Vector2( -1 , -1 ),new Vector2( -1 , 1 ),new Vector2( 1 , 1 )};
			Vector2[] vectorsY = new Vector2[]{new Vector2( 1 , 1 ),new Vector2( -1 , 1 ),new Vector2( -1 , -1 ),new Vector2( 1 , -1 ),new Vector2( 1 , 1 )};
			bool forceSpecialStep = false;
			UnityScript.Lang.Array possibleSpecialPosition = new UnityScript.Lang.Array();
			if ( noRoofEntry ) 
			{
				// Without a roof, width and depth are drawn from 2 up to the candidate's maxima
				// inclusive.
				selectedPoint = (Vector3)( points[UnityEngine.Random.Range( 0 , points.length )] );
				selectedPoint.y = UnityEngine.Random.Range( 2 , UnityScript.Lang.UnityBuiltins.parseInt( selectedPoint.y + 1 ) );
				selectedPoint.z = UnityEngine.Random.Range( 2 , UnityScript.Lang.UnityBuiltins.parseInt( selectedPoint.z + 1 ) );
			}
			if ( ( selectedPoint.x != 4 ) ) 
			{
				i = 0;
				// Collects cells along the row just past the block's depth whose grid value is 3.
				// Each is facing back toward the block, away from the y step.
				while ( i < selectedPoint.y )
				{
					x = (int)( setUpCorners[(int)selectedPoint.x].x + vectorsX[(int)selectedPoint.x].x * i );
					y = (int)( setUpCorners[(int)selectedPoint.x].y + vectorsY[(int)selectedPoint.x].x * selectedPoint.z );
					if ( ( floor.grid[x,y] == 3 ) ) 
					{
						possibleSpecialPosition.Push( new Vector3( x , y , this.IncsToOrientation( 0 , (int)( -vectorsX[(int)selectedPoint.x].y ) ) ) );
					}
					i = i + 1;
				}
				i = 0;
				// Same for the column just past the block's width, facing against the x step.
				while ( i < selectedPoint.z )
				{
					y = (int)( setUpCorners[(int)selectedPoint.x].y + vectorsY[(int)selectedPoint.x].x * i );
					x = (int)( setUpCorners[(int)selectedPoint.x].x + vectorsX[(int)selectedPoint.x].x * selectedPoint.y );
					if ( ( floor.grid[x,y] == 3 ) ) 
					{
						possibleSpecialPosition.Push( new Vector3( x , y , this.IncsToOrientation( (int)( -vectorsY[(int)selectedPoint.x].y ) , 0 ) ) );
					}
					i = i + 1;
				}
			}
			else
			{
				// The centre block occupies originX+1..originX+width and originY+1..originY+depth.
				// These loops list the ring of cells above, below and on both sides of it, with
				// fixed facings and no grid check.
				i = 1;
				while ( i < selectedPoint.y + 1 )
				{
					x = room.originX + i;
					y = (int)( room.originY + selectedPoint.z + 1 );
					possibleSpecialPosition.Push( new Vector3( x , y , 180 ) );
					y = room.originY;
					possibleSpecialPosition.Push( new Vector3( x , y , 0 ) );
					i = i + 1;
				}
				i = 1;
				while ( i < selectedPoint.z + 1 )
				{
					y = room.originY + i;
					x = (int)( room.originX + selectedPoint.y + 1 );
					possibleSpecialPosition.Push( new Vector3( x , y , 270 ) );
					x = room.originX;
					possibleSpecialPosition.Push( new Vector3( x , y , 90 ) );
					i = i + 1;
				}
			}
			// Debug output of the room size and chosen block.
			UnityEngine.MonoBehaviour.print( ( "ROOMSIZE = [" + room.sizeX + "," + room.sizeY + "]" ) );
			UnityEngine.MonoBehaviour.print( ( "INNERROOM = " + selectedPoint ) );
			float stairDirX;
			float stairDirY;
			if ( noRoofEntry ) 
			{
				if ( ( selectedPoint.x != 4 ) ) 
				{
					noSolution = false;
					// The search starts one row outside the room, behind the corner's edge, at the
					// corner's x.
					x = (int)( setUpCorners[(int)selectedPoint.x].x );
					y = (int)( setUpCorners[(int)selectedPoint.x].y - vectorsX[(int)selectedPoint.x].y );
					i = 0;
					// The run may only continue over cells with grid value 4 and no existing
					// secret-passage mark, for at most 7 cells.
					while ( ( !noSolution ) && ( i < 7 ) && ( floor.grid[(int)( x + i * vectorsX[(int)selectedPoint.x].x ),y] == 4 && floor.secretPassageGrid[(int)( x + i * vectorsX[(int)selectedPoint.x].x ),y] == 0 ) )
					{
						// Once the run is past the block's width, the cell one step back inside
						// must have grid value 3; otherwise the row search stops. On success the
						// stair goes on that inside cell. The begin and entrance codes are 1 or 3
						// by the y step's sign.
						if ( ( i >= selectedPoint.y ) ) 
						{
							if ( ( floor.grid[(int)( x + i * vectorsX[(int)selectedPoint.x].x ),(int)( y + vectorsX[(int)selectedPoint.x].y )] != 3 ) ) 
							{
								break;
							}
							else
							{
								noSolution = true;
								stairPos = new Vector3( x + i * vectorsX[(int)selectedPoint.x].x , y + vectorsX[(int)selectedPoint.x].y , this.IncsToOrientation( 0 , (int)( -vectorsX[(int)selectedPoint.x].y ) ) );
								stairSButch = new Vector3( vectorsX[(int)selectedPoint.x].x , 0 , 6 );
								if ( ( vectorsX[(int)selectedPoint.x].y > 0 ) ) 
								{
									stairBegin = new Vector3( x + i * vectorsX[(int)selectedPoint.x].x , y , 1 );
									stairEntrance = new Vector3( x , y , 1 );
								}
								else
								{
									stairBegin = new Vector3( x + i * vectorsX[(int)selectedPoint.x].x , y , 3 );
									stairEntrance = new Vector3( x , y , 3 );
								}
								break;
							}
						}
						i = i + 1;
					}
					// If the row search failed, the same search runs down the column beside the
					// corner, with codes 2 or 4 and run code 5.
					if ( !noSolution ) 
					{
						x = (int)( setUpCorners[(int)selectedPoint.x].x - vectorsY[(int)selectedPoint.x].y );
						y = (int)( setUpCorners[(int)selectedPoint.x].y );
						i = 0;
						while ( ( !noSolution ) && ( i < 7 ) && ( floor.grid[x,(int)( y + i * vectorsY[(int)selectedPoint.x].x )] == 4 && floor.secretPassageGrid[x,(int)( y + i * vectorsY[(int)selectedPoint.x].x )] == 0 ) )
						{
							if ( ( i >= selectedPoint.z ) ) 
							{
								if ( ( floor.grid[(int)( x + vectorsY[(int)selectedPoint.x].y ),(int)( y + i * vectorsY[(int)selectedPoint.x].x )] != 3 ) ) 
								{
									break;
								}
								else
								{
									noSolution = true;
									stairPos = new Vector3( x + vectorsY[(int)selectedPoint.x].y , y + i * vectorsY[(int)selectedPoint.x].x , this.IncsToOrientation( (int)( -vectorsY[(int)selectedPoint.x].y ) , 0 ) );
									stairSButch = new Vector3( 0 , vectorsY[(int)selectedPoint.x].x , 5 );
									if ( ( vectorsY[(int)selectedPoint.x].y > 0 ) ) 
									{
										stairBegin = new Vector3( x , y + i * vectorsY[(int)selectedPoint.x].x , 2 );
										stairEntrance = new Vector3( x , y , 2 );
									}
									else
									{
										stairBegin = new Vector3( x , y + i * vectorsY[(int)selectedPoint.x].x , 4 );
										stairEntrance = new Vector3( x , y , 4 );
									}
									break;
								}
							}
							i = i + 1;
						}
					}
					// With no corridor run found, the stair falls back to a random bordering cell.
					if ( !noSolution ) 
					{
						forceSpecialStep = true;
					}
					else
					{
						x = (int)( stairEntrance.x );
						y = (int)( stairEntrance.y );
						// Marks the entrance and begin cells with their codes, then fills the
						// cells strictly between them with the run code. Example: entrance x 10,
						// step +1, begin x 13 fills x 11 and 12 with 6.
						floor.secretPassageGrid[x,y] = (int)( stairEntrance.z );
						floor.secretPassageGrid[(int)( stairBegin.x ),(int)( stairBegin.y )] = (int)( stairBegin.z );
						i = 1;
						noSolution = false;
						while ( ( i < 7 ) && ( !noSolution ) )
						{
							if ( ( ( ( x + i * stairSButch.x == stairBegin.x ) && ( ( y + i * stairSButch.y ) == stairBegin.y ) ) ) ) 
							{
								noSolution = true;
								break;
							}
							else
							{
								floor.secretPassageGrid[(int)( x + i * stairSButch.x ),(int)( y + i * stairSButch.y )] = (int)( stairSButch.z );
							}
							i = i + 1;
						}
						// Only one of the step's components is non-zero, so exactly one branch
						// sets the angle: +x 90, -x 270, +y 0, -y 180.
						stairDirX = stairSButch.x;
						if ( stairDirX == 1 ) 
						{
							stairsAngle = 90;
						}
						else if ( stairDirX == -1 ) 
						{
							stairsAngle = 270;
						}
						stairDirY = stairSButch.y;
						if ( stairDirY == 1 ) 
						{
							stairsAngle = 0;
						}
						else if ( stairDirY == -1 ) 
						{
							stairsAngle = 180;
						}
					}
				}
				else
				{
					// A centre block has no corridor search, so its stair always comes from the
					// bordering cells.
					forceSpecialStep = true;
				}
				if ( forceSpecialStep ) 
				{
					// The chosen cell is removed so later picks from the same list cannot reuse
					// it.
					roofIndex = UnityEngine.Random.Range( 0 , possibleSpecialPosition.length );
					stairPos = (Vector3)( possibleSpecialPosition[roofIndex] );
					possibleSpecialPosition.RemoveAt( roofIndex );
				}
			}
			Vector3 intX = new Vector3( -1 , -1 , -1 );
			// Every layout takes one more bordering cell here, so the list must still hold an
			// entry at this point.
			roofIndex = UnityEngine.Random.Range( 0 , possibleSpecialPosition.length );
			intX = (Vector3)( possibleSpecialPosition[roofIndex] );
			possibleSpecialPosition.RemoveAt( roofIndex );
			Vector3 mainPaintingPosition = new Vector3( -1 , -1 , -1 );
			// A second optional pick, gated by the seeThroughPaintingRate chance; without it the
			// position stays at -1 and no cell is reserved.
			if ( ( UnityEngine.Random.value < Convert.ToSingle( UnityRuntimeServices.GetProperty( this.globalGameControls , "seeThroughPaintingRate" ) ) ) ) 
			{
				roofIndex = UnityEngine.Random.Range( 0 , possibleSpecialPosition.length );
				mainPaintingPosition = (Vector3)( possibleSpecialPosition[roofIndex] );
				possibleSpecialPosition.RemoveAt( roofIndex );
			}
			// miniMaze is indexed relative to the room origin, so the corner cell is converted to
			// room coordinates first; the centre block starts at (1,1).
			room.miniMaze = new bool[ room.sizeX , room.sizeY];
			if ( ( selectedPoint.x != 4 ) ) 
			{
				x = (int)( setUpCorners[(int)selectedPoint.x].x - room.originX );
				y = (int)( setUpCorners[(int)selectedPoint.x].y - room.originY );
			}
			else
			{
				x = 1;
				y = 1;
			}
			i = 0;
			while ( i < selectedPoint.y )
			{
				j = 0;
				while ( j < selectedPoint.z )
				{
					// Example: origin (10,20), size 6x5, corner 2, width 3, depth 2. Start is
					// (5,4), so x 5,4,3 by y 4,3 become true.
					room.miniMaze[(int)( x + i * vectorsX[(int)selectedPoint.x].x ),(int)( y + j * vectorsY[(int)selectedPoint.x].x )] = true;
					j = j + 1;
				}
				i = i + 1;
			}
			if ( ( mainPaintingPosition.x >= 0 ) ) 
			{
				// 88 reserves the cell in room.objectGrid; positions are stored in floor
				// coordinates and converted to room coordinates here.
				room.objectGrid[(int)( mainPaintingPosition.x - room.originX ),(int)( mainPaintingPosition.y - room.originY )] = 88;
			}
			if ( ( stairPos.x >= 0 ) ) 
			{
				room.objectGrid[(int)( stairPos.x - room.originX ),(int)( stairPos.y - room.originY )] = 88;
			}
			// SetRoof receives the side as a Vector3, dropping its w component.
			if ( ( roofSetUp.z >= 0 ) ) 
			{
				this.SetRoof( (Vector3)( roofSetUp ) , room , floor );
			}
			SetStudyAuxValue( room , 0 , selectedPoint.x );
			SetStudyAuxValue( room , 1 , selectedPoint.y );
			SetStudyAuxValue( room , 2 , selectedPoint.z );
			// Slot 3 records the stair mode: 0 for roof entry, 2 for a stair on a bordering cell,
			// and 1 for a corridor stair.
			if ( ( roofSetUp.z >= 0 ) ) 
			{
				SetStudyAuxValue( room , 3 , 0 );
			}
			else if ( forceSpecialStep ) 
			{
				SetStudyAuxValue( room , 3 , 2 );
			}
			else
			{
				SetStudyAuxValue( room , 3 , 1 );
			}
			SetStudyAuxValue( room , 4 , stairPos.x );
			SetStudyAuxValue( room , 5 , stairPos.y );
			SetStudyAuxValue( room , 6 , stairPos.z );
			SetStudyAuxValue( room , 7 , mainPaintingPosition.x );
			SetStudyAuxValue( room , 8 , mainPaintingPosition.y );
			SetStudyAuxValue( room , 9 , mainPaintingPosition.z );
			SetStudyAuxValue( room , 10 , stairsAngle );
			// Slot 11 is not written by this method.
			SetStudyAuxValue( room , 12 , intX.x );
			SetStudyAuxValue( room , 13 , intX.y );
			SetStudyAuxValue( room , 14 , intX.z );
			if ( ( selectedPoint.x != 4 ) ) 
			{
				x = (int)( setUpCorners[(int)selectedPoint.x].x );
				y = (int)( setUpCorners[(int)selectedPoint.x].y );
			}
			else
			{
				x = 1 + room.originX;
				y = 1 + room.originY;
			}
			Vector2[] stepVectors = new Vector2[]{new Vector2( 1 , 1 ),new Vector2( 1 , -1 ),new Vector2( -1 , -1 ),new Vector2( -1 , 1 ),new Vector2( 1 , 1 )};
			// Slots 15/16 and 24/25 are two independent random cells drawn between the block's
			// start coordinate and the start plus width or depth times the corner's step;
			// stepVectors matches vectorsX.
			SetStudyAuxValue( room , 15 , UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( x ) , UnityScript.Lang.UnityBuiltins.parseInt( x + selectedPoint.y * stepVectors[(int)selectedPoint.x].x ) ) );
			SetStudyAuxValue( room , 16 , UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( y ) , UnityScript.Lang.UnityBuiltins.parseInt( y + selectedPoint.z * stepVectors[(int)selectedPoint.x].y ) ) );
			SetStudyAuxValue( room , 24 , UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( x ) , UnityScript.Lang.UnityBuiltins.parseInt( x + selectedPoint.y * stepVectors[(int)selectedPoint.x].x ) ) );
			SetStudyAuxValue( room , 25 , UnityEngine.Random.Range( UnityScript.Lang.UnityBuiltins.parseInt( y ) , UnityScript.Lang.UnityBuiltins.parseInt( y + selectedPoint.z * stepVectors[(int)selectedPoint.x].y ) ) );
			SetStudyAuxValue( room , 17 , stairBegin.x );
			SetStudyAuxValue( room , 18 , stairBegin.y );
			SetStudyAuxValue( room , 19 , stairEntrance.x );
			SetStudyAuxValue( room , 20 , stairEntrance.y );
			// The entrance usually lies outside the room, so Clamp pulls it onto the room edge.
			// Example: origin (10,20) and entrance (10,19) give relative (0,-1), clamped to (0,0).
			if ( ( stairEntrance.x >= 0 ) ) 
			{
				room.objectGrid[(int)( Mathf.Clamp( stairEntrance.x - room.originX , 0 , room.sizeX - 1 ) ),(int)( Mathf.Clamp( stairEntrance.y - room.originY , 0 , room.sizeY - 1 ) )] = 88;
				UnityEngine.MonoBehaviour.print( ( "_________ set object grid 88 at grid tile [" + ( Mathf.Clamp( stairEntrance.x - room.originX , 0 , room.sizeX - 1 ) + room.originX ) + "," + ( Mathf.Clamp( stairEntrance.y - room.originY , 0 , room.sizeY - 1 ) + room.originY ) + "]" ) );
			}
			// The bed position is recorded in slots 21 to 23 and reserved only when its y is
			// non-negative.
			Vector3 studyBedPos = this.GetStudyBedPosition( floor , room );
			SetStudyAuxValue( room , 21 , studyBedPos.x );
			SetStudyAuxValue( room , 22 , studyBedPos.y );
			SetStudyAuxValue( room , 23 , studyBedPos.z );
			if ( ( studyBedPos.y >= 0 ) ) 
			{
				room.objectGrid[(int)( studyBedPos.x - room.originX ),(int)( studyBedPos.y - room.originY )] = 88;
			}
			// Paintings are added after every reserved cell has been marked.
			this.AddStudyPaintings( room );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Performs a Boo runtime late-bound indexed set on room.auxArray[0], writing value at index in
	/// whatever collection that element holds.
	/// </summary>
	private static void SetStudyAuxValue( Room room , int index , object value )
	{
		RuntimeServices.SetSlice( room.auxArray[0] , string.Empty , new object[]{ index , value } );
	}

}
