/*
 * Runs coroutine state machines on GlobalGameControls for entering a floor, finishing the game and
 * dropping down the prisoner chute. In each MoveNext, _state picks the step: the default case runs
 * first, Yield(n, x) stores n as the next state and hands x to Unity as the wait, and
 * YieldDefault(1) followed by false ends the coroutine. Character, world, menu and arm objects are
 * reached by late-bound property and method names through UnityRuntimeServices. The shared static
 * inGameControls is cleared while a transition runs and set again only when a floor is entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class GlobalGameControls : MonoBehaviour
{
  /// <summary>
  /// Each call builds a new generator, so every StartCoroutine gets its own enumerator that begins
  /// in the default state.
  /// </summary>
  public virtual IEnumerator FloorLoad() { return new FloorLoadGenerator(this).GetEnumerator(); }

  internal sealed partial class lw : GenericGenerator<YieldInstruction>
  {
    [Serializable]
    internal sealed class lx : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
    {
      internal object newVeteranLevel;

      internal object veteranCharacter;

      internal int completedEnding;

      internal object endingCharacter;

      internal GlobalGameControls owner;

      public lx(GlobalGameControls self_)
      {
        owner = self_;
      }

      /// <summary>
      /// Runs one frame of bookkeeping: veteranLevel rises by 1, completedEnding becomes 5, the
      /// world's depthBracket is pushed unchanged, beaten depth 0 is unlocked, weapons are put away
      /// and a save is started. It then waits three frames, returns to the main menu, reverts the
      /// world, unloads unused assets and shows the simple exit screen.
      /// </summary>
      public override bool MoveNext()
      {
        switch (_state)
        {
          default:
            // veteranLevel is read and incremented through the runtime's dynamic addition, so the
            // value stays typed as object.
            newVeteranLevel = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranLevel"), 1);
            veteranCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
            RuntimeServices.SetProperty(veteranCharacter, "veteranLevel", newVeteranLevel);
            // PropagateValueTypeChanges writes the modified activeCharacter back into
            // characterData. If activeCharacter is a value type, a property set on the fetched
            // copy would otherwise be lost.
            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", veteranCharacter) });
            completedEnding = 5;
            endingCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
            RuntimeServices.SetProperty(endingCharacter, "completedEnding", completedEnding);
            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", endingCharacter) });
            UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranDepthBrackets"), "Push", new object[1] { UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty(owner.worldFunctions, "activeWorld"), "parameters"), "depthBracket") }, typeof(MonoBehaviour));
            owner.cheever.UnlockBeatenDepth(0);
            UnityRuntimeServices.Invoke(GlobalGameControls.armMove, "Sheathe", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(GlobalGameControls.armMove, "HolsterWand", new object[0], typeof(MonoBehaviour));
            // The save runs as a separate coroutine, and this sequence carries on without waiting
            // for it to finish.
            owner.StartCoroutine_Auto(owner.saveLoad.SaveConsole());
            GlobalGameControls.inGameControls = false;
            return Yield(2, new WaitForEndOfFrame());
          // State 1 is only entered through YieldDefault(1), so any later MoveNext reports that
          // the coroutine has ended.
          case 1:
            return false;
          case 2:
            return Yield(3, new WaitForEndOfFrame());
          case 3:
            return Yield(4, new WaitForEndOfFrame());
          case 4:
            owner.BackToMainMenuFromFinishGame();
            return Yield(5, new WaitForSeconds(0.5f));
          case 5:
            UnityRuntimeServices.Invoke(owner.worldFunctions, "RevertToEmpty", new object[0], typeof(MonoBehaviour));
            return Yield(6, new WaitForSeconds(0.5f));
          case 6:
            // Yields the AsyncOperation from UnloadUnusedAssets, so Unity resumes this step only
            // after the unload completes.
            return Yield(7, Resources.UnloadUnusedAssets());
          case 7:
            UnityRuntimeServices.Invoke(GlobalGameControls.mainMenuFunctions, "ShowSimpleExitScreen", new object[0], typeof(MonoBehaviour));
            YieldDefault(1);
            return false;
        }
      }
    }
  }

  /// <summary>
  /// Supplies the FloorLoad enumerator. Several enumerators can share one owner, but each keeps its
  /// own counters.
  /// </summary>
  [Serializable]
  internal sealed class FloorLoadGenerator : GenericGenerator<WaitForEndOfFrame>
  {
    internal GlobalGameControls owner;

    public FloorLoadGenerator(GlobalGameControls self_)
    {
      owner = self_;
    }

    public override IEnumerator<WaitForEndOfFrame> GetEnumerator()
    {
      return new FloorLoadEnumerator(owner);
    }

    [Serializable]
    internal sealed class FloorLoadEnumerator : GenericGeneratorEnumerator<WaitForEndOfFrame>, IEnumerator
    {
      /// <summary>
      /// dotIndex only walks the loading dots. frameIndex counts the fixed start-up frames,
      /// floorWaitFrames counts polls in the current attempt, and floorRetries counts replacement
      /// floors requested.
      /// </summary>
      internal int dotIndex;

      internal int frameIndex;

      internal int floorWaitFrames;

      internal int floorRetries;

      internal GlobalGameControls owner;

      public FloorLoadEnumerator(GlobalGameControls self_)
      {
        owner = self_;
      }

      /// <summary>
      /// The default case prepares the loading screen. State 2 burns frames, state 3 polls for the
      /// floor, and state 4 waits out the story screen. The helpers WaitForFloor, HideLoadingScreen
      /// and EnterFloor chain into each other: each one either yields with a state or falls through
      /// to the next helper within the same step.
      /// </summary>
      public override bool MoveNext()
      {
        switch (_state)
        {
          default:
            owner.bossHPBarScript.SetGone();
            owner.bossHPBarScript.enabled = false;
            owner.loadingScreen.SetActive(true);
            owner.keyboardInterface.DisableMouseLook();
            GlobalGameControls.inGameControls = false;
            // Every loading dot is hidden and loadingDotsActive is reset, so the indicator starts
            // empty.
            for (dotIndex = 0; dotIndex < owner.loadingDots.Length; dotIndex++)
            {
              owner.loadingDots[dotIndex].SetActive(false);
            }
            owner.loadingDotsActive = 0;
            frameIndex = 0;
            return Yield(2, new WaitForEndOfFrame());
          case 1:
            return false;
          case 2:
            // The default case yields once, and each pass here adds 1 until frameIndex reaches 40,
            // so 40 end-of-frame waits pass before polling starts.
            frameIndex++;
            if (frameIndex < 40)
            {
              return Yield(2, new WaitForEndOfFrame());
            }
            // Both counters start from zero for this load before the first poll.
            floorWaitFrames = 0;
            floorRetries = 0;
            return WaitForFloor();
          case 3:
            floorWaitFrames++;
            if (GlobalGameControls.lookingAtDeathScreen)
            {
              // While the death screen is showing, the increment is undone, so the timeout pauses.
              floorWaitFrames--;
            }
            // When floorWaitFrames reaches 151 without floorLoaded, a new floor is requested and
            // the count restarts. If floorRetries then exceeds 20, a failure notice is shown and
            // the load stops waiting. So a 21st request is followed straight away by that notice.
            if (floorWaitFrames > 150)
            {
              MonoBehaviour.print("floor seems to not load. making new");
              UnityRuntimeServices.Invoke(owner.worldFunctions, "MakeNewFloorBecauseErrorExtra", new object[1] { owner.spawnDeathRestartMessage }, typeof(MonoBehaviour));
              floorWaitFrames = 0;
              floorRetries++;
              if (floorRetries > 20)
              {
                MonoBehaviour.print("failed to make new floor.");
                UnityRuntimeServices.Invoke(GlobalGameControls.messageText, "SpawnNoticeText", new object[2] { "I'VE FAILED.", 100 }, typeof(MonoBehaviour));
                // Goes on to hide the loading screen and enter the floor even though floorLoaded
                // was never seen true.
                return HideLoadingScreen();
              }
            }
            return WaitForFloor();
          case 4:
            return EnterFloor();
        }
      }

      /// <summary>
      /// Stays in state 3 only while generateRandomWorld is set and floorLoaded is false. A world
      /// that is not random passes through at once.
      /// </summary>
      private bool WaitForFloor()
      {
        if (!Convert.ToBoolean(UnityRuntimeServices.GetProperty(owner.worldFunctions, "floorLoaded")) && owner.generateRandomWorld)
        {
          return Yield(3, new WaitForEndOfFrame());
        }
        return HideLoadingScreen();
      }

      /// <summary>
      /// Refreshes the character image, resets the camera rotators and hides the loading screen. It
      /// then enters the floor in the same step without yielding.
      /// </summary>
      private bool HideLoadingScreen()
      {
        UnityRuntimeServices.Invoke(GlobalGameControls.inventory, "UpdateCharacterImage", new object[0], typeof(MonoBehaviour));
        owner.cameraSway.ResetRotators();
        owner.loadingScreen.SetActive(false);
        return EnterFloor();
      }

      /// <summary>
      /// While storyScreenActive is true, this yields to state 4, and state 4 calls back here each
      /// frame. Everything below therefore waits until the story screen closes, with the loading
      /// screen already hidden.
      /// </summary>
      private bool EnterFloor()
      {
        if (Convert.ToBoolean(UnityRuntimeServices.GetProperty(GlobalGameControls.mainMenuFunctions, "storyScreenActive")))
        {
          return Yield(4, new WaitForEndOfFrame());
        }
        if (owner.generateRandomWorld)
        {
          // floor + 1 is added numerically before it is joined to the text. For example, floor 0
          // shows "DUNGEON FLOOR 1" for 200.
          UnityRuntimeServices.Invoke(GlobalGameControls.messageText, "SpawnNoticeText", new object[2] { RuntimeServices.InvokeBinaryOperator("op_Addition", "DUNGEON FLOOR ", RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "floor"), 1)), 200 }, typeof(MonoBehaviour));
          if (owner.spawnDeathRestartMessage)
          {
            owner.StartCoroutine_Auto(owner.SpawnDeathRestartMessageTimed());
          }
          // Clearing the flag means the timed death-restart message starts at most once per
          // setting.
          owner.spawnDeathRestartMessage = false;
        }
        UnityRuntimeServices.Invoke(GlobalGameControls.armMove, "SetJustCanceledChargeTrue", new object[0], typeof(MonoBehaviour));
        GlobalGameControls.showPrisonerChuteDeathScreenInstead = false;
        // Control returns to the player only here, after the loading and story waits have ended.
        GlobalGameControls.inGameControls = true;
        UnityRuntimeServices.Invoke(owner.characterData, "UpdateHPGraphics", new object[0], typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(owner.characterData, "UpdateMPGraphics", new object[0], typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(owner.characterData, "ResetAggroedNMEs", new object[0], typeof(MonoBehaviour));
        owner.keyboardInterface.PlaceCharacterOverGround();
        owner.keyboardInterface.EnableMouseLook();
        // Ambience track 1 plays when changeMusicToJailerThisTime is set. The flag is then cleared
        // and haveListenedToJailerAlready is recorded. In every other case, track 0 plays.
        if (owner.changeMusicToJailerThisTime)
        {
          owner.ChangeMusicTrack(owner.sounds.musicAmbience[1]);
          owner.haveListenedToJailerAlready = true;
          owner.changeMusicToJailerThisTime = false;
        }
        else
        {
          owner.ChangeMusicTrack(owner.sounds.musicAmbience[0]);
        }
        YieldDefault(1);
        return false;
      }
    }
  }

  /// <summary>
  /// Supplies the enumerator that runs the finish-game sequence, bound to the given owner.
  /// </summary>
  [Serializable]
  internal sealed class FinishGameGenerator : GenericGenerator<YieldInstruction>
  {
    internal GlobalGameControls owner;

    public FinishGameGenerator(GlobalGameControls self_)
    {
      owner = self_;
    }

    public override IEnumerator<YieldInstruction> GetEnumerator()
    {
      return new FinishGameEnumerator(owner);
    }

    [Serializable]
    internal sealed class FinishGameEnumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
    {
      /// <summary>
      /// These hold what HasAmazonQueen returns when called with true and with false. The ending
      /// branches below read them.
      /// </summary>
      internal int queenIndexWithFlag;

      internal int queenIndexWithoutFlag;

      internal object newVeteranLevel;

      internal object veteranCharacter;

      internal object newAccumDLevel;

      internal object accumCharacter;

      internal int endingWithQueen;

      internal object endingWithQueenCharacter;

      internal int endingBossOnly;

      internal object endingBossOnlyCharacter;

      internal int endingSavedQueen;

      internal object endingSavedQueenCharacter;

      internal int endingPlain;

      internal object endingPlainCharacter;

      internal object storyLength;

      internal object storyCharacter;

      internal GlobalGameControls owner;

      public FinishGameEnumerator(GlobalGameControls self_)
      {
        owner = self_;
      }

      /// <summary>
      /// The default case does all the stat, achievement and ending bookkeeping in one frame and
      /// opens the epilogue. State 2 polls until the epilogue closes. States 3 and 4 each wait a
      /// frame. State 5 returns to the menu. State 6 reverts the world after half a second. State 7
      /// clears the finish flags after another half second.
      /// </summary>
      public override bool MoveNext()
      {
        switch (_state)
        {
          default:
            newVeteranLevel = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranLevel"), 1);
            veteranCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
            RuntimeServices.SetProperty(veteranCharacter, "veteranLevel", newVeteranLevel);
            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", veteranCharacter) });
            if (Convert.ToBoolean(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "eZMode")))
            {
              // In eZMode the pushed value is the negated depthBracket minus 10. For example,
              // bracket 3 is stored as -13 instead of 3.
              UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranDepthBrackets"), "Push", new object[1] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.InvokeUnaryOperator("op_UnaryNegation", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.worldFunctions, "activeWorld"), "parameters"), "depthBracket")), 10) }, typeof(MonoBehaviour));
            }
            else
            {
              UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranDepthBrackets"), "Push", new object[1] { UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty(owner.worldFunctions, "activeWorld"), "parameters"), "depthBracket") }, typeof(MonoBehaviour));
            }
            // accumDLevel grows by the current floor. For example, 12 plus floor 5 gives 17.
            newAccumDLevel = RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "accumDLevel"), UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "floor"));
            accumCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
            RuntimeServices.SetProperty(accumCharacter, "accumDLevel", newAccumDLevel);
            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", accumCharacter) });
            MonoBehaviour.print(RuntimeServices.InvokeBinaryOperator("op_Addition", "veteranLevel = ", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranLevel")));
            MonoBehaviour.print(RuntimeServices.InvokeBinaryOperator("op_Addition", "depthBrackets.length = ", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "veteranDepthBrackets"), "length")));
            // With the depth slider enabled, the achievement receives the real depthBracket.
            // Otherwise it always receives 0.
            if (GlobalGameControls.dungeonDepthSliderEnabled)
            {
              owner.cheever.UnlockBeatenDepth(RuntimeServices.UnboxInt32( UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.worldFunctions, "activeWorld"), "parameters"), "depthBracket")));
            }
            else
            {
              owner.cheever.UnlockBeatenDepth(0);
            }
            owner.cheever.Unlock(Cheeve.ACH_BEATGAME_1_0);
            owner.cheever.UnlockStoryComplete(RuntimeServices.UnboxInt32( UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "raceIndex")));
            UnityRuntimeServices.Invoke(GlobalGameControls.armMove, "Sheathe", new object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(GlobalGameControls.armMove, "HolsterWand", new object[0], typeof(MonoBehaviour));
            // Any result other than -1000 counts as a match in the checks below.
            queenIndexWithFlag = RuntimeServices.UnboxInt32( UnityRuntimeServices.Invoke(GlobalGameControls.inventory, "HasAmazonQueen", new object[1] { true }, typeof(MonoBehaviour)));
            queenIndexWithoutFlag = RuntimeServices.UnboxInt32( UnityRuntimeServices.Invoke(GlobalGameControls.inventory, "HasAmazonQueen", new object[1] { false }, typeof(MonoBehaviour)));
            // completedEnding becomes 1 if the boss is dead and the true-argument check matched,
            // and 2 if the boss is dead without that match. If the boss is alive, it becomes 3
            // when the false-argument check matched, which also unlocks an achievement, and 4
            // otherwise.
            if (GlobalGameControls.bossIsDead)
            {
              if (queenIndexWithFlag != -1000)
              {
                endingWithQueen = 1;
                endingWithQueenCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
                RuntimeServices.SetProperty(endingWithQueenCharacter, "completedEnding", endingWithQueen);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", endingWithQueenCharacter) });
              }
              else
              {
                endingBossOnly = 2;
                endingBossOnlyCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
                RuntimeServices.SetProperty(endingBossOnlyCharacter, "completedEnding", endingBossOnly);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", endingBossOnlyCharacter) });
              }
            }
            else if (queenIndexWithoutFlag != -1000)
            {
              owner.cheever.Unlock(Cheeve.ACH_SAVEAVA_1_25);
              endingSavedQueen = 3;
              endingSavedQueenCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
              RuntimeServices.SetProperty(endingSavedQueenCharacter, "completedEnding", endingSavedQueen);
              UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", endingSavedQueenCharacter) });
            }
            else
            {
              endingPlain = 4;
              endingPlainCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
              RuntimeServices.SetProperty(endingPlainCharacter, "completedEnding", endingPlain);
              UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", endingPlainCharacter) });
            }
            // storyProgress is set to the number of storyTexts for the character's race. For
            // example, a race with 6 texts gets 6.
            storyLength = UnityRuntimeServices.GetProperty( UnityRuntimeServices.GetProperty( RuntimeServices.GetSlice(owner.characterData, "races", new object[1] { UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "raceIndex") }), "storyTexts"), "length");
            storyCharacter = UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter");
            RuntimeServices.SetProperty(storyCharacter, "storyProgress", storyLength);
            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[1] { new UnityRuntimeServices.MemberValueTypeChange(owner.characterData, "activeCharacter", storyCharacter) });
            owner.cheever.SetStoryProgressStat( RuntimeServices.UnboxInt32( UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "raceIndex")), RuntimeServices.UnboxInt32( UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "storyProgress")));
            // Play time is recorded before playTime is read for the beaten-game stat below.
            owner.RecordCharPlayTime();
            owner.cheever.IncBeatenGameStat(RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "level")), RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "playTime")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(owner.characterData, "activeCharacter"), "deathCounter")));
            owner.mainMenu.SetActive(true);
            UnityRuntimeServices.Invoke(GlobalGameControls.mainMenuFunctions, "ShowEpilogueScreen", new object[0], typeof(MonoBehaviour));
            // The epilogue is shown first. WaitForEpilogue keeps the sequence in state 2 until
            // storyScreenActive turns false.
            return WaitForEpilogue();
          case 1:
            return false;
          case 2:
            return WaitForEpilogue();
          case 3:
            return Yield(4, new WaitForEndOfFrame());
          case 4:
            return Yield(5, new WaitForEndOfFrame());
          case 5:
            owner.BackToMainMenuFromFinishGame();
            // This flag stays true across both half-second waits, covering the menu switch and
            // RevertToEmpty. State 7 clears it together with finishingGameRightNow.
            GlobalGameControls.revertingWorldAfterFinish = true;
            return Yield(6, new WaitForSeconds(0.5f));
          case 6:
            UnityRuntimeServices.Invoke(owner.worldFunctions, "RevertToEmpty", new object[0], typeof(MonoBehaviour));
            return Yield(7, new WaitForSeconds(0.5f));
          case 7:
            MonoBehaviour.print(RuntimeServices.op_Addition("HALLO ", Time.time));
            GlobalGameControls.revertingWorldAfterFinish = false;
            owner.finishingGameRightNow = false;
            YieldDefault(1);
            return false;
        }
      }

      /// <summary>
      /// Once the epilogue closes, this starts the save and disables in-game controls. Three
      /// end-of-frame waits, in states 3, 4 and 5, then pass before the main menu returns.
      /// </summary>
      private bool WaitForEpilogue()
      {
        if (Convert.ToBoolean(UnityRuntimeServices.GetProperty(GlobalGameControls.mainMenuFunctions, "storyScreenActive")))
        {
          return Yield(2, new WaitForEndOfFrame());
        }
        owner.StartCoroutine_Auto(owner.saveLoad.SaveConsole());
        GlobalGameControls.inGameControls = false;
        return Yield(3, new WaitForEndOfFrame());
      }
    }
  }

  /// <summary>
  /// Supplies the enumerator that starts the prisoner chute descent, bound to the given owner.
  /// </summary>
  [Serializable]
  internal sealed class PrisonerChuteGenerator : GenericGenerator<WaitForSeconds>
  {
    internal GlobalGameControls owner;

    public PrisonerChuteGenerator(GlobalGameControls self_)
    {
      owner = self_;
    }

    public override IEnumerator<WaitForSeconds> GetEnumerator()
    {
      return new PrisonerChuteEnumerator(owner);
    }

    [Serializable]
    internal sealed class PrisonerChuteEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
    {
      internal float delay;

      internal GlobalGameControls owner;

      public PrisonerChuteEnumerator(GlobalGameControls self_)
      {
        owner = self_;
      }

      /// <summary>
      /// Breaks the hint, turns off controls and mouse look, hides the cursor and waits 0.1
      /// seconds. In state 2 it then calls GoDownPrisonerChute and ends.
      /// </summary>
      public override bool MoveNext()
      {
        switch (_state)
        {
          default:
            owner.BreakHint();
            GlobalGameControls.inGameControls = false;
            owner.keyboardInterface.DisableMouseLook();
            Screen.showCursor = false;
            delay = 0.1f;
            return Yield(2, new WaitForSeconds(delay));
          case 1:
            return false;
          case 2:
            UnityRuntimeServices.Invoke(owner.characterData, "GoDownPrisonerChute", new object[0], typeof(MonoBehaviour));
            YieldDefault(1);
            return false;
        }
      }
    }
  }
}
