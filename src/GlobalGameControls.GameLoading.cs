/*
 * Runs the steps that move the game into play as Unity coroutines: starting a fresh or veteran
 * character, loading a saved game, loading a veteran file, restarting after death, and waiting for
 * the player to begin. Each public method wraps a generator, and the generator's enumerator does
 * the work in MoveNext as a switch on _state. The default branch runs on the first call. Yield(n,
 * value) hands Unity something to wait on and resumes in case n, and YieldDefault(1) followed by
 * false ends the coroutine. Most game objects are reached by member name through
 * UnityRuntimeServices at run time. Shared static flags pass control between the coroutines:
 * LoadVeteranFile sets doingVeteranStart, InitializeGameForStart and StartNewGame read it, and
 * StartNewGame clears it.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class GlobalGameControls : MonoBehaviour
{
    /// <summary>
    /// Like the other public methods here, this only builds a generator and returns its enumerator.
    /// Nothing in MoveNext runs until the enumerator is advanced, normally by passing it to
    /// StartCoroutine so that Unity honours each yielded wait.
    /// </summary>
    public virtual System.Collections.IEnumerator InitializeGameForStart() { return new InitializeGameForStartGenerator(this).GetEnumerator(); }

    /// <summary>
    /// fileName is stored in the generator and copied into every enumerator it creates, so each run
    /// loads the same file.
    /// </summary>
    public virtual System.Collections.IEnumerator LoadVeteranFile(string fileName) { return new LoadVeteranFileGenerator(fileName, this).GetEnumerator(); }

    /// <summary>
    /// The returned enumerator resets the character after death, then waits for the main menu's
    /// startLoadingNow before it climbs to the next floor.
    /// </summary>
    public virtual System.Collections.IEnumerator RestartAfterDeath() { return new RestartAfterDeathGenerator(this).GetEnumerator(); }

    /// <summary>
    /// The enumerator reads newCharData on its first step and again after the story-screen wait, so
    /// its fields are used in two different frames.
    /// </summary>
    public virtual System.Collections.IEnumerator StartNewGame(NewCharData newCharData) { return new StartNewGameGenerator(newCharData, this).GetEnumerator(); }

    /// <summary>
    /// The returned enumerator starts the active savegame load, prepares the game for loading, and
    /// waits out the story screen before enabling play.
    /// </summary>
    public virtual System.Collections.IEnumerator LoadSavedGame() { return new LoadSavedGameGenerator(this).GetEnumerator(); }

    /// <summary>
    /// The returned enumerator waits for the floor to finish loading and for a key press, then
    /// switches to in-game controls.
    /// </summary>
    public virtual System.Collections.IEnumerator BeginPlayWhenLoaded() { return new BeginPlayWhenLoadedGenerator(this).GetEnumerator(); }

    internal sealed partial class InitializeGameForStartGenerator : GenericGenerator<object>
    {
        /// <summary>
        /// This is the component whose members the coroutine reads and whose StartCoroutine it
        /// uses; it is passed to each new enumerator.
        /// </summary>
        internal GlobalGameControls self;

        public InitializeGameForStartGenerator(GlobalGameControls self_)
        {
            self = self_;
        }

        /// <summary>
        /// Each call hands out a fresh enumerator that begins in its first state, so the sequence
        /// can be run again from the start.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new InitializeGameForStartEnumerator(self);
        }

        internal sealed partial class InitializeGameForStartEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Values kept as fields rather than locals outlive a yield, because MoveNext returns
            /// to Unity between steps and is called again later.
            /// </summary>
            internal int veteranStartFloor;

            internal object veteranCharacter;

            internal object newWorld;

            internal object worldCharacter;

            internal GlobalGameControls self;

            public InitializeGameForStartEnumerator(GlobalGameControls self_)
            {
                self = self_;
            }

            /// <summary>
            /// There are at most two steps. The first call does the setup and, when
            /// generateRandomWorld is set, yields the world-generation result. The resume in state
            /// 2 attaches the new world. Both paths then finish in the shared tail after the
            /// switch.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // A fresh start resets this static flag, so a value left over from an
                        // earlier LoadSavedGame does not carry into this game.
                        mustMakeNewFloorForOldSavegame = false;
                        self.hUD.SetActive(true);
                        // Calls made by name through UnityRuntimeServices resolve at run time, so
                        // a misspelt method name only fails when this line executes.
                        UnityRuntimeServices.Invoke(self.characterData, "UpdateAllCooldownDisplays", new object[0], typeof(MonoBehaviour));
                        // doingVeteranStart is set by LoadVeteranFile. When it is set, the loaded
                        // character is moved back to floor 0 before any world is built.
                        if (doingVeteranStart)
                        {
                            veteranStartFloor = 0;
                            veteranCharacter = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                            RuntimeServices.SetProperty(veteranCharacter, "floor", veteranStartFloor);
                            // This writes the changed activeCharacter back into characterData,
                            // which matters if the property hands out a copy; without it the floor
                            // change could be lost. The same read, set and write-back pattern is
                            // used below for every character field.
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", veteranCharacter) });
                        }
                        // These coroutines are started but not awaited, so they run alongside this
                        // one.
                        self.StartCoroutine_Auto(self.SetMainMenuInactiveWhenReady());
                        self.mainMenuText.SetActive(false);
                        self.StartCoroutine(self.timedLoadingScreenRuntime());
                        if (self.generateRandomWorld)
                        {
                            // Unity waits on the returned value before resuming at case 2. When
                            // generateRandomWorld is false, the switch breaks instead and the tail
                            // runs in this same call without assigning any world.
                            return Yield(2, UnityRuntimeServices.Invoke(self.worldFunctions, "GenerateNewWorld", new object[1] { self.testWorldParameters }, typeof(MonoBehaviour)));
                        }
                        break;
                    case 1:
                        // State 1 is set by YieldDefault at the end, so any later MoveNext reports
                        // the coroutine as finished.
                        return false;
                    case 2:
                        // With skipMainMenu set, the generated world goes to testCharacter.
                        // Otherwise it goes to the active character built by character creation.
                        if (self.skipMainMenu)
                        {
                            object activeWorld = UnityRuntimeServices.GetProperty(self.worldFunctions, "activeWorld");
                            if (!(activeWorld is World))
                            {
                                // Coerce converts the value read at run time into a World when it
                                // is not one already; the cast below relies on that conversion.
                                activeWorld = RuntimeServices.Coerce(activeWorld, typeof(World));
                            }
                            self.testCharacter.world = (World)activeWorld;
                        }
                        else
                        {
                            newWorld = UnityRuntimeServices.GetProperty(self.worldFunctions, "activeWorld");
                            worldCharacter = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                            RuntimeServices.SetProperty(worldCharacter, "world", newWorld);
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", worldCharacter) });
                        }
                        break;
                }
                // The tail runs once per start, after the world assignment when there was one. It
                // updates movement speed, runs the load/start hooks, starts the save and hint
                // coroutines, and finally empties the inventory.
                self.UpdateMovementSpeed();
                UnityRuntimeServices.Invoke(self.characterData, "DoThingsForWhenLoadOrStartGame", new object[0], typeof(MonoBehaviour));
                self.StartCoroutine_Auto(self.SaveWhenLoaded());
                // Hint 0 goes through ShowHintWhenLoaded, which holds it back until loading
                // screens and the story screen are out of the way.
                self.StartCoroutine_Auto(self.ShowHintWhenLoaded(0));
                UnityRuntimeServices.Invoke(inventory, "ClearInventory", new object[0], typeof(MonoBehaviour));
                // YieldDefault(1) marks the enumerator finished, and returning false tells Unity
                // the coroutine is done without waiting another frame.
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class ShowHintWhenLoadedGenerator : GenericGenerator<YieldInstruction>
    {
        /// <summary>
        /// hintIndex is passed unchanged to AddHint once the waiting is over.
        /// </summary>
        internal int hintIndex;

        internal GlobalGameControls self;

        public ShowHintWhenLoadedGenerator(int hintIndex, GlobalGameControls self_)
        {
            this.hintIndex = hintIndex;
            self = self_;
        }

        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new ShowHintWhenLoadedEnumerator(hintIndex, self);
        }

        [Serializable]
        internal sealed class ShowHintWhenLoadedEnumerator : GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
        {
            internal int hintIndex;

            internal GlobalGameControls self;

            public ShowHintWhenLoadedEnumerator(int hintIndex, GlobalGameControls self_)
            {
                this.hintIndex = hintIndex;
                self = self_;
            }

            /// <summary>
            /// State 2 has no case of its own, so a resume after the end-of-frame yield lands in
            /// default again. This rechecks the condition every frame until it fails.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // Because && binds tighter than ||, waiting continues in two cases: the
                        // floor is unloaded, the loading screen is shown and in-game controls are
                        // off; or the story screen is active. For example, with the floor loaded
                        // but the story screen showing, it still waits. With the floor loaded and
                        // no story screen, it moves on.
                        if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(self.worldFunctions, "floorLoaded")) && self.loadingScreen.activeInHierarchy && !GlobalGameControls.inGameControls || RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(GlobalGameControls.mainMenuFunctions, "storyScreenActive")))
                        {
                            return Yield(2, new WaitForEndOfFrame());
                        }
                        // After the waiting ends, one more second passes before the hint is added.
                        return Yield(3, (YieldInstruction)new WaitForSeconds(1f));
                    case 3:
                        self.AddHint(hintIndex);
                        YieldDefault(1);
                        return false;
                    case 1:
                        return false;
                }
            }
        }
    }

    [Serializable]
    internal sealed class LoadVeteranFileGenerator : GenericGenerator<YieldInstruction>
    {
        internal string fileName;

        internal GlobalGameControls self;

        public LoadVeteranFileGenerator(string fileName, GlobalGameControls self_)
        {
            this.fileName = fileName;
            self = self_;
        }

        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new LoadVeteranFileEnumerator(fileName, self);
        }

        [Serializable]
        internal sealed class LoadVeteranFileEnumerator : GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
        {
            internal bool loadingFile;

            internal string fileName;

            internal GlobalGameControls self;

            public LoadVeteranFileEnumerator(string fileName, GlobalGameControls self_)
            {
                this.fileName = fileName;
                self = self_;
            }

            /// <summary>
            /// There are four steps: hide the load menu and show the loading screen, let two frames
            /// end, wait for the file load, then hand over to character creation.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        UnityRuntimeServices.Invoke(mainMenuFunctions, "HideLoadGame", new object[0], typeof(MonoBehaviour));
                        Camera.main.gameObject.audio.PlayOneShot(self.sounds.menuButton);
                        self.loadingScreen.SetActive(true);
                        // The two end-of-frame yields give the loading screen a chance to be drawn
                        // before the blocking load begins.
                        return Yield(2, new WaitForEndOfFrame());
                    case 2:
                        return Yield(3, new WaitForEndOfFrame());
                    case 3:
                        // Yielding the Coroutine returned by StartCoroutine_Auto makes Unity
                        // resume here only after LoadFromFile has finished.
                        return Yield(4, (YieldInstruction)self.StartCoroutine_Auto(self.saveLoad.LoadFromFile(fileName)));
                    case 4:
                        loadingFile = false;
                        self.loadingScreen.SetActive(false);
                        // This tells StartNewGame and InitializeGameForStart to take the veteran
                        // path. The flag stays set until StartNewGame clears it.
                        doingVeteranStart = true;
                        UnityRuntimeServices.Invoke(mainMenuFunctions, "ShowCharacterCreation", new object[0], typeof(MonoBehaviour));
                        YieldDefault(1);
                        return false;
                    case 1:
                        return false;
                }
            }
        }
    }

    [Serializable]
    internal sealed class RestartAfterDeathGenerator : GenericGenerator<YieldInstruction>
    {
        internal GlobalGameControls self;

        public RestartAfterDeathGenerator(GlobalGameControls self_)
        {
            self = self_;
        }

        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new RestartAfterDeathEnumerator(self);
        }

        [Serializable]
        internal sealed class RestartAfterDeathEnumerator : GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
        {
            /// <summary>
            /// These fields carry the reset values across the yields in MoveNext.
            /// </summary>
            internal UnityScript.Lang.Array floors;

            internal object activeWorld;

            internal int storyProgress;

            internal object characterForStory;

            internal int floor;

            internal object characterForFloor;

            internal object maxHP;

            internal object characterForHP;

            internal GlobalGameControls self;

            public RestartAfterDeathEnumerator(GlobalGameControls self_)
            {
                self = self_;
            }

            /// <summary>
            /// The steps run in order. First it records the chute flag and waits 0.75 s. Next it
            /// fades to black. Then it resets the run in a single frame. Finally it polls each
            /// frame for startLoadingNow before calling FloorUp.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // This is read first, before any of the reset calls below run.
                        showPrisonerChuteDeathScreenInstead = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(self.characterData, "actuallyUsingPrisonerChute"));
                        // This tells the main menu that the coming load is a restart from death.
                        RuntimeServices.SetProperty(mainMenuFunctions, "restartingFromDeath", true);
                        return Yield(2, new WaitForSeconds(0.75f));
                    case 2:
                        // This resumes only after the fade coroutine finishes, so the reset below
                        // happens behind a black screen.
                        return Yield(3, (YieldInstruction)self.StartCoroutine_Auto(self.FadeToBlackCutoff(1f)));
                    case 3:
                        {
                            playerBeingPushed = false;
                            UnityRuntimeServices.Invoke(comboGraphics, "SetInvisible", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(self.characterData, "TakeAwaySkillsAndStuffBecauseDeath", new object[1] { self.deathRestartMulti }, typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(armMove, "SetBackToDotReticule", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(armMove, "StopAllCoroutines", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(armMove, "ResetStates", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(armMove, "DisableArm", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(inventory, "ClearInventory", new object[0], typeof(MonoBehaviour));
                            // Floors are cleared in two places: saveLoad's saved floors here, and
                            // the active world's floor list just below.
                            self.saveLoad.ClearFloors();
                            self.keyboardInterface.PopDownHotkeyNumbers();
                            // The existing floors list is emptied first and then replaced with a
                            // new empty Array. The world ends up with no floors, and any other
                            // holder of the old list also sees it empty.
                            UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(self.worldFunctions, "activeWorld"), "floors"), "Clear", new object[0], typeof(MonoBehaviour));
                            floors = new UnityScript.Lang.Array();
                            activeWorld = UnityRuntimeServices.GetProperty(self.worldFunctions, "activeWorld");
                            RuntimeServices.SetProperty(activeWorld, "floors", floors);
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.worldFunctions, "activeWorld", activeWorld) });
                            GlobalGameControls globalGameControls = self;
                            // This computes floor > 3 and not yet heard the jailer. obj first
                            // holds the comparison and is replaced by !haveListenedToJailerAlready
                            // only when the comparison is true. For example, floor 5 and not heard
                            // gives true; floor 3 gives false, because 3 > 3 fails.
                            object obj = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter"), "floor"), 3);
                            if (Boo.Lang.Runtime.RuntimeServices.ToBool(obj))
                            {
                                obj = !self.haveListenedToJailerAlready;
                            }
                            globalGameControls.changeMusicToJailerThisTime = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(obj);
                            // storyProgress and floor are both reset to -1, so the FloorUp call at
                            // the end starts from floor -1.
                            storyProgress = -1;
                            characterForStory = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                            RuntimeServices.SetProperty(characterForStory, "storyProgress", storyProgress);
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", characterForStory) });
                            floor = -1;
                            characterForFloor = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                            RuntimeServices.SetProperty(characterForFloor, "floor", floor);
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", characterForFloor) });
                            UnityRuntimeServices.Invoke(self.characterData, "StopPlayerWalkOnSpikes", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(self.characterData, "StopPlayerAcidHurt", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(self.characterData, "ReattachCamera", new object[0], typeof(MonoBehaviour));
                            // GetMaxHP is called after TakeAwaySkillsAndStuffBecauseDeath, so the
                            // restored HP reflects whatever that call changed.
                            maxHP = UnityRuntimeServices.Invoke(self.characterData, "GetMaxHP", new object[0], typeof(MonoBehaviour));
                            characterForHP = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                            RuntimeServices.SetProperty(characterForHP, "hP", maxHP);
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", characterForHP) });
                            // The flag is left set for other code on the component to act on.
                            self.spawnDeathRestartMessage = true;
                            break;
                        }
                    case 1:
                        return false;
                    case 4:
                        // State 4 comes back here to recheck startLoadingNow at the end of each
                        // frame.
                        break;
                }
                // There is no timeout, so the coroutine waits as long as startLoadingNow stays
                // false.
                if (!Boo.Lang.Runtime.RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(mainMenuFunctions, "startLoadingNow")))
                {
                    return Yield(4, new WaitForEndOfFrame());
                }
                // FloorUp is called only once the reset above is finished and the menu has
                // signalled the load.
                UnityRuntimeServices.Invoke(self.worldFunctions, "FloorUp", new object[0], typeof(MonoBehaviour));
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class StartNewGameGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal NewCharData newCharData;

        internal GlobalGameControls self;

        public StartNewGameGenerator(NewCharData newCharData, GlobalGameControls self_)
        {
            this.newCharData = newCharData;
            self = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            return new StartNewGameEnumerator(newCharData, self);
        }

        [Serializable]
        internal sealed class StartNewGameEnumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, System.Collections.IEnumerator
        {
            /// <summary>
            /// For a veteran start this holds the savegame's NewCharData, which takes over
            /// permadeath and eZMode from the creation screen.
            /// </summary>
            internal NewCharData activeNewCharData;

            internal bool permadeath;

            internal object characterForPermadeath;

            internal bool eZMode;

            internal object characterForEZMode;

            internal NewCharData newCharData;

            internal GlobalGameControls self;

            public StartNewGameEnumerator(NewCharData newCharData, GlobalGameControls self_)
            {
                this.newCharData = newCharData;
                self = self_;
            }

            /// <summary>
            /// The first call picks the fresh or veteran path and starts loading. The enumerator
            /// then waits each frame for the story screen to close. Finally it enables the view
            /// and, on a veteran start, finishes the inventory and the mode flags.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        playerBeingPushed = false;
                        startingNewGame = true;
                        if (!doingVeteranStart)
                        {
                            UnityRuntimeServices.Invoke(inventory, "ClearAllCurrentInventoryItems", new object[0], typeof(MonoBehaviour));
                            self.SetNewCharacterData(newCharData);
                            self.StartCoroutine_Auto(self.InitiateGame());
                            // raceIndex 0 and 5 each count toward their own first-start stat, and
                            // other indexes count toward neither. The two totals below are
                            // incremented on every fresh start.
                            if (newCharData.raceIndex == 0)
                            {
                                self.cheever.IncStat(StatVonSteam.STT_FIRSTGAMESTARTMAN, 1f);
                            }
                            else if (newCharData.raceIndex == 5)
                            {
                                self.cheever.IncStat(StatVonSteam.STT_FIRSTGAMESTARTLADY, 1f);
                            }
                            self.cheever.IncStat(StatVonSteam.STT_FIRSTCHARSTOTAL, 1f);
                            self.cheever.IncStat(StatVonSteam.STT_CHARSCREATED, 1f);
                        }
                        else
                        {
                            activeNewCharData = self.saveLoad.GetActiveNewCharData();
                            activeNewCharData.permadeath = newCharData.permadeath;
                            activeNewCharData.eZMode = newCharData.eZMode;
                            // A positive dungeonDepth fixes the world height. For example, depth
                            // 12 gives height 12 with the chosen bracket. Zero or a negative depth
                            // clears fixedHeight and sets height and bracket to -1.
                            if (newCharData.dungeonDepth > 0)
                            {
                                self.testWorldParameters.fixedHeight = true;
                                self.testWorldParameters.height = newCharData.dungeonDepth;
                                self.testWorldParameters.depthBracket = newCharData.depthBracket;
                            }
                            else
                            {
                                self.testWorldParameters.fixedHeight = false;
                                self.testWorldParameters.height = -1;
                                self.testWorldParameters.depthBracket = -1;
                            }
                            // This reads activeCharacter.race.sounds.sprintLoop by name, one
                            // member at a time.
                            object sprintLoop = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter"), "race"), "sounds"), "sprintLoop");
                            if (!(sprintLoop is AudioClip))
                            {
                                sprintLoop = RuntimeServices.Coerce(sprintLoop, typeof(AudioClip));
                            }
                            self.vocalsAudioSource.clip = (AudioClip)sprintLoop;
                            self.cheever.Unlock(Cheeve.ACH_VETERANSTART_1_8);
                            // Both coroutines are started without waiting. Unity runs each only up
                            // to its first yield here, so InitiateGame can begin while the
                            // savegame is still loading.
                            self.StartCoroutine_Auto(self.saveLoad.LoadActiveSavegame());
                            self.StartCoroutine_Auto(self.InitiateGame());
                        }
                        break;
                    case 1:
                        return false;
                    case 2:
                        break;
                }
                // This is reached on the first call and on every state-2 resume, so it waits frame
                // by frame until the story screen closes.
                if (Boo.Lang.Runtime.RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(mainMenuFunctions, "storyScreenActive")))
                {
                    return Yield(2, new WaitForEndOfFrame());
                }
                self.handsCam.enabled = true;
                self.keyboardInterface.EnableMouseLook();
                // doingVeteranStart is still set here, because only this branch clears it, and
                // only after the story-screen wait.
                if (doingVeteranStart)
                {
                    self.saveLoad.DoInvShitForVetStart();
                    UnityRuntimeServices.Invoke(inventory, "FindAndRemoveAmazonQueen", new object[0], typeof(MonoBehaviour));
                    UnityRuntimeServices.Invoke(inventory, "SetMeleeWeaponSlotType", new object[0], typeof(MonoBehaviour));
                    UnityRuntimeServices.Invoke(inventory, "SetFireAndIceActiveAsNeeded", new object[0], typeof(MonoBehaviour));
                    UnityRuntimeServices.Invoke(inventory, "UpdateCharacterImage", new object[0], typeof(MonoBehaviour));
                    doingVeteranStart = false;
                    // Both modes are int flags: 1 means on, and any other value means off.
                    permadeath = newCharData.permadeath == 1;
                    characterForPermadeath = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                    RuntimeServices.SetProperty(characterForPermadeath, "permadeath", permadeath);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", characterForPermadeath) });
                    eZMode = newCharData.eZMode == 1;
                    characterForEZMode = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                    RuntimeServices.SetProperty(characterForEZMode, "eZMode", eZMode);
                    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", characterForEZMode) });
                }
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class LoadSavedGameGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal GlobalGameControls self;

        public LoadSavedGameGenerator(GlobalGameControls self_)
        {
            self = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            return new LoadSavedGameEnumerator(self);
        }

        [Serializable]
        internal sealed class LoadSavedGameEnumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, System.Collections.IEnumerator
        {
            internal int bracketIndex;

            internal GlobalGameControls self;

            public LoadSavedGameEnumerator(GlobalGameControls self_)
            {
                self = self_;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        // The load is started without waiting. Unity runs it up to its first yield
                        // before continuing, so InitializeGameForLoading and the flag check see
                        // only what it did by then.
                        self.StartCoroutine_Auto(self.saveLoad.LoadActiveSavegame());
                        self.InitializeGameForLoading();
                        // When the flag is set, a save is queued for once loading ends. Otherwise
                        // the arm's coroutines and states are reset and the arm is disabled.
                        if (mustMakeNewFloorForOldSavegame)
                        {
                            self.StartCoroutine_Auto(self.SaveWhenLoaded());
                        }
                        else
                        {
                            UnityRuntimeServices.Invoke(armMove, "StopAllCoroutines", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(armMove, "ResetStates", new object[0], typeof(MonoBehaviour));
                            UnityRuntimeServices.Invoke(armMove, "DisableArm", new object[0], typeof(MonoBehaviour));
                        }
                        break;
                    case 1:
                        return false;
                    case 2:
                        break;
                }
                // This is reached on the first call and on each state-2 resume, and it waits while
                // the story screen is shown.
                if (Boo.Lang.Runtime.RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(mainMenuFunctions, "storyScreenActive")))
                {
                    return Yield(2, new WaitForEndOfFrame());
                }
                UnityRuntimeServices.Invoke(self.characterData, "StopPlayerWalkOnSpikes", new object[0], typeof(MonoBehaviour));
                self.StopPlayerTarSlow();
                UnityRuntimeServices.Invoke(self.characterData, "DoThingsForWhenLoadOrStartGame", new object[0], typeof(MonoBehaviour));
                self.handsCam.enabled = true;
                self.keyboardInterface.EnableMouseLook();
                bracketIndex = 0;
                // The loop walks activeCharacter.veteranDepthBrackets, reading its length by name
                // on every pass. An empty array unlocks nothing. For example, brackets [2, 4] call
                // UnlockBeatenDepth(2) and then UnlockBeatenDepth(4).
                while (RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", bracketIndex, UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter"), "veteranDepthBrackets"), "length"))))
                {
                    self.cheever.UnlockBeatenDepth(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter"), "veteranDepthBrackets", new object[] { bracketIndex })));
                    bracketIndex++;
                }
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class BeginPlayWhenLoadedGenerator : GenericGenerator<WaitForEndOfFrame>
    {
        internal GlobalGameControls self;

        public BeginPlayWhenLoadedGenerator(GlobalGameControls self_)
        {
            self = self_;
        }

        public override System.Collections.Generic.IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            return new BeginPlayWhenLoadedEnumerator(self);
        }

        [Serializable]
        internal sealed class BeginPlayWhenLoadedEnumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, System.Collections.IEnumerator
        {
            internal int completedEnding;

            internal object characterForEnding;

            internal GlobalGameControls self;

            public BeginPlayWhenLoadedEnumerator(GlobalGameControls self_)
            {
                self = self_;
            }

            /// <summary>
            /// There are two waits. The first lasts until the floor is loaded and the story screen
            /// is gone; state 2 has no case and re-enters default. The second lasts until any key
            /// is held, looping through state 3.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    default:
                        if (!Boo.Lang.Runtime.RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(self.worldFunctions, "floorLoaded")) || Boo.Lang.Runtime.RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(mainMenuFunctions, "storyScreenActive")))
                        {
                            return Yield(2, new WaitForEndOfFrame());
                        }
                        // startingNewGame is cleared as soon as the floor is ready, before the
                        // player presses anything.
                        startingNewGame = false;
                        break;
                    case 1:
                        return false;
                    case 3:
                        break;
                }
                // Input.anyKey is true while any key or mouse button is held, so play does not
                // begin until the player presses one.
                if (!Input.anyKey)
                {
                    return Yield(3, new WaitForEndOfFrame());
                }
                // Turning on in-game controls also removes one reason for ShowHintWhenLoaded to
                // keep waiting.
                inGameControls = true;
                UnityRuntimeServices.Invoke(inventory, "SetMeleeWeaponSlotType", new object[0], typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(self.characterData, "ApplyCharacterGraphics", new object[0], typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(self.characterData, "UpdateCharsheet", new object[0], typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(self.characterData, "UpdateHUDPointsToSpend", new object[0], typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(self.characterData, "StopPlayerWalkOnSpikes", new object[0], typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(self.characterData, "StopPlayerAcidHurt", new object[0], typeof(MonoBehaviour));
                UnityRuntimeServices.Invoke(inventory, "SetFireAndIceActiveAsNeeded", new object[0], typeof(MonoBehaviour));
                // The active character's completedEnding is reset to 0 whenever play begins.
                completedEnding = 0;
                characterForEnding = UnityRuntimeServices.GetProperty(self.characterData, "activeCharacter");
                RuntimeServices.SetProperty(characterForEnding, "completedEnding", completedEnding);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(self.characterData, "activeCharacter", characterForEnding) });
                self.StopPlayerTarSlow();
                UnityRuntimeServices.Invoke(self.characterData, "StopPlayerWalkOnSpikes", new object[0], typeof(MonoBehaviour));
                // The floor timer starts at the key press, not when the floor finished loading.
                self.timeOnFloorStart = Time.time;
                self.TakeTime();
                // The console save is started without waiting, and this coroutine ends right
                // after.
                self.StartCoroutine_Auto(self.saveLoad.SaveConsole());
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed partial class lw : GenericGenerator<YieldInstruction>
    {
        /// <summary>
        /// This holds the component passed to the constructor.
        /// </summary>
        internal GlobalGameControls self;

        public lw(GlobalGameControls self_)
        {
            self = self_;
        }

        /// <summary>
        /// Each call builds a new enumerator around self.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new lx(self);
        }
    }
}
