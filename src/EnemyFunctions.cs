/*
 * Builds enemy records from placement markers and turns them into scene objects, plus the corpses
 * and blood pools left by dead enemies. Create fills an EnemyInstance with stats scaled by curves
 * and difficulty from the global game controls, optionally makes its weapons through the item
 * functions, appends it to the active floor's worldEnemies list and bumps worldEnemyCount. Spawn
 * later finds that record by iD, instantiates its live prefab and links record and behaviour to
 * each other. Components are fetched in Awake, while enemyArrays must be supplied through
 * SetNMEArrays before any method that reads premade types or looks up enemies runs. Most access is
 * late-bound by member name through the runtime helpers.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EnemyFunctions : MonoBehaviour
{
    public GameObject databases;
    public GameObject globalFunctions;
    /// <summary>
    /// Parent transform for every enemy, corpse and blood pool object made here.
    /// </summary>
    public GameObject worldEnemies;
    /// <summary>
    /// Held as Component, so its members are reached only through the late-bound helpers by name.
    /// </summary>
    private Component globalGameControls;
    private Component enemyArrays;
    private Component itemFunctions;
    private Component itemArrays;
    private Component worldFunctions;
    private Component characterData;
    /// <summary>
    /// Bounds for derived stats in Create: block reaction is clamped to minBlockReaction..100, hit
    /// recovery to minHitRecovery..1, explosion time to minExplosionTime..maxExplosionTime.
    /// </summary>
    private int minBlockReaction;
    private float minBlockRecovery;
    private float minHitRecovery;
    private float minAttackTime;
    private float minAttackInterval;
    private float minShotSpeed;
    private float maxShotSpeed;
    private float minBlockBreakerPushSpeed;
    private float maxBlockBreakerPushSpeed;
    private float minExplosionTime;
    private float maxExplosionTime;
    private float minSimpleParryRate;
    private float maxSimpleParryRate;
    /// <summary>
    /// Indexed by marker.bloodPoolIndex; CreateAndSpawnLive picks that index from 0 to 2, so the
    /// array needs at least three entries for that path.
    /// </summary>
    public GameObject[] bloodPoolPrefabs;
    /// <summary>
    /// World Y at which SpawnCorpse places blood pools, whatever the marker's own height.
    /// </summary>
    public float floorLevelY;
    public EnemyInstance testEnemy;
    public Transform orcMarkersParent;
    public Transform bloodmothMarkersParent;
    /// <summary>
    /// One entry is drawn at random for each non-shooter weapon wielder, so it must hold at least
    /// one entry when such an enemy is created.
    /// </summary>
    public int[] meleeWeaponTypes;
    public EnemyFunctions()
    {
        this.minBlockReaction = 10;
        this.minBlockRecovery = 0.5f;
        this.minHitRecovery = 0.25f;
        this.minAttackTime = 0.35f;
        this.minAttackInterval = 0.4f;
        this.minShotSpeed = (float)50;
        this.maxShotSpeed = (float)1000;
        this.minBlockBreakerPushSpeed = (float)150;
        this.maxBlockBreakerPushSpeed = (float)350;
        this.minExplosionTime = (float)2;
        this.maxExplosionTime = (float)5;
        this.minSimpleParryRate = 0.2f;
        this.maxSimpleParryRate = 1;
    }

    /// <summary>
    /// Reads a member by name at run time, so a misspelled name fails only when the call executes.
    /// </summary>
    private static object GetProp(object target, string name)
    {
        return UnityRuntimeServices.GetProperty(target, name);
    }

    /// <summary>
    /// Invokes a method by name at run time, passing the arguments through unchanged.
    /// </summary>
    private static object Call(object target, string method, params object[] args)
    {
        return UnityRuntimeServices.Invoke(target, method, args, typeof(MonoBehaviour));
    }

    /// <summary>
    /// Applies a named operator such as op_Addition to boxed operands, with the result also boxed.
    /// </summary>
    private static object Op(string op, object lhs, object rhs)
    {
        return RuntimeServices.InvokeBinaryOperator(op, lhs, rhs);
    }

    private object ActiveFloor()
    {
        return GetProp(this.worldFunctions, "activeFloor");
    }

    /// <summary>
    /// Counts back from the end of the active floor's worldItems: with length 10, fromEnd 1 reads
    /// index 9 and fromEnd 2 reads index 8. Create reads the weapons it has just asked the item
    /// functions to make this way.
    /// </summary>
    private object WorldItemFromEnd(int fromEnd)
    {
        object lastIndex = Op("op_Subtraction", GetProp(GetProp(this.ActiveFloor(), "worldItems"), "length"), fromEnd);
        return RuntimeServices.GetSlice(this.ActiveFloor(), "worldItems", new object[] { lastIndex });
    }

    private object WorldEnemy(int index)
    {
        return RuntimeServices.GetSlice(this.ActiveFloor(), "worldEnemies", new object[] { index });
    }

    public virtual int Create(EnemyType enemyType, WorldNMEMarker marker)
    {
        var instance = new EnemyInstance();
        instance.worldNMEMarker = marker;
        instance.mageType = marker.mageType;
        instance.keyHolder = marker.keyHolder;
        instance.isRareMob = marker.isRareMob;
        instance.enemyType = enemyType;
        instance.typeIndex = marker.typeIndex;
        // iD is worldEnemyCount plus one, and the count is raised only at the end of Create, so
        // with a count of 4 this enemy gets iD 5 and the count becomes 5.
        instance.iD = RuntimeServices.UnboxInt32(Op("op_Addition", GetProp(this.ActiveFloor(), "worldEnemyCount"), 1));
        // With multi at 1 every product with it is unchanged and each factor (1 - (multi - 1))
        // equals 1, so the clamps below act on the base values as they are.
        float multi = 1;
        // HP is the curve value at nMEBaseHP times the type's baseHP, then times the difficulty
        // multiplier.
        instance.hP = RuntimeServices.UnboxSingle(Op("op_Multiply", Op("op_Multiply", Call(this.globalGameControls, "GetCurveAt", Op("op_Multiply", GetProp(this.globalGameControls, "nMEBaseHP"), enemyType.baseHP)), multi), Call(this.globalGameControls, "GetDifficultyMulti")));
        instance.maxHP = instance.hP;
        instance.maxMP = enemyType.baseMP;
        // Rounded to an int after clamping: a base of 5 becomes 10 and a base of 120 becomes 100.
        instance.blockReaction = ((int)(Mathf.RoundToInt(Mathf.Clamp((enemyType.baseBlockReaction * (1 - (multi - 1))), (float)this.minBlockReaction, 100))));
        instance.simpleParryRate = enemyType.baseSimpleParryRate;
        instance.blockRecovery = enemyType.baseBlockRecovery;
        instance.hitRecovery = Mathf.Clamp((enemyType.baseHitRecovery * (1 - (multi - 1))), this.minHitRecovery, 1);
        // Mathf.Lerp clamps its t to 0..1, so the result stays between x and y; with x 0.8, y 1.2
        // and a curve value of 0.5 it gives 1.0.
        instance.atkTimeMulti = Mathf.Lerp(enemyType.atkTimeMultiMinMax.x, enemyType.atkTimeMultiMinMax.y, RuntimeServices.UnboxSingle(Call(this.globalGameControls, "GetAttackTimeCurveAtCurrent")));
        // Any boss type above zero drops the curve scaling and keeps attack time at the base
        // value.
        if ((int)instance.enemyType.bossType > 0) instance.atkTimeMulti = 1;
        instance.blockBreakerTime = instance.enemyType.baseBlockBreakerTime;
        instance.blockBreakerPushSpeed = instance.enemyType.baseBlockBreakerPushSpeed;
        // Only shooters and type 5 use the scaled attack time; all other enemies keep the type's
        // base value.
        if (instance.enemyType.shooter)
            instance.attackTime = enemyType.baseAttackTime * instance.atkTimeMulti;
        else if ((int)instance.enemyType.typeID == 5)
            instance.attackTime = enemyType.baseAttackTime * instance.atkTimeMulti;
        else
            instance.attackTime = enemyType.baseAttackTime;
        instance.speedMultiplier = 1;
        // Interval and movement speed scale the base value by a lerp between each type's min and
        // max, driven by the matching current curve.
        instance.attackInterval = enemyType.baseAttackInterval * Mathf.Lerp(enemyType.atkIntvMultiMinMax.x, enemyType.atkIntvMultiMinMax.y, RuntimeServices.UnboxSingle(Call(this.globalGameControls, "GetAttackIntervalCurveAtCurrent")));
        instance.movementSpeed = enemyType.baseMovementSpeed * Mathf.Lerp(enemyType.mvSpdMultiMinMax.x, enemyType.mvSpdMultiMinMax.y, RuntimeServices.UnboxSingle(Call(this.globalGameControls, "GetMoveSpeedCurveAtCurrent")));
        // Damage is the curve value at protoBaseDmg times half the difficulty damage multiplier.
        instance.baseDmg = RuntimeServices.UnboxSingle(Op("op_Multiply", Op("op_Multiply", Call(this.globalGameControls, "GetCurveAt", enemyType.protoBaseDmg), multi), Op("op_Multiply", Call(this.globalGameControls, "GetDifficultyMultiForNMEDmg"), 0.5f)));
        instance.knockback = RuntimeServices.UnboxSingle(Op("op_Multiply", Call(this.globalGameControls, "GetCurveAt", enemyType.baseKnockback), multi));
        instance.critChance = 0;
        // Each weapon is made as a world item first, then its iD is taken from the end of
        // worldItems, so each lookup must come straight after its own creation call.
        if (enemyType.weaponWielder)
        {
            var weaponType = default(int);
            var bracket = default(int);
            if (enemyType.shooter)
            {
                // Shooters fix bracket 1, which sends them to the premade branch below; weaponType
                // 4 would only matter with a higher bracket.
                bracket = 1;
                weaponType = 4;
            }
            else
            {
                bracket = RuntimeServices.UnboxInt32(Call(this.itemFunctions, "GetBracketTier", 0));
                weaponType = this.meleeWeaponTypes[UnityEngine.Random.Range(0, this.meleeWeaponTypes.Length)];
            }
            // Boss type 1 gets two premades with index 0; weaponID comes from the last item made
            // and weapon2ID from the one before it.
            if ((int)enemyType.bossType == 1)
            {
                Call(this.itemFunctions, "CreateGeneralPremade", 0, 4);
                Call(this.itemFunctions, "CreateGeneralPremade", 0, 4);
                RuntimeServices.SetProperty(this.WorldItemFromEnd(1), "notActuallyInWorld", true);
                RuntimeServices.SetProperty(this.WorldItemFromEnd(2), "notActuallyInWorld", true);
                instance.weaponID = RuntimeServices.UnboxInt32(GetProp(this.WorldItemFromEnd(1), "iD"));
                instance.weapon2ID = RuntimeServices.UnboxInt32(GetProp(this.WorldItemFromEnd(2), "iD"));
            }
            else
            { 
                // A bracket above 1 makes a randomized item of the chosen type at that tier;
                // otherwise the type's own premade index is used.
                if (bracket > 1) Call(this.itemFunctions, "CreateRandomized", weaponType, bracket);
                else Call(this.itemFunctions, "CreateGeneralPremade", instance.enemyType.wieldedWeaponPremadeIndex, 1);
                RuntimeServices.SetProperty(this.WorldItemFromEnd(1), "notActuallyInWorld", true);
                instance.weaponID = RuntimeServices.UnboxInt32(GetProp(this.WorldItemFromEnd(1), "iD"));
                if (enemyType.ambidextrous)
                {
                    // The second weapon rolls its own bracket tier, so the two hands can differ in
                    // tier.
                    var bracket_1 = RuntimeServices.UnboxInt32(Call(this.itemFunctions, "GetBracketTier", 0));
                    if (bracket_1 > 1) Call(this.itemFunctions, "CreateRandomized", weaponType, bracket_1);
                    else Call(this.itemFunctions, "CreateGeneralPremade", instance.enemyType.wieldedWeaponPremadeIndex, 1);
                    RuntimeServices.SetProperty(this.WorldItemFromEnd(1), "notActuallyInWorld", true);
                    instance.weapon2ID = RuntimeServices.UnboxInt32(GetProp(this.WorldItemFromEnd(1), "iD"));
                }
            }
            // Adds a run time total for the type of the last item in worldItems, which is weapon2
            // for ambidextrous wielders and the boss, and the only weapon otherwise.
            instance.attackInterval = RuntimeServices.UnboxSingle(Op("op_Addition", instance.attackInterval, Call(GetProp(this.globalGameControls, "armMove"), "GetStandardSSRuntimeTotal", GetProp(GetProp(this.WorldItemFromEnd(1), "item"), "type"))));
        }
        if (enemyType.exploder) instance.explosionTime = Mathf.Clamp((enemyType.baseExplosionTime * (1 - (multi - 1))), this.minExplosionTime, this.maxExplosionTime);
        // The marker stores both the instance and its index, which is the list's last slot right
        // after the push.
        Call(GetProp(this.ActiveFloor(), "worldEnemies"), "Push", instance);
        marker.nMEInstance = instance;
        marker.nMEInstanceIndex = RuntimeServices.UnboxInt32(Op("op_Subtraction", GetProp(GetProp(this.ActiveFloor(), "worldEnemies"), "length"), 1));
        object enemyCount = Op("op_Addition", GetProp(this.ActiveFloor(), "worldEnemyCount"), 1);
        // Raised only after iD and the list push, keeping the iD rule above.
        RuntimeServices.SetProperty(this.ActiveFloor(), "worldEnemyCount", enemyCount);
        // Callers pass this iD to Spawn, which looks the record up by it.
        return instance.iD;
    }

    /// <summary>
    /// Needs the record made by Create to already be in worldEnemies; rare is not read here.
    /// </summary>
    public virtual void Spawn(Vector3 position, Vector3 eulerAngles, int iD, bool rare)
    {
        GameObject nMEObj = null;
        // Finds the position in worldEnemies of the record with this iD.
        var index = RuntimeServices.UnboxInt32(Call(this.enemyArrays, "ArrayFindItem", GetProp(this.ActiveFloor(), "worldEnemies"), iD));
        EnemyType type = null;
        var enemyTypeValue = GetProp(this.WorldEnemy(index), "enemyType");
        // Coerce turns the late-bound value into an EnemyType when it is not one already.
        if (!(enemyTypeValue is EnemyType)) enemyTypeValue = RuntimeServices.Coerce(enemyTypeValue, typeof(EnemyType));
        type = ((EnemyType)(enemyTypeValue));
        nMEObj = ((GameObject)(UnityEngine.Object.Instantiate(type.livePrefab, position, Quaternion.identity)));
        // Named from the type name and the list index, so index 3 gives the type name followed by
        // "-3".
        nMEObj.name = type.name + "-" + index;
        nMEObj.transform.eulerAngles = eulerAngles;
        var nMEGenBeh = ((EnemyGeneralBehaviour)(nMEObj.GetComponent(typeof(EnemyGeneralBehaviour))));
        // The behaviour must hold its instance before mageType is read, since that value comes
        // through instance.worldNMEMarker.
        RuntimeServices.SetProperty(nMEGenBeh, "instance", this.WorldEnemy(index));
        RuntimeServices.SetProperty(nMEGenBeh, "mageType", GetProp(GetProp(GetProp(nMEGenBeh, "instance"), "worldNMEMarker"), "mageType"));
        // Links the record back to its scene object and marks it born.
        RuntimeServices.SetProperty(this.WorldEnemy(index), "gameObject", nMEObj);
        RuntimeServices.SetProperty(this.WorldEnemy(index), "transform", nMEObj.transform);
        nMEObj.transform.parent = this.worldEnemies.transform;
        RuntimeServices.SetProperty(this.WorldEnemy(index), "born", true);
        // Called last, once the behaviour holds its instance.
        if (type.weaponWielder) Call(nMEGenBeh, "SetWeapon");
    }

    /// <summary>
    /// Create runs first and its returned iD feeds Spawn; the marker is then marked born.
    /// </summary>
    public virtual void CreateAndSpawn(WorldNMEMarker marker)
    {
        this.Spawn(marker.position, marker.eulerAngles, this.Create(marker.enemyType, marker), marker.isRareMob);
        marker.born = true;
    }

    /// <summary>
    /// Reuses the record already on the marker, so no stats or weapons are rolled again.
    /// </summary>
    public virtual void SpawnBorn(WorldNMEMarker marker)
    {
        this.Spawn(marker.position, marker.eulerAngles, marker.nMEInstance.iD, marker.isRareMob);
    }

    /// <summary>
    /// Non-rare markers leave a blood pool at floorLevelY; unless the marker is consumed, a corpse
    /// is chosen with headless before spiked before standard.
    /// </summary>
    public virtual void SpawnCorpse(WorldNMEMarker marker)
    {
        GameObject nMEObj = null;
        if (!marker.isRareMob)
        {
            nMEObj = ((GameObject)(UnityEngine.Object.Instantiate(this.bloodPoolPrefabs[marker.bloodPoolIndex], new Vector3(marker.position.x, this.floorLevelY, marker.position.z), Quaternion.Euler(0, marker.eulerAngles.y, 0))));
            nMEObj.transform.parent = this.worldEnemies.transform;
        }
        if (!marker.consumed)
        {
            if (marker.headless)
            {
                nMEObj = ((GameObject)(UnityEngine.Object.Instantiate(marker.enemyType.deadHeadlessPrefab, marker.position, Quaternion.Euler(0, marker.eulerAngles.y, 0))));
            }
            else if (marker.spiked)
            {
                nMEObj = ((GameObject)(UnityEngine.Object.Instantiate(marker.enemyType.spikedPrefab, marker.position, Quaternion.Euler(0, marker.eulerAngles.y, 0))));
            }
            else
            {
                nMEObj = ((GameObject)(UnityEngine.Object.Instantiate(marker.enemyType.deadStandardPrefab, marker.position, Quaternion.Euler(0, marker.eulerAngles.y, 0))));
            }
            // The corpse's ConsumeScript is given the marker, taken either from the root or from
            // the object a PointToChild points to.
            if (((ConsumeScript)(nMEObj.GetComponent(typeof(ConsumeScript)))))
            {
                (((ConsumeScript)(nMEObj.GetComponent(typeof(ConsumeScript)))) as ConsumeScript).marker = marker;
            }
            else if (((PointToChild)(nMEObj.GetComponent(typeof(PointToChild)))))
            {
                (((ConsumeScript)((((PointToChild)(nMEObj.GetComponent(typeof(PointToChild)))) as PointToChild).thing.gameObject.GetComponent(typeof(ConsumeScript)))) as ConsumeScript).marker = marker;
            }
        }
        // Parents whatever nMEObj last held: the corpse, or the blood pool when the marker is
        // consumed, or nothing when both steps were skipped.
        if (((bool)(nMEObj))) nMEObj.transform.parent = this.worldEnemies.transform;
    }

    /// <summary>
    /// position is late-bound and only its x and z are read; Y comes from the world's ground height
    /// at that position.
    /// </summary>
    public virtual void SpawnBloodPool(int index, object position, float yRotation)
    {
        float groundY = RuntimeServices.UnboxSingle(Call(this.worldFunctions, "GetWorldGroundY", position));
        GameObject bPObj = ((GameObject)(UnityEngine.Object.Instantiate(this.bloodPoolPrefabs[index], new Vector3(RuntimeServices.UnboxSingle(GetProp(position, "x")), groundY, RuntimeServices.UnboxSingle(GetProp(position, "z"))), Quaternion.Euler(0, yRotation, 0))));
        bPObj.transform.parent = this.worldEnemies.transform;
    }

    /// <summary>
    /// Makes a marker for an enemy added during play; it is born at once, stored in the room's
    /// markers, then created and spawned.
    /// </summary>
    public virtual void CreateAndSpawnLive(int nMETypeIndex, Vector3 position, Vector3 eulerAngles, float groundLevel, Room room)
    {
        var marker = new WorldNMEMarker();
        marker.position = position;
        marker.eulerAngles = eulerAngles;
        marker.born = true;
        marker.isRareMob = false;
        marker.typeIndex = nMETypeIndex;
        var premadeType = RuntimeServices.GetSlice(this.enemyArrays, "enemyTypesPremade", new object[] { nMETypeIndex });
        if (!(premadeType is EnemyType)) premadeType = RuntimeServices.Coerce(premadeType, typeof(EnemyType));
        marker.enemyType = ((EnemyType)(premadeType));
        // Height is the type's floorLevel plus boxSize times groundLevel: floorLevel 0.5, boxSize
        // 4 and groundLevel 1 give 4.5.
        marker.position.y = RuntimeServices.UnboxSingle(Op("op_Addition", GetProp(RuntimeServices.GetSlice(this.enemyArrays, "enemyTypesPremade", new object[] { nMETypeIndex }), "floorLevel"), Op("op_Multiply", GetProp(this.globalGameControls, "boxSize"), groundLevel)));
        marker.bloodPoolIndex = UnityEngine.Random.Range(0, 3);
        marker.mageType = -1;
        marker.roomIndex = room.arrayIndex;
        room.worldNMEMarkers.Push(marker);
        this.CreateAndSpawn(marker);
    }

    /// <summary>
    /// Uses premade type 17 in room 2 of the active floor, turned only about Y.
    /// </summary>
    public virtual void SpawnSpiderling(Vector3 position, float orientation)
    {
        var roomValue = RuntimeServices.GetSlice(this.ActiveFloor(), "rooms", new object[] { 2 });
        if (!(roomValue is Room)) roomValue = RuntimeServices.Coerce(roomValue, typeof(Room));
        this.CreateAndSpawnLive(17, position, new Vector3(0, orientation, 0), 0, ((Room)(roomValue)));
    }

    /// <summary>
    /// Each child of the two parent transforms becomes an enemy of premade type 0 or 1; these
    /// markers are not added to any room.
    /// </summary>
    public virtual void CreateAtMarkers()
    {
        foreach (Transform t in this.orcMarkersParent)
        {
            Transform s = ((Transform)(t));
            var orcType = RuntimeServices.GetSlice(this.enemyArrays, "enemyTypesPremade", new object[] { 0 });
            if (!(orcType is EnemyType)) orcType = RuntimeServices.Coerce(orcType, typeof(EnemyType));
            var orcMarker = new WorldNMEMarker();
            orcMarker.position = s.position;
            orcMarker.eulerAngles = s.eulerAngles;
            orcMarker.mageType = -1;
            this.Spawn(s.position, s.eulerAngles, this.Create(((EnemyType)(orcType)), orcMarker), false);
        }
        foreach (Transform t_1 in this.bloodmothMarkersParent)
        {
            Transform s_1 = ((Transform)(t_1));
            var bloodmothType = RuntimeServices.GetSlice(this.enemyArrays, "enemyTypesPremade", new object[] { 1 });
            if (!(bloodmothType is EnemyType)) bloodmothType = RuntimeServices.Coerce(bloodmothType, typeof(EnemyType));
            var bloodmothMarker = new WorldNMEMarker();
            bloodmothMarker.position = s_1.position;
            bloodmothMarker.eulerAngles = s_1.eulerAngles;
            bloodmothMarker.mageType = -1;
            this.Spawn(s_1.position, s_1.eulerAngles, this.Create(((EnemyType)(bloodmothType)), bloodmothMarker), false);
        }
    }

    /// <summary>
    /// Looks up the sibling components on globalFunctions; enemyArrays and itemArrays are set
    /// through the setters instead.
    /// </summary>
    public virtual void Awake()
    {
        this.globalGameControls = ((GlobalGameControls)(globalFunctions.GetComponent(typeof(GlobalGameControls))));
        this.itemFunctions = ((ItemFunctions)(globalFunctions.GetComponent(typeof(ItemFunctions))));
        this.worldFunctions = ((WorldFunctions)(globalFunctions.GetComponent(typeof(WorldFunctions))));
        this.characterData = ((CharacterData)(globalFunctions.GetComponent(typeof(CharacterData))));
    }
    /// <summary>
    /// Must run before Spawn, CreateAndSpawnLive, SpawnSpiderling or CreateAtMarkers, which all
    /// read enemyArrays.
    /// </summary>
    public virtual void SetNMEArrays(EnemyArrays eA)
    {
        this.enemyArrays = eA;
    }

    /// <summary>
    /// Stores the item arrays component passed in by the caller.
    /// </summary>
    public virtual void SetItemArrays(ItemArrays iA)
    {
        this.itemArrays = iA;
    }
    public virtual void Start()
    {
    }

    public virtual void Main()
    {
    }
}
