/*
 * World-side MonoBehaviour that keeps the active world and floor in static fields and answers
 * room-level questions by reading the floor's grid, indexGrid and rooms. A challenge room runs as
 * a small state machine: StartChallengeRoom closes the room, counts its eligible enemies and
 * starts a 200-second failsafe coroutine; each enemy death goes through DecreaseChallengeRoomNMEs;
 * OpenChallengeRoom runs when the count reaches zero or the timer expires. Lit braziers count
 * toward opening the floor's secret entrance. Each frame, Update throttles light and spawn culling
 * by interval counters and charts the player's tile on the minimap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public partial class WorldFunctions : MonoBehaviour
{
    /// <summary>
    /// Plain Inspector value; nothing in this part reads it, so its effect depends on the light
    /// code elsewhere in the class.
    /// </summary>
    public float roomLightsBaseRange = 600;
    public Texture2D[] magicMossSuperalphas;
    public Renderer magicMossMotherRenderer;
    public Renderer magicMossMotherRendererMM;
    public Renderer magicMossMotherRendererSmall;
    public GameObject magicMossPrefab;
    public GameObject magicMossPrefabMM;
    public GameObject magicMossPrefabSmall;
    MaterialPropertyBlock[] magicMossReferenceMPBs;
    /// <summary>
    /// UnityScript Arrays are untyped, so elements come back boxed and must be cast or unboxed by
    /// the reader.
    /// </summary>
    Array currentMagicMosses;
    Array currentCockroaches;
    Array currentExtraCobwebs;
    public int corridorSystemRecursionLimit = 15;
    public GameObject worldLights;
    /// <summary>
    /// Static and NonSerialized, so every WorldFunctions instance and any other script share the
    /// one current world and floor, and the Inspector does not save them. They must be assigned
    /// before GetDepthBracket, the challenge-room methods or Update touch them.
    /// </summary>
    [NonSerialized]
    public static World activeWorld;
    [NonSerialized]
    public static Floor activeFloor;
    CharacterData characterData;
    WorldArrays worldArrays;
    GlobalGameControls globalGameControls;
    /// <summary>
    /// enemyFunctions, itemFunctions and pathfinding are typed as plain Component, so any member
    /// call on them has to go through runtime late binding rather than a compiled call.
    /// </summary>
    Component enemyFunctions;
    EnemyArrays enemyArrays;
    Component itemFunctions;
    Minimap minimap;
    Component pathfinding;
    [NonSerialized]
    public static int bossroomCollapseStage;
    public SatanPathfinding satanPathfinding;
    public GameObject worldEnemies;
    public GameObject worldGeometry;
    public GameObject perimeterBoxes;
    public GameObject floorBoxes;
    public GameObject roomCollider;
    public GameObject corridorLightCollider;
    public Transform dungeonOrigin;
    public GameObject player;
    public Transform roomColliders;
    public Transform corridorColliders;
    public Transform corridorLights;
    public Transform corridors;
    public Transform worldItemObjects;
    public GameObject testSquare;
    public GameObject testSquare2;
    public GameObject testSquare3;
    public RoomType hightlight;
    public RoomType hightlight2;
    public RoomType hightlight3;
    public bool hightlightsOn;
    public Color highlightColor1;
    public Color highlightColor2;
    public Color highlightColor3;
    public Color highlightColor4;
    Room activeRoom;
    Corridor activeCorridor;
    public Transform playerTransform;
    GameObject activeSecretEntrance;
    public int [] currentSecretCode;
    [NonSerialized]
    public static int activeChallengeRoomIndex;
    [NonSerialized]
    public static int currentChallengeRoomNMEsAlive;
    /// <summary>
    /// Shared between ChallengeRoomFailsafeTimer and OpenChallengeRoom: it blocks a second timer
    /// from starting, and clearing it ends the running timer without forcing the room open.
    /// </summary>
    bool cRFTRunning;
    /// <summary>
    /// Light culling waits until this passes globalGameControls.lightCullingInterval; it starts at
    /// 0.4 rather than 0, so the first pass comes sooner after loading.
    /// </summary>
    float lightCullingTickCounter = 0.4f;
    /// <summary>
    /// Compared against the player's current position to skip culling work while the player stands
    /// still; both culling branches of Update write it.
    /// </summary>
    Vector3 previousPlayerPosition = Vector3.zero;
    float previousPlayerEulerY;
    float spawnCullingTickCounter = 0.4f;
    bool floorGenerated;
    public bool floorLoaded;
    Vector3 pGP;
    int playerRCIndex;
    Array unspawnedMarkers;
    float sqrLightDistance;
    int lightRayLayerMask = 33554944;
    RaycastHit lightRayHit;
    float cLInvisDistMulti = 1;
    Vector4 [] closestEntrances;
    Vector3 entrancePosition;
    bool [] didTheseJustNow;
    public int previousPlayerFloor = -1;
    public GameObject skyboxGO;
    public bool mapSpawnedThisFloor;
    int [,] heightGrid;
    int validFloorMaxRetries = 200;
    int validFloorRetries = 1;
    Vector3 playerStartPosition;
    public GameObject cockroachForTilePrefab;
    public GameObject itemHatchHintCollPrefab;
    public GameObject prisonerChuteHintCollPrefab;
    public Transform additionalLightCullingColls;
    public GameObject lightCullingBoxGenericPrefab;
    public GameObject lightCullingWallNPrefab;
    public GameObject emptyGO;
    Vector3 cellBlockLightDisplacement = new Vector3(8f, 0, 50);
    public GameObject[] skullReloadStationsByRoom;
    Vector3 [] cellBlockLargeLightPosis = new Vector3[2] { new Vector3(108.07f, 50, 270), new Vector3(208.111f, 150, 270) };
    Vector2[] cellBlockLongNLightGridPosis = new Vector2[2] { new Vector2(1, 0), new Vector2(1, 3) };
    Vector2[] cellBlockLongWLightGridPosis = new Vector2[2] { new Vector2(1, 0), new Vector2(3, 1) };
    float wallCollidersThicknessMulti = 1.35f;
    public RoomDetailType[] artSecRoomDetailTypes;
    bool[] comboCeilingsDone;
    bool[] comboMasterStuffDone;
    int currentOrientation;
    public AnimationCurve outerRoomPriorityCurve;
    int[,] upperGrid;
    Array currentPowerWOIPosNeeded;
    Array currentPowerWOIPosOptional;
    Array currentMasterWOIPos;
    Array currentSecretSwitchPowerPos;
    bool connectedEnclaveToAnnex;
    int annexedRoomIndex = -1;
    bool secretSwitchInUse;
    int currentSecretEntranceZ;
    bool dontMakeWallsForSE;
    int[,] corridorSystemGrid;
    bool makeSpikesRoomSystemConditions;
    Array spikesTileRows;
    int[,] groundLevelGrid;
    int[,] slopeGrid;
    bool[,] invalidBomberTargetGrid;
    Vector3 currentQuestFacePosition;
    WorldObjectInstance questFaceWOI;
    bool currentIsQuestFaceFloor;
    Array tilesToClearInTheEnd;
    int maxOriginRetries = 300;
    int entranceSideRerolls = 12;
    public Floor generatedFloor;
    int genRtr = 1;
    int maxGenRtr = 1000;
    bool hasSecretPassageAlready;
    int[,] windowRows;
    int[,] noUpperWallGrid;
    bool rerollFloorGlobal;
    Vector4 setSecretEntranceLater;
    ushort[,] noRailGrid;
    Array currentSecretBookPositions;
    Vector4 secretBookPosition;
    public bool doingTutorial;
    public bool doingBossRoom;
    bool[,] floorPlaneGrid;
    int[,] addEnvFeaturesGrid;
    int[,] mapTilesAux;
    Array currentPaintings;
    /// <summary>
    /// For a direction index d into genDirs, this gives the opposite index (d + 2) % 4, e.g. 1 (+x)
    /// maps to 3 (-x).
    /// </summary>
    int[] counterDirs = new int[4] {2, 3, 0, 1};
    /// <summary>
    /// Unit grid steps indexed 0..3 as +y, +x, -y, -x; genOris gives the matching rotation in
    /// degrees for the same index.
    /// </summary>
    Vector2[] genDirs = new Vector2[4] { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
    int[] genOris = new int[4] { 0, 90, 180, 270 };
    Vector2 smallMossCOMinMax = new Vector2(0.075f, 0.5f);
    int spikesRoomMasterSystemIndex = -1;
    bool usingDualGrid;
    bool[,] dualGrid;
    public AnimationCurve[] dualGridCurves;
    bool[] enclaverCorridorSystemsVisited;
    bool[] enclaverRoomSystemsVisited;
    int enclaverMaxRecursionDepth = 2;
    int enclaverDepth;
    bool enclaverStartedAtStairsUp;
    bool enclaverWorkedFine;
    Array primeSecretEntrancePositions;
    int currentRoomSystem;
    bool[] beenToRooms;
    int roomSystemsAmount;
    int[,] testGrid;
    int[,] testSystemGrid;
    int cSystemTileCount;
    int currentSystemIndex;
    Array corridorSystemIndices;
    bool secretEntranceIsQuestFacePos;
    Vector3 currentItemHatchPos;
    Vector3 currentPrisonerChutePos;
    RoomDetailTypeRates[] roomDetailTypeRatesByFloorType;
    int maxEntrances = 300;
    /// <summary>
    /// Same four steps, in the same order, as genDirs.
    /// </summary>
    Vector2[] dirIncs = new Vector2[4] { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
    public GameObject boundsColliderPrefab;
    int currentCopperKeyAmount;
    Vector3[] auxPosis;
    public GPVariants[] mageTypeWorksWithVariants;
    public Vector3[] genericNMEAmountByVariantBySizeBracket;
    public Int2D[] chasmsPatternsSmall;
    public Int2D[] chasmsPatternsLong;
    public Int2D[] chasmsPatternsLarge;
    public MasterRoomGenerator masterRoomGenerator;
    Vector2 dontPutLockedDoorHere = new Vector2(-1, -1);
    int cWVCounter;
    int cWVMax;
    bool[,] ancGrid;
    bool[,] caveCheckedGrid;
    float objectBCrotationStep = 2;
    int objectMoveRetries = 300;
    float objectMoveStep = 5;
    /// <summary>
    /// Reads the static activeWorld, so it fails if no world has been set yet.
    /// </summary>
    public virtual int GetDepthBracket()
    {
        return activeWorld.parameters.depthBracket;
    }
    /// <summary>
    /// Looks up sibling components on this GameObject once. A missing component leaves its field
    /// null, while a component of the wrong type makes the explicit cast throw.
    /// </summary>
    public virtual void Awake()
    {
        enemyFunctions = (EnemyFunctions)this.GetComponent(typeof(EnemyFunctions));
        itemFunctions = (ItemFunctions)this.GetComponent(typeof(ItemFunctions));
        globalGameControls = (GlobalGameControls)this.GetComponent(typeof(GlobalGameControls));
        characterData = (CharacterData) this.GetComponent(typeof(CharacterData));
        minimap = (Minimap)this.GetComponent(typeof(Minimap));
        pathfinding = (Pathfinding)this.GetComponent(typeof(Pathfinding));
    }
    public virtual void Initialize()
    {
        SetRoomDetailTypeRates();
    }
    public virtual void SetNMEArrays(EnemyArrays eA)
    {
        enemyArrays = eA;
    }
    public virtual void SetWorldArrays(WorldArrays wA)
    {
        worldArrays = wA;
    }
    public virtual void SetPlayerPosition(Vector3 pos)
    {
        player.transform.position = pos;
    }
    public virtual Vector3 GetPlayerPosition()
    {
        return player.transform.position;
    }
    /// <summary>
    /// Requires activeSecretEntrance to be set; the entrance's own Open coroutine does the opening
    /// and runs on this behaviour, so disabling this object stops it.
    /// </summary>
    public virtual void OpenSecretEntrance()
    {
        StartCoroutine_Auto(((SecretEntranceBaseScript)activeSecretEntrance.GetComponent(typeof(SecretEntranceBaseScript))).Open());
        // Sound plays only if the entrance object has an AudioSource.
        if(activeSecretEntrance.audio)
            activeSecretEntrance.audio.Play();
        activeFloor.secretEntranceOpen = true;
        // For floors whose typeIndex is not 1, secretSwitch packs the switch's room index in x and
        // its index in that room's worldObjectInstances in y; that switch is then flagged used.
        if (activeFloor.typeIndex != 1)
            RuntimeServices.SetProperty(activeFloor.rooms[(int)activeFloor.secretSwitch.x].worldObjectInstances[(int)activeFloor.secretSwitch.y], "used", true);
        UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "messageText"), "SpawnNoticeText", new object[] { "YOU HEAR THE SOUNDS OF MACHINERY.", 130 }, typeof(MonoBehaviour));
    }
    /// <summary>
    /// Adds one lit brazier and opens the entrance when the total is reached. With brazierAmount 3,
    /// the first two calls show "1 OF 3." and "2 OF 3.", and the third opens the entrance. Because
    /// the test is &gt;=, any call at or past the total opens it again.
    /// </summary>
    public virtual void LightBrazier()
    {
        activeFloor.braziersLit = activeFloor.braziersLit + 1;
        if (activeFloor.braziersLit >= activeFloor.brazierAmount)
            OpenSecretEntrance();
        else
            UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(globalGameControls, "messageText"), "SpawnNoticeText", new object[] { activeFloor.braziersLit + " OF " + activeFloor.brazierAmount + ".", 130 }, typeof(MonoBehaviour));
    }
    /// <summary>
    /// Guarded twice: a negative index means no room is active, and challengeRoomLevel 2 means the
    /// room is already won, so SetChallengeWon is credited once per room.
    /// </summary>
    public virtual void OpenChallengeRoom()
    {
        if (activeChallengeRoomIndex < 0) return;
        Room activeChallengeRoom = activeFloor.rooms[activeChallengeRoomIndex];
        if (activeChallengeRoom.challengeRoomLevel == 2) return;
        UnityScript.Lang.UnityRuntimeServices.Invoke(characterData, "SetChallengeWon", new object[] { }, typeof(MonoBehaviour));
        activeChallengeRoom.challengeRoomLevel = 2;
        // Clearing the flag makes a running failsafe timer exit without calling back into this
        // method.
        cRFTRunning = false;
        for (int i = 0; i < activeChallengeRoom.connectedScripts.Length; i++)
            UnityScript.Lang.UnityRuntimeServices.Invoke(activeChallengeRoom.connectedScripts[i], "Open", new object[] { }, typeof(MonoBehaviour));
    }
    /// <summary>
    /// Waits until about 200 seconds of frame time have built up, then forces the room open. A
    /// second call while one timer runs exits at once, and the loop stops early once
    /// OpenChallengeRoom clears cRFTRunning.
    /// </summary>
    public virtual IEnumerator ChallengeRoomFailsafeTimer()
    {
        if (cRFTRunning) yield break;
        cRFTRunning = true;
        float t = 0;
        while (t < 200f && cRFTRunning)
        {
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }
        if (!cRFTRunning)
            yield break;
        OpenChallengeRoom();
    }
    /// <summary>
    /// Entering the room that is already active returns early, so walking back in does not reset
    /// the count or restart the timer.
    /// </summary>
    public virtual void StartChallengeRoom(int index)
    {
        if (activeChallengeRoomIndex == index)
        {
            return;
        }
        UnityScript.Lang.UnityRuntimeServices.Invoke(this.characterData, "TriggerQuest", new object[] { 3 }, typeof(MonoBehaviour));
        // The index is stored before the null check below, so a room with no connected scripts
        // still becomes the active one but gets no closing, timer or enemy count.
        activeChallengeRoomIndex = index;
        Room activeChallengeRoom = activeFloor.rooms[activeChallengeRoomIndex];
        if (activeChallengeRoom.connectedScripts == null)
            return;
        int i;
        for (i = 0; i < activeChallengeRoom.connectedScripts.Length; i++)
            UnityScript.Lang.UnityRuntimeServices.Invoke(activeChallengeRoom.connectedScripts[i], "Close", new object[] { }, typeof(MonoBehaviour));
        // The failsafe starts before counting, so even a room whose enemies cannot be killed opens
        // after the timeout.
        StartCoroutine(ChallengeRoomFailsafeTimer());
        int challengeEnemyCount = 0;
        Vector3 enemyGridPos = default(Vector3);
        for (int j = 0; j < activeChallengeRoom.worldNMEMarkers.length; j++)
        {
            // Skips markers with no spawned instance, dead markers, and instances whose GameObject
            // has been destroyed (Unity's bool test on the object is false).
            if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "nMEInstance")))
            {
                continue;
            }
            if (RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "dead")))
            {
                continue;
            }
            if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "nMEInstance"), "gameObject")))
            {
                continue;
            }
            enemyGridPos = WorldToGrid((Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "nMEInstance"), "gameObject"), "transform"), "position"));
            // Skips an enemy only when it is at or above dungeon origin y + 50, the room has no
            // casual upper access, and the marker typeIndex is outside 9..12. E.g. an enemy at
            // origin + 60 with typeIndex 5 is skipped, while the same enemy with typeIndex 10 is
            // counted.
            if (!(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "nMEInstance"), "gameObject"), "transform"), "position"), "y"), dungeonOrigin.transform.position.y + UnityScript.Lang.UnityBuiltins.parseFloat(50))) || activeChallengeRoom.detailType.canHaveCasualUpperAccess || (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "typeIndex"), 9)) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "typeIndex"), 12)))))
            {
                continue;
            }
            // The room covers grid x in [originX, originX + sizeX) and y in [originY, originY +
            // sizeY). With originX 10 and sizeX 4, x = 13 counts but x = 14 is skipped.
            if (enemyGridPos.x < (float)activeChallengeRoom.originX || enemyGridPos.x >= (float)(activeChallengeRoom.originX + activeChallengeRoom.sizeX) || enemyGridPos.y < (float)activeChallengeRoom.originY || enemyGridPos.y >= (float)(activeChallengeRoom.originY + activeChallengeRoom.sizeY))
            {
                continue;
            }
            // Tags the enemy's EnemyGeneralBehaviour with the room index, so its death can be
            // routed back to DecreaseChallengeRoomNMEs.
            RuntimeServices.SetProperty(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "nMEInstance"), "gameObject"), "GetComponent", new object[] { typeof(EnemyGeneralBehaviour) }, typeof(MonoBehaviour)), "isChallengeRoomNME", true);
            RuntimeServices.SetProperty(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(activeChallengeRoom.worldNMEMarkers[j], "nMEInstance"), "gameObject"), "GetComponent", new object[] { typeof(EnemyGeneralBehaviour) }, typeof(MonoBehaviour)), "challengeRoomIndex", activeChallengeRoomIndex);
            challengeEnemyCount++;
        }
        currentChallengeRoomNMEsAlive = challengeEnemyCount;
        // A room with no eligible enemies is won at once.
        if (currentChallengeRoomNMEsAlive == 0)
            OpenChallengeRoom();
    }
    /// <summary>
    /// Counts a death only while the active room is at challengeRoomLevel 1; once OpenChallengeRoom
    /// sets level 2, later deaths change nothing.
    /// </summary>
    public virtual void DecreaseChallengeRoomNMEs()
    {
        if (activeFloor.rooms[activeChallengeRoomIndex].challengeRoomLevel != 1)
            return;
        currentChallengeRoomNMEsAlive--;
        if (currentChallengeRoomNMEsAlive == 0)
            OpenChallengeRoom();
    }
    /// <summary>
    /// Collects living, born EnemyGeneralBehaviours in the room under worldPos and in each of its
    /// combo partner rooms, excluding notThis. The result is empty unless the tile's grid value is
    /// 3, which the code treats as a room tile whose indexGrid entry is a room index.
    /// </summary>
    public virtual Array GetEGBsInSameRoom(Vector3 worldPos, EnemyGeneralBehaviour notThis)
    {
        Array sameRoomEnemies = new Array();
        Vector3 gridPos = WorldToGrid(worldPos);
        if (activeFloor.grid[(int)gridPos.x, (int)gridPos.y] != 3) return sameRoomEnemies;
        int roomIndex = activeFloor.indexGrid[(int)gridPos.x, (int)gridPos.y];
        Room room = activeFloor.rooms[roomIndex];
        for (int i = 0; i < room.worldNMEMarkers.length; i++)
        {
            if (RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldNMEMarkers[i], "dead")))
            {
                continue;
            }
            if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldNMEMarkers[i], "born")))
            {
                continue;
            }
            if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldNMEMarkers[i], "nMEInstance"), "gameObject")))
            {
                continue;
            }
            // notThis is excluded both by GameObject and by component comparison; a match only
            // prints a debug word, and that enemy is left out of the result.
            if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldNMEMarkers[i], "nMEInstance"), "gameObject"), ((Component)notThis).gameObject))
                MonoBehaviour.print("WHY");
            else if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldNMEMarkers[i], "nMEInstance"), "gameObject"), "GetComponent", new object[] { typeof(EnemyGeneralBehaviour) }, typeof(MonoBehaviour)), notThis))
                MonoBehaviour.print("HOW");
            else
                sameRoomEnemies.Push(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(room.worldNMEMarkers[i], "nMEInstance"), "gameObject"), "GetComponent", new object[] { typeof(EnemyGeneralBehaviour) }, typeof(MonoBehaviour)));
        }
        // Without combo partners the result holds only the enemies of the room itself.
        if (room.comboPartners.length <= 0) return sameRoomEnemies;
        Room partnerRoom = null;
        for (int j = 0; j < room.comboPartners.length; j++)
        {
            partnerRoom = activeFloor.rooms[RuntimeServices.UnboxInt32(room.comboPartners[j])];
            for (int i = 0; i < partnerRoom.worldNMEMarkers.length; i++)
            {
                if (RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(partnerRoom.worldNMEMarkers[i], "dead")))
                {
                    continue;
                }
                if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(partnerRoom.worldNMEMarkers[i], "born")))
                {
                    continue;
                }
                if (!RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(partnerRoom.worldNMEMarkers[i], "nMEInstance"), "gameObject")))
                {
                    continue;
                }
                if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(partnerRoom.worldNMEMarkers[i], "nMEInstance"), "gameObject"), ((Component)notThis).gameObject))
                    MonoBehaviour.print("WHY2");
                else if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(partnerRoom.worldNMEMarkers[i], "nMEInstance"), "gameObject"), "GetComponent", new object[] { typeof(EnemyGeneralBehaviour) }, typeof(MonoBehaviour)), notThis))
                    MonoBehaviour.print("HOW2");
                else
                    sameRoomEnemies.Push(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(partnerRoom.worldNMEMarkers[i], "nMEInstance"), "gameObject"), "GetComponent", new object[] { typeof(EnemyGeneralBehaviour) }, typeof(MonoBehaviour)));
            }
        }
        return sameRoomEnemies;
    }
    /// <summary>
    /// On a tile whose grid value is not 3, or in a room with no combo partners, the two positions
    /// match only when their indexGrid values are equal. Otherwise thisPos also matches when its
    /// index equals comboPartners[0], so only the first partner is checked.
    /// </summary>
    public virtual bool IsInSameRoom(Vector3 targetPos, Vector3 thisPos)
    {
        Vector3 targetGridPos = WorldToGrid(targetPos);
        Vector3 thisGridPos = WorldToGrid(thisPos);
        if (activeFloor.grid[(int)targetGridPos.x, (int)targetGridPos.y] != 3) return activeFloor.indexGrid[(int)targetGridPos.x, (int)targetGridPos.y] == activeFloor.indexGrid[(int)thisGridPos.x, (int)thisGridPos.y];
        Room room = activeFloor.rooms[activeFloor.indexGrid[(int)targetGridPos.x, (int)targetGridPos.y]];
        if (room.comboPartners.length <= 0) return activeFloor.indexGrid[(int)targetGridPos.x, (int)targetGridPos.y] == activeFloor.indexGrid[(int)thisGridPos.x, (int)thisGridPos.y];
        return (activeFloor.indexGrid[(int)targetGridPos.x, (int)targetGridPos.y] == activeFloor.indexGrid[(int)thisGridPos.x, (int)thisGridPos.y] || RuntimeServices.EqualityOperator(activeFloor.indexGrid[(int)thisGridPos.x, (int)thisGridPos.y], room.comboPartners[0]));
    }
    /// <summary>
    /// Runs only while a random world is generated, the floor is loaded and in-game controls are
    /// active.
    /// </summary>
    public virtual void Update()
    {
        if (RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(this.globalGameControls, "generateRandomWorld")) && this.floorLoaded && RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(this.globalGameControls, "inGameControls")))
        {
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", lightCullingTickCounter, UnityScript.Lang.UnityRuntimeServices.GetProperty(this.globalGameControls, "lightCullingInterval"))))
            {
                // Relights only when the player moved or turned about y, but the counter resets
                // either way, so standing still costs one comparison per interval.
                if ((this.playerTransform.position != previousPlayerPosition) || (this.playerTransform.eulerAngles.y != previousPlayerEulerY))
                {
                    SelectivelyDoLights();
                    previousPlayerPosition = this.playerTransform.position;
                    previousPlayerEulerY = this.playerTransform.eulerAngles.y;
                }
                this.lightCullingTickCounter = 0;
            }
            else
                this.lightCullingTickCounter += Time.deltaTime;
            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", this.spawnCullingTickCounter, UnityScript.Lang.UnityRuntimeServices.GetProperty(this.globalGameControls, "spawnCullingInterval"))))
            {
                // Spawn markers are processed only on movement and only while any remain
                // unspawned.
                if (this.playerTransform.position != previousPlayerPosition)
                {
                    if (this.unspawnedMarkers.length > 0)
                        SelectivelyDoNMEMarkers();
                    previousPlayerPosition = this.playerTransform.position;
                }
            }
            else
                this.spawnCullingTickCounter += Time.deltaTime;
            // hasChanged is set by Unity whenever the transform changes.
            if (this.playerTransform.hasChanged)
            {
                // PlayerGridPos gives grid x and y plus a z used as level. At z <= 0 the tile is
                // always charted; above that, only tiles whose grid value is 6 or room tiles with
                // casual upper access are charted.
                pGP = PlayerGridPos();
                playerRCIndex = activeFloor.indexGrid[(int)pGP.x, (int)pGP.y];
                if (pGP.z <= 0)
                    UnityScript.Lang.UnityRuntimeServices.Invoke(minimap, "ChartMapTile", new object[] { pGP.x, pGP.y, activeFloor, false }, typeof(MonoBehaviour));
                else if (activeFloor.grid[(int)pGP.x, (int)pGP.y] == 6)
                    UnityScript.Lang.UnityRuntimeServices.Invoke(minimap, "ChartMapTile", new object[] { pGP.x, pGP.y, activeFloor, false }, typeof(MonoBehaviour));
                else if (activeFloor.grid[(int)pGP.x, (int)pGP.y] == 3 && activeFloor.rooms[playerRCIndex].detailType.canHaveCasualUpperAccess)
                    UnityScript.Lang.UnityRuntimeServices.Invoke(minimap, "ChartMapTile", new object[] { pGP.x, pGP.y, activeFloor, false }, typeof(MonoBehaviour));
                // The indicator gets the player's position in dungeonOrigin's local space plus its
                // yaw.
                UnityScript.Lang.UnityRuntimeServices.Invoke(minimap, "UpdateIndicator", new object[] { dungeonOrigin.InverseTransformPoint(playerTransform.position), playerTransform.eulerAngles.y }, typeof(MonoBehaviour));
            }
        }
    }
    /// <summary>
    /// Runs the two culling passes in a fixed order: corridor-side lights first, then room lights.
    /// </summary>
    public virtual void SelectivelyDoLights()
    {
        SelectivelyDoCLights();
        SelectivelyDoRoomLights();
    }
}
