/*
 * Saving runs MakeSavegame, which gathers live references; then CopySavegame sends them once
 * through the binary format, giving a detached copy; then WriteSavegame stores that copy. Loading
 * runs LoadFromFile, which reads the bytes into activeSavegame, and then LoadActiveSavegame, which
 * copies them again and hands them to CharacterData, Inventory and WorldFunctions. In the byte
 * format each value starts with a tag byte. A database object is written as its path, and a
 * reference object met a second time is written as its order number, so shared references and
 * cycles come back as they were. The item, enemy and world arrays must be set before the first
 * save or load, because the path tables are built from them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

// Saves the game (the active character, its inventory and its world's floors) to a file per
// character under Application.persistentDataPath, and reads it back. The file holds a few plain
// values that the load game menu lists (by ES2 tag) and the whole Savegame, written field by field
// with a BinaryWriter. What the databases hold (item, enemy and world types, the races, their
// prefabs and textures) is written as a reference into them and found again when read back;
// other engine objects (spawned GameObjects) are not saved.
[Serializable]
public class SaveLoad : MonoBehaviour
{
	public string fileExtension = ".sav";
	
	public bool isSaving;
	
	/// <summary>
	/// The last saved or loaded copy; the only objects it shares with the running game are database
	/// entries.
	/// </summary>
	public Savegame activeSavegame;
	
	/// <summary>
	/// Kept from LoadActiveSavegame until DoInvShitForVetStart uses it and clears it.
	/// </summary>
	private Savegame veteranSavegame;
	
	/// <summary>
	/// True while LoadFromFile waits for its frame, and HasLoaded reports false in that time.
	/// </summary>
	private bool loading;
	
	private ItemArrays itemArrays;
	
	private EnemyArrays enemyArrays;
	
	private WorldArrays worldArrays;
	
	private GlobalGameControls globalGameControls;
	
	private CharacterData characterData;
	
	private WorldFunctions worldFunctions;
	
	private Inventory inventory;
	
	/// <summary>
	/// Keys are compared by reference, so two distinct but equal objects keep separate paths; null
	/// means both tables are built again on the next read or write.
	/// </summary>
	private Dictionary<object, string> dataPaths;
	
	/// <summary>
	/// The reverse table, from path to object, used when reading.
	/// </summary>
	private Dictionary<string, object> dataObjects;
	
	/// <summary>
	/// Static, so the field lists of each type are worked out once and shared by every instance.
	/// </summary>
	private static Dictionary<Type, List<FieldInfo>> savedFields = new Dictionary<Type, List<FieldInfo>>();
	
	/// <summary>
	/// The first byte written for every value; ReadValue picks how to read the rest from it.
	/// </summary>
	private const byte TagNull = 0;
	private const byte TagData = 1;
	private const byte TagValue = 2;
	private const byte TagRef = 3;
	private const byte TagObject = 4;
	
	
	/// <summary>
	/// Only finds the sibling components; the Set...Arrays calls still have to come before any save
	/// or load, because FindData reads those arrays.
	/// </summary>
	public virtual void Initialize()
	{
		globalGameControls = (GlobalGameControls)GetComponent(typeof(GlobalGameControls));
		characterData = (CharacterData)GetComponent(typeof(CharacterData));
		worldFunctions = (WorldFunctions)GetComponent(typeof(WorldFunctions));
		inventory = (Inventory)GetComponent(typeof(Inventory));
		
		activeSavegame = null;
		veteranSavegame = null;
		isSaving = false;
		loading = false;
	}
	
	public virtual void InitializeSettings()
	{
		isSaving = false;
		loading = false;
		Directory.CreateDirectory(Application.persistentDataPath);
	}
	
	public virtual void SetItemArrays(ItemArrays iA)
	{
		itemArrays = iA;
		// Dropping the path tables makes the next SavegameBytes or ReadSavegameBytes rebuild them
		// against the new arrays, and the two setters below do the same.
		dataPaths = null;
	}
	
	public virtual void SetNMEArrays(EnemyArrays eA)
	{
		enemyArrays = eA;
		dataPaths = null;
	}
	
	public virtual void SetWorldArrays(WorldArrays wA)
	{
		worldArrays = wA;
		dataPaths = null;
	}
	
	public virtual bool HasLoaded()
	{
		return !loading && activeSavegame != null;
	}
	
	public virtual void Save()
	{
		SaveToFile("activeSavegame");
	}
	
	// Takes the game as it is now into activeSavegame and writes it to the character's file,
	// the whole savegame under the tag savegameName.
	public virtual void SaveToFile(string savegameName)
	{
		isSaving = true;
		// The game state is copied at once, so later play cannot change what activeSavegame holds.
		activeSavegame = CopySavegame(MakeSavegame());
		WriteSavegame(activeSavegame, savegameName);
		isSaving = false;
	}
	
	public virtual IEnumerator SaveConsole()
	{
		// Waits out any save already running, then sets isSaving itself so a second waiting
		// SaveConsole keeps waiting; SaveToFile clears the flag at the end.
		while (isSaving)
		{
			yield return new WaitForEndOfFrame();
		}
		isSaving = true;
		yield return new WaitForEndOfFrame();
		SaveToFile("activeSavegame");
	}
	
	public virtual IEnumerator LoadFromFile(string fileName)
	{
		loading = true;
		yield return new WaitForEndOfFrame();
		// Only the tag holding the whole savegame is read; the plain tags are left to the load
		// game menu.
		activeSavegame = ReadSavegameBytes(ES2.Load<byte[]>(fileName + "?tag=activeSavegame"));
		loading = false;
		print("loaded " + fileName);
	}
	
	// Puts activeSavegame into the game: the character, the inventory and the world. A veteran start
	// takes the character only (its new world is made, its inventory comes in DoInvShitForVetStart).
	public virtual IEnumerator LoadActiveSavegame()
	{
		// Loading from a copy keeps the game's live objects from sharing anything with
		// activeSavegame.
		Savegame savegame = CopySavegame(activeSavegame);
		characterData.activeCharacter = savegame.character;
		if (GlobalGameControls.doingVeteranStart)
		{
			veteranSavegame = savegame;
			yield break;
		}
		inventory.PopulateInventory(savegame);
		inventory.AssignHotkeysFromSavegame(savegame);
		// The world is loaded last, and the character's saved position is passed along for placing
		// the player.
		yield return worldFunctions.StartCoroutine(worldFunctions.LoadSavedWorld(savegame.world, savegame.character.position));
	}
	
	public virtual void DoInvShitForVetStart()
	{
		inventory.PopulateInventory(veteranSavegame);
		inventory.AssignHotkeysFromSavegame(veteranSavegame);
		veteranSavegame = null;
	}
	
	public virtual NewCharData GetActiveNewCharData()
	{
		Character character = activeSavegame.character;
		NewCharData newCharData = new NewCharData();
		newCharData.name = character.name;
		newCharData.raceIndex = character.raceIndex;
		newCharData.headIndex = character.head;
		newCharData.colorIndex = character.colorIndex;
		// Depth and bracket come from the world only when its height is fixed; otherwise both are
		// -1.
		if (activeSavegame.world != null && activeSavegame.world.parameters.fixedHeight)
		{
			newCharData.dungeonDepth = activeSavegame.world.parameters.height;
			newCharData.depthBracket = activeSavegame.world.parameters.depthBracket;
		}
		else
		{
			newCharData.dungeonDepth = -1;
			newCharData.depthBracket = -1;
		}
		newCharData.permadeath = character.permadeath ? 1 : 0;
		newCharData.veteranIndex = character.veteranLevel;
		newCharData.storyIndex = character.storyIndex;
		newCharData.homeland = character.homeland;
		newCharData.nemesis = character.nemesis;
		newCharData.father = character.father;
		newCharData.mother = character.mother;
		newCharData.objective = character.objective;
		newCharData.dungeonName = character.dungeonName;
		newCharData.storyProgress = character.storyProgress;
		newCharData.eZMode = character.eZMode ? 1 : 0;
		return newCharData;
	}
	
	public virtual bool GetActiveIsPermadeath()
	{
		return activeSavegame != null && activeSavegame.character.permadeath;
	}
	
	public virtual void ClearFloors()
	{
		if (activeSavegame != null && activeSavegame.world != null)
			activeSavegame.world.floors.Clear();
	}
	
	// The death counts in the savegame too, so that quitting before the restart does not undo it.
	public virtual void SaveThatActiveCharJustDied()
	{
		characterData.activeCharacter.deathCounter++;
		// The stored savegame is updated only when it belongs to the same character; otherwise
		// only the live counter goes up.
		if (activeSavegame != null && activeSavegame.character.iD == characterData.activeCharacter.iD)
		{
			activeSavegame.character.deathCounter = characterData.activeCharacter.deathCounter;
			// What gets written is the stored savegame, not the current game, so play since the
			// last save is not written with it.
			WriteSavegame(activeSavegame, "activeSavegame");
		}
	}
	
	public virtual void DeleteSavegameByCharID(int iD)
	{
		// The file is named by character id, so character 7's file is "7.sav" with the default
		// extension.
		ES2.Delete(iD + fileExtension);
		if (activeSavegame != null && activeSavegame.character.iD == iD)
			activeSavegame = null;
	}
	
	public virtual Savegame MakeSavegame()
	{
		Savegame savegame = new Savegame();
		savegame.gameVersion = globalGameControls.gameVersion;
		// The player's position is stored in the character before the character goes into the
		// savegame.
		characterData.activeCharacter.position = globalGameControls.player.transform.position;
		savegame.character = characterData.activeCharacter;
		savegame.world = WorldFunctions.activeWorld;
		// These are live references; only CopySavegame, run on the result, detaches them.
		savegame.inventoryItems = itemArrays.inventoryItems;
		savegame.equipmentSlots = Inventory.equipmentSlots;
		savegame.hotKeys = Inventory.hotKeys;
		savegame.hotKeyItemNames = Inventory.hotKeyItemNames;
		return savegame;
	}
	
	// A copy that shares nothing with the game but what the databases hold.
	public virtual Savegame CopySavegame(Savegame savegame)
	{
		return ReadSavegameBytes(SavegameBytes(savegame));
	}
	
	public virtual void WriteSavegame(Savegame savegame, string savegameName)
	{
		Character c = savegame.character;
		string file = c.iD + fileExtension;
		byte[] bytes = SavegameBytes(savegame);
		// Deleting first means no tags from an older save, such as extra veteran brackets, remain
		// in the file.
		ES2.Delete(file);
		ES2.Save<float>(savegame.gameVersion, file + "?tag=gameVersion");
		ES2.Save<int>(c.raceIndex, file + "?tag=c.rI");
		ES2.Save<int>(c.head, file + "?tag=c.hD");
		ES2.Save<int>(c.colorIndex, file + "?tag=c.cI");
		ES2.Save<string>(c.name, file + "?tag=c.n");
		ES2.Save<int>(c.level, file + "?tag=c.l");
		ES2.Save<int>(c.floor, file + "?tag=c.f");
		ES2.Save<bool>(c.permadeath, file + "?tag=c.pD");
		ES2.Save<bool>(c.eZMode, file + "?tag=c.eZ");
		ES2.Save<int>(c.completedEnding, file + "?tag=c.cEd");
		ES2.Save<int>(c.veteranLevel, file + "?tag=c.vL");
		// One tag per veteran level: with veteranLevel 3 and two stored brackets, c.vDB[0] and
		// c.vDB[1] come from the list and c.vDB[2] is -1.
		for (int h = 0; h < c.veteranLevel; h++)
		{
			int bracket = -1;
			if (c.veteranDepthBrackets != null && h < c.veteranDepthBrackets.length)
				bracket = Convert.ToInt32(c.veteranDepthBrackets[h]);
			ES2.Save<int>(bracket, file + "?tag=c.vDB[" + h + "]");
		}
		// With no world, these tags hold false and -1.
		ES2.Save<bool>(savegame.world != null && savegame.world.parameters.fixedHeight, file + "?tag=w.pr.fH");
		ES2.Save<int>(savegame.world != null ? savegame.world.parameters.height : -1, file + "?tag=w.pr.h");
		ES2.Save<byte[]>(bytes, file + "?tag=" + savegameName);
		print("saved " + file);
	}
	
	public virtual byte[] SavegameBytes(Savegame savegame)
	{
		if (dataPaths == null)
			FindData();
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		// Each reference object is numbered in the order it is first written; ReadValue adds
		// objects to its list in the same order, so the numbers match.
		WriteValue(writer, savegame, new Dictionary<object, int>(ReferenceEqualityComparer.Instance));
		writer.Flush();
		return stream.ToArray();
	}
	
	public virtual Savegame ReadSavegameBytes(byte[] bytes)
	{
		if (dataPaths == null)
			FindData();
		BinaryReader reader = new BinaryReader(new MemoryStream(bytes));
		return (Savegame)ReadValue(reader, new List<object>());
	}
	
	// Everything the databases hold, each by the path it is found at.
	private void FindData()
	{
		dataPaths = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
		dataObjects = new Dictionary<string, object>();
		// With root set to true the arrays object itself gets no path; only what it holds is
		// registered, under paths such as "enemies/<field>/2".
		FindData(itemArrays, "items", true);
		FindData(enemyArrays, "enemies", true);
		FindData(worldArrays, "world", true);
		FindData(worldFunctions.artSecRoomDetailTypes, "secretRooms", false);   // the generator's own room types (a floor's secret room)
		FindData(characterData.races, "races", false);
	}
	
	private void FindData(object value, string path, bool root)
	{
		// A destroyed engine object compares equal to null and is skipped like a real null.
		if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
			return;
		Type type = value.GetType();
		// Value types and strings never get a path, and an object reached again keeps the first
		// path it got.
		if (type.IsValueType || value is string || dataPaths.ContainsKey(value))
			return;
		if (!root)
		{
			// Lists other than arrays are neither registered nor walked, so their contents are
			// saved by value.
			if (value is IList && !(value is System.Array))
				return;
			dataPaths[value] = path;
			dataObjects[path] = value;
			// An engine object is registered but not walked into.
			if (value is UnityEngine.Object)
				return;
		}
		if (value is System.Array)
		{
			int i = 0;
			foreach (object element in (System.Array)value)
			{
				FindData(element, path + "/" + i, false);
				i++;
			}
			return;
		}
		foreach (FieldInfo field in SavedFields(type))
			FindData(field.GetValue(value), path + "/" + field.Name, false);
	}
	
	private static List<FieldInfo> SavedFields(Type type)
	{
		List<FieldInfo> fields;
		if (savedFields.TryGetValue(type, out fields))
			return fields;
		fields = new List<FieldInfo>();
		// The list goes into the cache before it is filled, so a type whose fields lead back to
		// itself finds an entry.
		savedFields[type] = fields;
		// Walks up the base types, stopping before object, ValueType and MonoBehaviour, so fields
		// declared on MonoBehaviour and above are not included.
		for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Fields marked NonSerialized, delegates, Type values and pointers are never
				// saved.
				if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(Type).IsAssignableFrom(field.FieldType) || field.FieldType.IsPointer)
					continue;
				fields.Add(field);
			}
		}
		return fields;
	}
	
	private void WriteValue(BinaryWriter writer, object value, Dictionary<object, int> written)
	{
		if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
		{
			writer.Write(TagNull);
			return;
		}
		string path;
		// The database check comes first, so a database object is written as its path even when it
		// is an engine object or a list.
		if (dataPaths.TryGetValue(value, out path))
		{
			writer.Write(TagData);
			writer.Write(path);
			return;
		}
		Type type = value.GetType();
		// Any other engine object, and any native pointer value, is saved as null.
		if (value is UnityEngine.Object || type == typeof(IntPtr) || type == typeof(UIntPtr))
		{
			writer.Write(TagNull);
			return;
		}
		if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
		{
			writer.Write(TagValue);
			WriteType(writer, type);
			WritePlain(writer, value, type);
			return;
		}
		if (!type.IsValueType)
		{
			int id;
			if (written.TryGetValue(value, out id))
			{
				writer.Write(TagRef);
				writer.Write(id);
				return;
			}
			// The number is the count before adding, so the first object is 0 and the second 1;
			// structs are not numbered, and ReadValue does not add them to its list either.
			written[value] = written.Count;
		}
		writer.Write(TagObject);
		WriteType(writer, type);
		// The rank and each length are written, then the elements in foreach order, where the last
		// index changes fastest.
		if (value is System.Array)
		{
			System.Array array = (System.Array)value;
			writer.Write(array.Rank);
			for (int r = 0; r < array.Rank; r++)
				writer.Write(array.GetLength(r));
			foreach (object element in array)
				WriteValue(writer, element, written);
		}
		else if (value is IList)
		{
			IList list = (IList)value;
			writer.Write(list.Count);
			foreach (object element in list)
				WriteValue(writer, element, written);
		}
		else
		{
			// Each field is written with its name, so reading matches fields by name rather than
			// by position.
			List<FieldInfo> fields = SavedFields(type);
			writer.Write(fields.Count);
			foreach (FieldInfo field in fields)
			{
				writer.Write(field.Name);
				WriteValue(writer, field.GetValue(value), written);
			}
		}
	}
	
	private object ReadValue(BinaryReader reader, List<object> read)
	{
		byte tag = reader.ReadByte();
		switch (tag)
		{
			case TagNull:
				return null;
			case TagData:
				object data;
				// A path that no database object has any more comes back as null.
				dataObjects.TryGetValue(reader.ReadString(), out data);
				return data;
			case TagValue:
				return ReadPlain(reader, ReadType(reader));
			case TagRef:
				return read[reader.ReadInt32()];
		}
		Type type = ReadType(reader);
		if (type.IsArray)
		{
			int[] lengths = new int[reader.ReadInt32()];
			for (int r = 0; r < lengths.Length; r++)
				lengths[r] = reader.ReadInt32();
			System.Array array = System.Array.CreateInstance(type.GetElementType(), lengths);
			// The array is added before its elements are read, so an element that refers back to
			// it resolves.
			read.Add(array);
			int[] index = new int[lengths.Length];
			for (int k = 0; k < array.Length; k++)
			{
				// Turns the flat position k back into an index with the last dimension fastest:
				// for lengths [2,3] and k = 4, index[1] = 4 % 3 = 1, rest becomes 1, and index[0]
				// = 1 % 2 = 1.
				int rest = k;
				for (int r = lengths.Length - 1; r >= 0; r--)
				{
					index[r] = rest % lengths[r];
					rest /= lengths[r];
				}
				object element = ReadValue(reader, read);
				// An element that does not fit the element type is skipped and keeps its default.
				if (Fits(element, type.GetElementType()))
					array.SetValue(element, index);
			}
			return array;
		}
		if (typeof(IList).IsAssignableFrom(type))
		{
			// Needs a constructor without parameters; a non-public one is allowed.
			IList list = (IList)Activator.CreateInstance(type, true);
			read.Add(list);
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
				list.Add(ReadValue(reader, read));
			return list;
		}
		object value;
		if (type.IsValueType)
			value = Activator.CreateInstance(type);
		else
		{
			try
			{
				// A type with no parameterless constructor is made without running any constructor
				// or field initializer, so only the saved fields get values.
				value = Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				value = RuntimeHelpers.GetUninitializedObject(type);
			}
			// Only reference objects are added here, which matches the numbering WriteValue used.
			read.Add(value);
		}
		int fieldCount = reader.ReadInt32();
		for (int i = 0; i < fieldCount; i++)
		{
			string name = reader.ReadString();
			object fieldValue = ReadValue(reader, read);
			// A saved field the type no longer has is skipped, and a field missing from the file
			// keeps whatever value the object was made with.
			FieldInfo field = SavedFields(type).Find(f => f.Name == name);
			if (field != null && Fits(fieldValue, field.FieldType))
				field.SetValue(value, fieldValue);
		}
		return value;
	}
	
	private static bool Fits(object value, Type type)
	{
		// Null fits only where the target type is not a value type; any other value must be an
		// instance of the type.
		return value == null ? !type.IsValueType : type.IsInstanceOfType(value);
	}
	
	private static void WriteType(BinaryWriter writer, Type type)
	{
		writer.Write(type.Assembly.GetName().Name);
		writer.Write(type.FullName);
	}
	
	private static Type ReadType(BinaryReader reader)
	{
		string assembly = reader.ReadString();
		string name = reader.ReadString();
		Type type = null;
		// Only three assemblies are searched, and GetType throws when the assembly matches but the
		// name is not in it.
		foreach (Assembly known in new Assembly[] { typeof(SaveLoad).Assembly, typeof(object).Assembly, typeof(Vector3).Assembly })
			if (type == null && known.GetName().Name == assembly)
				type = known.GetType(name, true);
		// Engine objects and any type that IsSavedType rejects stop the load with an IOException.
		if (type == null || typeof(UnityEngine.Object).IsAssignableFrom(type) || !IsSavedType(type))
			throw new IOException("Unknown type in savegame: " + name);
		return type;
	}
	
	// The types a savegame may hold: the game's own, plain values, the engine's and generic collections of these; an engine object is never read itself.
	private static bool IsSavedType(Type type)
	{
		if (type.IsArray)
			return IsSavedType(type.GetElementType());
		if (typeof(Delegate).IsAssignableFrom(type))
			return false;
		if (type.IsGenericType)
			foreach (Type argument in type.GetGenericArguments())
				if (!IsSavedType(argument))
					return false;
		if (type.Assembly == typeof(SaveLoad).Assembly || type.Assembly == typeof(Vector3).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
			return true;
		// Beyond those, only the core library's generic collections are allowed, and their type
		// arguments were checked above.
		return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
	}
	
	private static void WritePlain(BinaryWriter writer, object value, Type type)
	{
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: writer.Write((bool)value); break;
			case TypeCode.Char: writer.Write((char)value); break;
			case TypeCode.String: writer.Write((string)value); break;
			case TypeCode.Single: writer.Write((float)value); break;
			case TypeCode.Double: writer.Write((double)value); break;
			case TypeCode.Decimal: writer.Write((decimal)value); break;
			case TypeCode.UInt64: writer.Write(Convert.ToUInt64(value)); break;
			// Every other integer type, and every enum whose underlying type is one of them, is
			// written as an 8-byte Int64; UInt64 is written apart because its values can go beyond
			// Int64.
			default: writer.Write(Convert.ToInt64(value)); break;
		}
	}
	
	private static object ReadPlain(BinaryReader reader, Type type)
	{
		TypeCode code = Type.GetTypeCode(type);
		switch (code)
		{
			case TypeCode.Boolean: return reader.ReadBoolean();
			case TypeCode.Char: return reader.ReadChar();
			case TypeCode.String: return reader.ReadString();
			case TypeCode.Single: return reader.ReadSingle();
			case TypeCode.Double: return reader.ReadDouble();
			case TypeCode.Decimal: return reader.ReadDecimal();
			case TypeCode.UInt64: return type.IsEnum ? Enum.ToObject(type, reader.ReadUInt64()) : reader.ReadUInt64();
		}
		long number = reader.ReadInt64();
		if (type.IsEnum)
			return Enum.ToObject(type, number);
		// Converts back to the original width; for example, a saved Int32 is read as Int64 and
		// then changed back to Int32.
		return Convert.ChangeType(number, code);
	}
}
