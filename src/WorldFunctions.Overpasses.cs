using UnityEngine;
using Boo.Lang;


public partial class WorldFunctions : MonoBehaviour
{
	/// <summary>
	/// Returns (-1,-1,-1,-1) when no overpass is possible. Otherwise x is the other room's
	/// arrayIndex, y is 0 when landing three cells over past a 6 cell and 1 when landing on the
	/// floor cell right after the wall, z is 0, 1 or 2 for the kind of link, and w is always -1.
	/// </summary>
	public virtual Vector4 TryOverpass(Floor floor, Room room, int roomIndex, int x, int y, int incX, int incY, bool eWT, bool tWT)
	{
		Vector4 returnValue;
		// canPass is never changed, so each "== canPass" test below just checks that the flag is
		// true.
		var canPass = true;
	
		//Gotta identify a wall/door in the appropriate place
		if(floor.grid[x,y] != 4) returnValue = new Vector4(-1,-1,-1,-1);	    
		else if(upperGrid[x,y] > 0) returnValue = new Vector4(-1,-1,-1,-1); //No roof in the wall's place
		//Out of bounds check
		else if(x + incX >= floor.grid.GetLength(0)) returnValue = new Vector4(-1,-1,-1,-1);
		else if(y + incY >= floor.grid.GetLength(1)) returnValue = new Vector4(-1,-1,-1,-1);
		else if(x + incX < 0) returnValue = new Vector4(-1,-1,-1,-1);
		else if(y + incY < 0) returnValue = new Vector4(-1,-1,-1,-1);
		else
		{
			//Can't overpass back into own room (dumbasses)
			var count = 0;
			// auxArray[1] is a flat list of x,y pairs, so count steps by 2 and count+1 must stay
			// in range. The cell behind the wall, opposite the step, being one of these pairs
			// stops the overpass.
			while(count < ((dynamic)room.auxArray[1]).length)
			{
				if(((dynamic)room.auxArray[1])[count] == (x-incX) && ((dynamic)room.auxArray[1])[count+1] == (y-incY))
				{
					return new Vector4(-1,-1,-1,-1);
				}
				count += 2;
			}
			
			//Not the same room, which means:
			//We gotta examine type of room we landed on, etc etc
			//Gonna be mostly a matter of:
			//Connect to where we want to connect, if possible. If it's not, try to connect as two way, regardless of where we might want to connect
			//If it's not possible to connect two way, connect back our way, charge our Arcadia, smile, and close all our cleanup clauses forever
			//Structured as nested ifs, because it make sense
			//Except in maze case
			Room otherRoom = null;
			// Landing here goes three cells over, e.g. x=5, incX=1 lands at x=8. That is why the
			// bounds are checked again with incX*3 before that cell is read.
			if(floor.grid[x+incX,y+incY] == 6)
			{
				if(groundLevelGrid[x+incX,y+incY] > 0) returnValue = new Vector4(-1,-1,-1,-1);
				//Don't connect to real stairs (as opposed to imaginary stairs or imaginary slopes)
				else if((slopeGrid[x+incX,y+incY] != 0) && (slopeGrid[x+incX,y+incY] != 10)) returnValue = new Vector4(-1,-1,-1,-1);
				//Out of bounds check again
				else if(x+incX*3 >= floor.grid.GetLength(0)) returnValue = new Vector4(-1,-1,-1,-1);
				else if(y+incY*3 >= floor.grid.GetLength(1)) returnValue = new Vector4(-1,-1,-1,-1);
				else if(x+incX*3 < 0) returnValue = new Vector4(-1,-1,-1,-1);
				else if(y+incY*3 < 0) returnValue = new Vector4(-1,-1,-1,-1);
				//Make sure there's a floor there
				else if(floor.grid[x+incX*3,y+incY*3] != 3) returnValue = new Vector4(-1,-1,-1,-1);
				else
				{
					otherRoom = floor.rooms[floor.indexGrid[x+incX*3,y+incY*3]];
					//Make sure it's not anything but a library (we can't overpass into master rooms, or trophy rooms, or anything)
					if(otherRoom.detailType.architectureType != ArchitectureType.Library) returnValue = new Vector4(-1,-1,-1,-1);
					else
					{
						//Oddball magic-fade-bonkers shit
						InitializeLibrary(otherRoom);
						if(otherRoom.auxArray != null)
						{
							count = 0;
							// auxArray[2] holds room indices. If roomIndex is already listed, the
							// rooms are linked and a second link is refused.
							while(count < ((dynamic)otherRoom.auxArray[2]).length)
							{
								if(((dynamic)otherRoom.auxArray[2])[count] == roomIndex)
								{
									return new Vector4(-1,-1,-1,-1);
								}
								count++;
							}
						}
						//Round libraries can't be overpassed into (but can be overpassed out of, because tempting), while square ones CAN with some limitations
						//Don't overpass into a study if the other room is a series of overlapping round study rooms - super weird spaghetti shit
						//Any positive legit spaghetti connections that are 2 walls over are gonna be taken care of afterwards anyway
						//Don't overpass into a study if room has any footbridges, because I don't wanna fuck with that
						if(((dynamic)otherRoom.auxArray[0])[0] == 2)
						{
							if(LibraryRoundBlockedHere(x+incX*3,y+incY*3,otherRoom))
							{
								return new Vector4(-1,-1,-1,-1);
							}
						
							if(((dynamic)otherRoom.auxArray[2]).length > 0)
							{
								return new Vector4(-1,-1,-1,-1);
							}
						
							count = 0;
							while(count < ((dynamic)otherRoom.auxArray[1]).length)
							{
								if((x+incX*3 == ((dynamic)otherRoom.auxArray[1])[count]) && (y+incY*3 == ((dynamic)otherRoom.auxArray[1])[count+1]))
								{
									return new Vector4(-1,-1,-1,-1);
								}
								count += 2;
							}
						}
						// Refuses a library whose exit flag is false while its target flag is
						// true.
						if(!otherRoom.exitWalkerThrough && otherRoom.targetWalkerThrough == canPass) returnValue = new Vector4(-1,-1,-1,-1);
						else if((otherRoom.exitWalkerThrough == eWT) && (otherRoom.targetWalkerThrough == tWT)) returnValue = new Vector4(otherRoom.arrayIndex,0,0,-1);
						else if((otherRoom.exitWalkerThrough == canPass) && !otherRoom.targetWalkerThrough) returnValue = new Vector4(otherRoom.arrayIndex,0,2,-1);
						else //Check to see if we need to init aux Array
						{
							// Index 17 is set only for libraries whose type slot is -1, and only
							// on the z=1 path.
							if(((dynamic)otherRoom.auxArray[0])[0] == -1) ((dynamic)otherRoom.auxArray[0])[17] = 1;
							returnValue = new Vector4(otherRoom.arrayIndex,0,1,-1);
						}
					}
				}
			}
			//Floor means overpassing into a master room, spidy!
			else if(floor.grid[x+incX,y+incY] == 3)
			{
				otherRoom = floor.rooms[floor.indexGrid[x+incX,y+incY]];
				if(otherRoom.detailType.architectureType != ArchitectureType.Library)
				{
					// Only master rooms with a masterGrid and access at the landing cell can be
					// entered from here.
					if(otherRoom.detailType.architectureType != ArchitectureType.MasterRoom) returnValue = new Vector4(-1,-1,-1,-1);
					//No shenanigans with ground rooms
					else if(otherRoom.masterGrid == null) returnValue = new Vector4(-1,-1,-1,-1);
					else if(!MasterRoomHasAccess(otherRoom,x+incX,y+incY,1)) returnValue = new Vector4(-1,-1,-1,-1);
					//Check for one ways
					else if((otherRoom.exitWalkerThrough == eWT) && (otherRoom.targetWalkerThrough == tWT)) returnValue = new Vector4(otherRoom.arrayIndex,1,0,-1); //Both can walk through, so vanilla spaghetti, then...
					else if((otherRoom.exitWalkerThrough == canPass) && !otherRoom.targetWalkerThrough) //True branching!
					{
						returnValue = new Vector4(otherRoom.arrayIndex,1,2,-1);
					}
					else returnValue = new Vector4(-1,-1,-1,-1);
				}
				else
				{
					//Oddball magic-fade-bonkers shit
					InitializeLibrary(otherRoom);
					if(otherRoom.auxArray != null)
					{
						count = 0;
						while(count < ((dynamic)otherRoom.auxArray[2]).length)
						{
							if(((dynamic)otherRoom.auxArray[2])[count] == roomIndex)
							{
								return new Vector4(-1,-1,-1,-1);
							}
							count++;
						}
					}
					//Round libraries can't be overpassed into (but can overpass out, because tempting), while square ones CAN with some limitations
					//Don't overpass into a study if the other room is a series of overlapping round study rooms - super weird spaghetti shit
					//Any positive legit spaghetti connections that are 2 walls over are gonna be taken care of afterwards anyway
					//Don't overpass into a study if room has any footbridges, because I don't wanna fuck with that
					if(((dynamic)otherRoom.auxArray[0])[0] == 2)
					{
						if(LibraryRoundBlockedHere(x+incX,y+incY,otherRoom))
						{
							return new Vector4(-1,-1,-1,-1);
						}
						
						if(((dynamic)otherRoom.auxArray[2]).length > 0)
						{
							return new Vector4(-1,-1,-1,-1);
						}
						
						count = 0;
						while(count < ((dynamic)otherRoom.auxArray[1]).length)
						{
							if((x+incX == ((dynamic)otherRoom.auxArray[1])[count]) && (y+incY == ((dynamic)otherRoom.auxArray[1])[count+1]))
							{
								return new Vector4(-1,-1,-1,-1);
							}
							count += 2;
						}
					}
					if((otherRoom.exitWalkerThrough == eWT) && (otherRoom.targetWalkerThrough == tWT)) returnValue = new Vector4(otherRoom.arrayIndex,1,0,-1);
					else if((otherRoom.exitWalkerThrough == canPass) && !otherRoom.targetWalkerThrough) returnValue = new Vector4(otherRoom.arrayIndex,1,2,-1);
					else //Check to see if we need to init aux Array
					{
						if(((dynamic)otherRoom.auxArray[0])[0] == -1) ((dynamic)otherRoom.auxArray[0])[17] = 1;
						returnValue = new Vector4(otherRoom.arrayIndex,1,1,-1);
					}
				}
			}
			else returnValue = new Vector4(-1,-1,-1,-1);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// auxArray[0][18] picks one corner of the 3x3 footprint from origin (0 to 3). That corner and
	/// its two neighbours inside the footprint are blocked. For 0 these are origin, origin+(0,1)
	/// and origin+(1,0). Any other value blocks nothing.
	/// </summary>
	public virtual bool LibraryRoundBlockedHere(int x, int y, Room otherRoom)
	{
		bool returnValue = false;
		if(((dynamic)otherRoom.auxArray[0])[18] == 0)
		{
			if(x == otherRoom.originX && y == otherRoom.originY) returnValue = true;
			else if(x == otherRoom.originX && y == otherRoom.originY+1) returnValue = true;
			else if(x == otherRoom.originX+1 && y == otherRoom.originY) returnValue = true;
		}
		if(((dynamic)otherRoom.auxArray[0])[18] == 1)
		{
			if(x == otherRoom.originX && y == otherRoom.originY+2) returnValue = true;
			else if(x == otherRoom.originX && y == otherRoom.originY+1) returnValue = true;
			else if(x == otherRoom.originX+1 && y == otherRoom.originY+2) returnValue = true;
		}
		if(((dynamic)otherRoom.auxArray[0])[18] == 2)
		{
			if(x == otherRoom.originX+2 && y == otherRoom.originY+2) returnValue = true;
			else if(x == otherRoom.originX+2 && y == otherRoom.originY+1) returnValue = true;
			else if(x == otherRoom.originX+1 && y == otherRoom.originY+2) returnValue = true;
		}
		if(((dynamic)otherRoom.auxArray[0])[18] == 3)
		{
			if(x == otherRoom.originX+2 && y == otherRoom.originY) returnValue = true;
			else if(x == otherRoom.originX+2 && y == otherRoom.originY+1) returnValue = true;
			else if(x == otherRoom.originX+1 && y == otherRoom.originY) returnValue = true;
		}
		return returnValue;
	}
	
	public virtual void CreateStudy(Floor floor, Room room)
	{
		//Try to create innerroom/library first if RNG is positive
		InitializeStudy(room);
		// Variants 3 to 5, 10, 13 and 14 count as boss rooms.
		var tempVariant = (int)room.gameplayVariant;
		var bossVariant = tempVariant >= 3 && tempVariant <= 5;
		bossVariant = bossVariant || tempVariant == 10 || tempVariant == 13 || tempVariant == 14;
		var bossRoom = bossVariant;
		// Boss rooms always skip this branch and try the pulpit first.
		if(UnityEngine.Random.value < ((dynamic)globalGameControls).studyInnerRoomRate && !bossRoom)
		{
			var innerRoomResult = false;
			
			innerRoomResult = CreateStudyInnerRoom(floor, room);
			// auxArray[0][11] records the result: 0 for inner room, 1 for pulpit. If both fail it
			// is left as InitializeStudy set it.
			if(innerRoomResult) ((dynamic)room.auxArray[0])[11] = 0;
			else if(CreateStudyPulpit(floor, room))
			{
				((dynamic)room.auxArray[0])[11] = 1;
				print("Couldn't create study innerRoom. Created pulpit instead");
			}
			else print("Study can't get innerRoom nor pulpit (Room with origin[" + room.originX + "," + room.originY + "])");
		}
		else //Create pulpit!
		{
			if(CreateStudyPulpit(floor, room)) ((dynamic)room.auxArray[0])[11] = 1;
			else if(CreateStudyInnerRoom(floor, room))
			{
				((dynamic)room.auxArray[0])[11] = 0;
				print("Couldn't create study pulpit. Created innerRoom instead");
			}
			else print("Study can't get pulpit nor innerRoom (Room with origin[" + room.originX + "," + room.originY + "])");
		}
		
		// Non-boss pulpit studies get a new variant from these six. Random.Range with int bounds
		// excludes the maximum, so the index runs from 0 to 5.
		if(((dynamic)room.auxArray[0])[11] == 1 && !bossRoom)
		{
			Variant[] variantArray = new Variant[]{Variant.MageAndMixed,Variant.SentryAndMelee,Variant.TurretsAndMage,Variant.MageAndMelee,Variant.MageAndRanged,Variant.RangedAndSkulls};
			room.gameplayVariant = variantArray[UnityEngine.Random.Range(0,variantArray.Length)];
		}
	}
}
