/*
 * Stores one character's saved state (placement in the world, run settings, backstory, bindings,
 * attributes, combat stats, skills and progress) as a serializable record of public fields. Clone
 * builds a field-by-field copy with its own arrays and Array lists, so later edits to the copy's
 * containers leave the original's containers alone. SetRace fills the race reference from
 * raceIndex, using an array the caller supplies.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class Character
{
	//misc
	public int itemSpawnCount;
	public int iD;
	public Vector3 position;
	public int floor;
	public World world;
	public int activeRoomIndex;
	public int activeCorridorIndex;
	public float currentHunger;
	public float currentHealth;
	public int gold;
	
	public int accumDLevel;
	public bool eZMode;
	public bool permadeath;
	public int veteranLevel;
	public Array veteranDepthBrackets;
	
	//backstory info
	public string name;
	public PlayerRace race;
	public int raceIndex;
	public int racialSkillIndex;
	public int notActualRaceIndex = -1;
	public int notActualColorIndex = -1;
	public int storyIndex;
	public string homeland;
	public string nemesis;
	public string father;
	public string mother;
	public string objective;
	
	//key binding info
	public string dungeonName;
	public int head;
	public int colorIndex;
	public int[] hotKeys;

	//property keys
	public int baseStr;
	public int baseDex;
	public int baseInt;
	public int baseArm;
	
	//primary stats
	public int str;
	public int dex;
	public int @int;
	public int arm;
	public float baseMeleeDmg;
	public float baseMeleeSpd;
	public float meleeDmgMin;
	public float meleeDmgMax;
	public float meleeSpd;
	public int meleeDmgTyp;
	public float baseRangedDmg;
	public float baseRangedSpd;
	public float rangedDmgMin;
	public float rangedDmgMax;
	public float rangedSpd;
	public float rangedAcc;
	public float rangedRecoil;
	public float rangedRecoilRecovery;
	public float rangedManaCost;
	public int rangedDmgTyp;
	
	//sec stats
	public int level;
	public int xP;
	public float maxHP;
	public float hP;
	public float hPPenalty;
	public float maxMP;
	public float mP;
	public int money;
	public float stam;
	public float baseCritChance;
	public float meleeCritChance;
	public float meleeCritMultiplier;
	public float rangedCritChance;
	public float rangedCritMultiplier;
	public float meleeHeadshotMultiplier;
	public float rangedHeadshotMultiplier;
	public Ints[] skills;

	//random stats
	public int attributePoints;
	public int skillPoints;
	public Array skillsGainedByLevel;
	public float meleeKnockback;
	public float rangedKnockback;
	public float meleeDmgIceMin;
	public float meleeDmgIceMax;
	public float meleeDmgIceProcChance;
	public float meleeDmgFireMin;
	public float meleeDmgFireMax;
	public float meleeDmgFireProcChance;
	public float meleeLifesteal;
	public float invulnerable;
	public float firewalking;
	public bool[] hintsSeen;
	public Vector3[] specialModifiers;
	public bool permanentFirewalking;
	public Vector2 questIndexAndFloor;
	public int questCounter;

	//completion data
	public int storyProgress;
	public int completedEnding;
	public int deathCounter;
	public float playTime;
	public Array addedItemIDs;
	
	/// <summary>
	/// Fields not assigned here, such as world, currentHunger, currentHealth and gold, keep their
	/// default values in the copy, so a new field needs its own line here to be cloned. hotKeys,
	/// skills, hintsSeen and specialModifiers are read without null checks, so each must be set
	/// before calling or its Length access throws.
	/// </summary>
	public virtual Character Clone ()
	{
		Character o = new Character();
		o.itemSpawnCount = itemSpawnCount;
		o.iD = iD;
		o.position = position;
		o.floor = floor;
		o.activeRoomIndex = activeRoomIndex;
		o.activeCorridorIndex = activeCorridorIndex;
		o.accumDLevel = accumDLevel;
		o.storyProgress = storyProgress;
		o.completedEnding = completedEnding;
		o.eZMode = eZMode;
		o.permadeath = permadeath;
		o.veteranLevel = veteranLevel;
		// The copy always gets a fresh Array. A null source gives an empty list rather than null;
		// otherwise the entries are pushed in the same order.
		o.veteranDepthBrackets = new Array();
		if (veteranDepthBrackets != null)
		for ( int i = 0; i < veteranDepthBrackets.length; i++)
		{
			o.veteranDepthBrackets.Push(veteranDepthBrackets[i]);
		}
		
		o.name = name;
		o.race = race;
		o.raceIndex = raceIndex;
		o.racialSkillIndex = racialSkillIndex;
		o.notActualRaceIndex = notActualRaceIndex;
		o.notActualColorIndex = notActualColorIndex;
		o.storyIndex = storyIndex;
		o.homeland = homeland;
		o.nemesis = nemesis;
		o.father = father;
		o.mother = mother;
		o.objective = objective;
		o.dungeonName = dungeonName;
		o.head = head;
		o.colorIndex = colorIndex;
		// The hot keys go into a new int array of equal length, filled element by element, so
		// rebinding a hot key on the copy leaves the original unchanged.
		o.hotKeys = new int[hotKeys.Length];
		for ( int i = 0; i < hotKeys.Length; i++)
		{
			o.hotKeys[i] = hotKeys[i];
		}
		o.baseStr = baseStr;
		o.baseDex = baseDex;
		o.baseInt = baseInt;
		o.baseArm = baseArm;
		o.str = str;
		o.dex = dex;
		o.@int = @int;
		o.arm = arm;
		o.baseCritChance = baseCritChance;
		o.baseMeleeDmg = baseMeleeDmg;
		o.baseMeleeSpd = baseMeleeSpd;
		o.meleeDmgMin = meleeDmgMin;
		o.meleeDmgMax = meleeDmgMax;
		o.meleeSpd = meleeSpd;
		o.meleeDmgTyp = meleeDmgTyp;
		o.baseRangedDmg = baseRangedDmg;
		o.baseRangedSpd = baseRangedSpd;
		o.rangedDmgMin = rangedDmgMin;
		o.rangedDmgMax = rangedDmgMax;
		o.rangedSpd = rangedSpd;
		o.rangedDmgTyp = rangedDmgTyp;
		o.rangedAcc = rangedAcc;
		o.rangedRecoil = rangedRecoil;
		o.rangedRecoilRecovery = rangedRecoilRecovery;
		o.rangedManaCost = rangedManaCost;
		o.level = level;
		o.xP = xP;
		o.maxHP = maxHP;
		o.hP = hP;
		o.hPPenalty = hPPenalty;
		o.maxMP = maxMP;
		o.mP = mP;
		o.money = money;
		o.stam = stam;
		o.meleeCritChance = meleeCritChance;
		o.meleeCritMultiplier = meleeCritMultiplier;
		o.rangedCritChance = rangedCritChance;
		o.rangedCritMultiplier = rangedCritMultiplier;
		o.skills = new Ints[skills.Length];
		for ( int i = 0; i < skills.Length; i++)
		{
			// Each entry comes from that Ints object's own Clone call instead of being assigned
			// directly.
			o.skills[i] = skills[i].Clone();
		}
		o.skillsGainedByLevel = new Array();
		// Unlike the other Array fields, a null here is replaced on the source object itself, so
		// calling Clone also leaves the original with an empty skillsGainedByLevel list.
		if (skillsGainedByLevel == null) skillsGainedByLevel = new Array();
		for ( int i = 0; i < skillsGainedByLevel.length; i++)
		{
			o.skillsGainedByLevel.Push(skillsGainedByLevel[i]);
		}
		o.attributePoints = attributePoints;
		o.skillPoints = skillPoints;
		o.meleeHeadshotMultiplier = meleeHeadshotMultiplier;
		o.rangedHeadshotMultiplier = rangedHeadshotMultiplier;
		o.meleeKnockback = meleeKnockback;
		o.rangedKnockback = rangedKnockback;
		o.meleeDmgIceMin = meleeDmgIceMin;
		o.meleeDmgIceMax = meleeDmgIceMax;
		o.meleeDmgIceProcChance = meleeDmgIceProcChance;
		o.meleeDmgFireMin = meleeDmgFireMin;
		o.meleeDmgFireMax = meleeDmgFireMax;
		o.meleeDmgFireProcChance = meleeDmgFireProcChance;
		o.meleeLifesteal = meleeLifesteal;
		o.invulnerable = invulnerable;
		o.firewalking = firewalking;
		// hintsSeen and specialModifiers get new arrays of the source length, copied index by
		// index.
		o.hintsSeen = new bool[hintsSeen.Length];
		for ( int i = 0; i < hintsSeen.Length; i++)
		{
			o.hintsSeen[i] = hintsSeen[i];
		}
		o.specialModifiers = new Vector3[specialModifiers.Length];
		for ( int i = 0; i < specialModifiers.Length; i++)
		{
			o.specialModifiers[i] = new Vector3(specialModifiers[i].x, specialModifiers[i].y, specialModifiers[i].z);
		}
		o.permanentFirewalking = permanentFirewalking;
		o.questIndexAndFloor = questIndexAndFloor;
		o.questCounter = questCounter;
		o.deathCounter = deathCounter;
		o.playTime = playTime;
		o.addedItemIDs = new Array();
		// This uses the same null handling as veteranDepthBrackets: a missing source list becomes
		// an empty Array in the copy.
		if (addedItemIDs != null)
		for ( int i = 0; i < addedItemIDs.length; i++)
		{
			o.addedItemIDs.Push(addedItemIDs[i]);
		}
		
		return o;
	}
	
	/// <summary>
	/// Sets race to the entry at raceIndex. targetArray must be non-null and longer than raceIndex,
	/// or the lookup throws; for example, raceIndex 2 needs at least three entries. Clone copies
	/// race as it stands, so a clone made before SetRace keeps the old value.
	/// </summary>
	public virtual void SetRace ( PlayerRace[] targetArray  )
	{
		race = targetArray[raceIndex];
	}
}
