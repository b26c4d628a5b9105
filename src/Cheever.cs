/*
Cheever.js
(currently) Located on the SteamManager gameobject.

This script is for all-things steam, from the uploading of achievements and stats to the downloading/comparison/setting of those things.
*/
using Boo.Lang.Runtime;
using Steamworks;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Keeps queues of pending stat changes and achievements, and pushes them to Steam in batches from
/// a coroutine. One batch runs at a time: fetch the current stats, apply every queued entry, then
/// store and wait for Steam to confirm.
/// </summary>
[Serializable]
public class Cheever : MonoBehaviour {
    public GlobalGameControls gGC;
    /// <summary>
    /// Set only in OnEnable, and only when Steam is initialized; without these the gotUserStats and
    /// storedStats flags are never raised, so every wait runs to its timeout.
    /// </summary>
    protected Callback<Steamworks.UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<Steamworks.UserStatsStored_t> m_UserStatsStored;
    /// <summary>
    /// Achievements waiting to be set. Entries are removed only after a confirmed store, so failed
    /// or timed-out batches stay queued for the next run.
    /// </summary>
    UnityScript.Lang.Array chvQueue;
    /// <summary>
    /// StatPack entries waiting to be applied, in call order. Order matters because a later entry
    /// can change a stat that an earlier entry's dependency check reads.
    /// </summary>
    UnityScript.Lang.Array sttQueue;
    /// <summary>
    /// Raised by OnUserStatsStored. Reset before StoreStats and again after the wait, so only a
    /// callback from the current store ends the wait.
    /// </summary>
    bool storedStats;
    /// <summary>
    /// Seconds each Steam wait may take, counted by summing Time.deltaTime once per frame.
    /// </summary>
    float timeOutTime;
    /// <summary>
    /// True while an IncStatOrCheeve run is processing. Later calls only enqueue their entry and
    /// leave it to the running batch or the next one.
    /// </summary>
    bool incingStats;
    /// <summary>
    /// Raised by OnUserStatsReceived. Shared by IncStatOrCheeve and
    /// GetRaceUnlocksFromSteamAndMaybeOverwrite, which both clear it before requesting stats.
    /// </summary>
    bool gotUserStats;

    public Cheever() {
        timeOutTime = 10;
    }

    public virtual void OnEnable() {
        if (SteamManager.Initialized) {
            m_UserStatsReceived = Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<Steamworks.UserStatsStored_t>.Create(OnUserStatsStored);
        }
    }

    public virtual void OnUserStatsReceived(Steamworks.UserStatsReceived_t pCallback) {
        gotUserStats = true;
    }

    public virtual void OnUserStatsStored(Steamworks.UserStatsStored_t pCallback) {
        storedStats = true;
    }

    public virtual void Unlock(Cheeve achievement) {
        UnlockActual(achievement);
    }

    public virtual void UnlockActual(Cheeve achievement) {
        StartCoroutine(IncStatOrCheeve(StatVonSteam.INVALID, 0, achievement));
    }

    /// <summary>
    /// Every call starts its own coroutine, but only the first one that finds incingStats false
    /// does the Steam round trip.
    /// </summary>
    public virtual void IncStat(StatVonSteam stt, float val) {
        print(("Increasing Steam stat " + stt) + " by " + val as String);
        StartCoroutine(IncStatOrCheeve(stt, val, Cheeve.INVALID));
    }

    /// <summary>
    /// Raise indexes 0 to 5 map to one story-progress stat each. Any other index passes the enum's
    /// zero value on to IncStat. All of these stats are max-type in IncStatOrCheeve, so a lower
    /// progress value than the stored one is ignored.
    /// </summary>
    public virtual void SetStoryProgressStat(int raceIndex, int storyProgress) {
        StatVonSteam sttStoryProgress = new StatVonSteam();

        switch (raceIndex) {
            case 0: {
                    sttStoryProgress = StatVonSteam.STT_STRYPRG_NORTHERNER;
                }
                break;

            case 1: {
                    sttStoryProgress = StatVonSteam.STT_STRYPRG_DEMON;
                }
                break;

            case 2: {
                    sttStoryProgress = StatVonSteam.STT_STRYPRG_UNDEAD;
                }
                break;

            case 3: {
                    sttStoryProgress = StatVonSteam.STT_STRYPRG_JELLYMAN;
                }
                break;

            case 4: {
                    sttStoryProgress = StatVonSteam.STT_STRYPRG_SASQUATCH;
                }
                break;

            case 5: {
                    sttStoryProgress = StatVonSteam.STT_STRYPRG_AMAZON;
                }
                break;
        }
        IncStat(sttStoryProgress, (float)storyProgress);
    }

    /// <summary>
    /// Queues all five ordinal death groups on every death. When an entry is flagged unique,
    /// IncStatOrCheeve applies a group only if STT_DEATHS equals its required value: 0 for the
    /// first group, 4 for the fifth.
    /// </summary>
    public virtual void IncDeathStat(int playerLevel, int dungeonLevel) {
        IncStat(StatVonSteam.STT_1STDEATHAMOUNT, 1);
        IncStat(StatVonSteam.STT_1STDEATHPLAYERLEVELS, playerLevel);
        IncStat(StatVonSteam.STT_1STDEATHFLOORS, dungeonLevel);

        IncStat(StatVonSteam.STT_2NDDEATHAMOUNT, 1);
        IncStat(StatVonSteam.STT_2NDDEATHPLAYERLEVELS, playerLevel);
        IncStat(StatVonSteam.STT_2NDDEATHFLOORS, dungeonLevel);

        IncStat(StatVonSteam.STT_3RDDEATHAMOUNT, 1);
        IncStat(StatVonSteam.STT_3RDDEATHPLAYERLEVELS, playerLevel);
        IncStat(StatVonSteam.STT_3RDDEATHFLOORS, dungeonLevel);

        IncStat(StatVonSteam.STT_4THDEATHAMOUNT, 1);
        IncStat(StatVonSteam.STT_4THDEATHPLAYERLEVELS, playerLevel);
        IncStat(StatVonSteam.STT_4THDEATHFLOORS, dungeonLevel);

        IncStat(StatVonSteam.STT_5THDEATHAMOUNT, 1);
        IncStat(StatVonSteam.STT_5THDEATHPLAYERLEVELS, playerLevel);
        IncStat(StatVonSteam.STT_5THDEATHFLOORS, dungeonLevel);

        // STT_DEATHS is queued last so the ordinal entries ahead of it in the batch read the count
        // from before this death. With STT_DEATHS at 1, only the 2ND group matches, and then
        // STT_DEATHS becomes 2.
        IncStat(StatVonSteam.STT_DEATHS, 1);
    }

    public virtual void IncBeatenGameStat(int playerLevel, float time, int deathCounter) {
        IncStat(StatVonSteam.STT_BEATENGAMETOTAL, 1);
        IncStat(StatVonSteam.STT_BEATENATPLAYERLEVELS, playerLevel);
        IncStat(StatVonSteam.STT_BEATENGAMEDEATHS, deathCounter);
        // Divides time by 3600 before adding, so 5400 adds 1.5. This stat is one of the two read
        // and written as floats.
        IncStat(StatVonSteam.STT_BEATENGAMETIMETOTAL, time / 60f / 60f);
    }

    /// <summary>
    /// Enqueues either a stat (when chv is INVALID) or an achievement, then, unless a batch is
    /// already running, fetches current stats, applies all queued stats, sets all queued
    /// achievements and stores.
    /// </summary>
    public virtual IEnumerator IncStatOrCheeve(StatVonSteam stt, float val, Cheeve chv) {
        if (chv == Cheeve.INVALID) {
            StatPack sP = new StatPack();
            sP.stt = stt;
            sP.val = val;
            sP.unique = false;
            // Stats whose enum value lies in 17–37, plus the three named ones, are flagged unique.
            // Only unique entries go through the dependency switch below.
            if (((int)stt >= 17 && (int)stt <= 37) || stt == StatVonSteam.STT_1STTIMETOTALONFLOOR1 || stt == StatVonSteam.STT_1STTIMEBEATENFLOOR1 || stt == StatVonSteam.STT_STARTEDGAMEINEA) {
                sP.unique = true;
            }
            sttQueue.Push(sP);
        } else {
            // Achievements are dropped, not queued, while the active character has eZMode set.
            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(gGC.characterData, "activeCharacter"), "eZMode"))) {
                yield break;
            }
            chvQueue.Push(chv);
        }
        if (incingStats) {
            yield break;
        }
        incingStats = true;
        // If Steam is not initialized, the entry just enqueued stays in its queue.
        if (!SteamManager.Initialized) {
            incingStats = false;
            yield break;
        }
        gotUserStats = false;
        SteamUserStats.RequestCurrentStats();
        float t = default(float); t = 0;
        // Waits at most timeOutTime seconds for OnUserStatsReceived, checking once per frame at
        // end of frame.
        while (t < timeOutTime) {
            if (gotUserStats) {
                break;
            }
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }
        // On timeout nothing is applied and both queues are left intact.
        if (!gotUserStats) {
            print(("Steam user stats request timed out. Stat " + stt.ToString()) + " not updated.");
            incingStats = false;
            yield break;
        }
        //here's where we edit the stats

        gotUserStats = false;
        StatVonSteam sttAct = new StatVonSteam();
        float valAct = default(float);
        int crnt = default(int);
        int i = default(int);
        StatVonSteam dependentStat = new StatVonSteam();
        var depStatNeedVal = (-1);
        var setNotInc = false;
        // The length is read on each pass, so entries pushed by other calls during the wait above
        // are processed here too.
        for (i = 0; i < sttQueue.length; i++) {
            sttAct = ((StatVonSteam)UnityRuntimeServices.GetProperty(sttQueue[i], "stt"));
            valAct = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(sttQueue[i], "val"));
            setNotInc = false;
            depStatNeedVal = (-1);
            // For a unique entry, the switch picks a stat that must hold an exact value for the
            // entry to apply. Unique stats not listed keep depStatNeedVal at -1 and fall through
            // to the max-type check.
            if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(sttQueue[i], "unique"))) {
                switch (sttAct) {
                    case StatVonSteam.STT_FIRSTGAMESTARTLADY:
                    case StatVonSteam.STT_FIRSTGAMESTARTMAN:
                    case StatVonSteam.STT_FIRSTCHARSTOTAL: {
                            dependentStat = StatVonSteam.STT_CHARSCREATED;
                            depStatNeedVal = 0;
                        }
                        break;

                    case StatVonSteam.STT_1STDEATHAMOUNT:
                    case StatVonSteam.STT_1STDEATHPLAYERLEVELS:
                    case StatVonSteam.STT_1STDEATHFLOORS: {
                            dependentStat = StatVonSteam.STT_DEATHS;
                            depStatNeedVal = 0;
                        }
                        break;

                    case StatVonSteam.STT_2NDDEATHAMOUNT:
                    case StatVonSteam.STT_2NDDEATHPLAYERLEVELS:
                    case StatVonSteam.STT_2NDDEATHFLOORS: {
                            dependentStat = StatVonSteam.STT_DEATHS;
                            depStatNeedVal = 1;
                        }
                        break;

                    case StatVonSteam.STT_3RDDEATHAMOUNT:
                    case StatVonSteam.STT_3RDDEATHPLAYERLEVELS:
                    case StatVonSteam.STT_3RDDEATHFLOORS: {
                            dependentStat = StatVonSteam.STT_DEATHS;
                            depStatNeedVal = 2;
                        }
                        break;

                    case StatVonSteam.STT_4THDEATHAMOUNT:
                    case StatVonSteam.STT_4THDEATHPLAYERLEVELS:
                    case StatVonSteam.STT_4THDEATHFLOORS: {
                            dependentStat = StatVonSteam.STT_DEATHS;
                            depStatNeedVal = 3;
                        }
                        break;

                    case StatVonSteam.STT_5THDEATHAMOUNT:
                    case StatVonSteam.STT_5THDEATHPLAYERLEVELS:
                    case StatVonSteam.STT_5THDEATHFLOORS: {
                            dependentStat = StatVonSteam.STT_DEATHS;
                            depStatNeedVal = 4;
                        }
                        break;

                    case StatVonSteam.STT_1STTIMETOTALONFLOOR1:
                    case StatVonSteam.STT_1STTIMEBEATENFLOOR1: {
                            dependentStat = StatVonSteam.STT_MAXFLOOR;
                            depStatNeedVal = 0;
                        }
                        break;

                    // Depends on itself being 0, so the first batch that sees 0 adds the value and
                    // later ones skip it.
                    case StatVonSteam.STT_STARTEDGAMEINEA: {
                            dependentStat = StatVonSteam.STT_STARTEDGAMEINEA;
                            depStatNeedVal = 0;
                        }
                        break;
                }
            }
            // GetStat and SetStat work on Steam's local copy. A SetStat earlier in this loop is
            // seen by later GetStat calls in the same batch.
            SteamUserStats.GetStat(sttAct.ToString(), out crnt);
            if (depStatNeedVal != -1) {
                int dptSttCrnt = default(int);
                SteamUserStats.GetStat(dependentStat.ToString(), out dptSttCrnt);
                // The dependency does not match, so this entry is skipped. It is still shifted off
                // the queue if the store succeeds.
                if (dptSttCrnt != depStatNeedVal) {
                    continue;
                }
            } else {
                // Max-type stats are overwritten rather than added to, and only when the new value
                // is higher. With STT_MAXFLOOR at 5, a value of 7 sets it to 7, while 4 or 5
                // leaves it alone.
                if (sttAct == StatVonSteam.STT_MAXFLOOR || sttAct == StatVonSteam.STT_SIZEBRACKETBEATEN || sttAct == StatVonSteam.STT_STRYPRG_NORTHERNER || sttAct == StatVonSteam.STT_STRYPRG_DEMON || sttAct == StatVonSteam.STT_STRYPRG_UNDEAD || sttAct == StatVonSteam.STT_STRYPRG_JELLYMAN || sttAct == StatVonSteam.STT_STRYPRG_SASQUATCH || sttAct == StatVonSteam.STT_STRYPRG_AMAZON) {
                    setNotInc = true;
                    if (!(valAct > crnt)) {
                        continue;
                    }
                }
            }
            // These two stats are float-valued, so they are re-read as floats. The int read above
            // is used only for the comparison in the max-type check.
            if (sttAct == StatVonSteam.STT_1STTIMETOTALONFLOOR1 || sttAct == StatVonSteam.STT_BEATENGAMETIMETOTAL) {
                float crntF = default(float);
                SteamUserStats.GetStat(sttAct.ToString(), out crntF);
                if (setNotInc) {
                    SteamUserStats.SetStat(sttAct.ToString(), UnityBuiltins.parseFloat(valAct));
                } else {
                    SteamUserStats.SetStat(sttAct.ToString(), UnityBuiltins.parseFloat(crntF + valAct));
                }
            } else {
                if (setNotInc) {
                    SteamUserStats.SetStat(sttAct.ToString(), UnityBuiltins.parseInt(valAct));
                } else {
                    // Integer stats add the queued value to the current one. For example, 3 plus 1
                    // writes 4.
                    SteamUserStats.SetStat(sttAct.ToString(), UnityBuiltins.parseInt(crnt + valAct));
                }
            }
            // Steam shows a progress popup toward 50 when the critters-eaten count reaches exactly
            // 15 or 30 after this update.
            if (sttAct == StatVonSteam.STT_CRITTERSEATEN) {
                int ctsEtn = default(int);
                SteamUserStats.GetStat(sttAct.ToString(), out ctsEtn);
                if (ctsEtn == 15 || ctsEtn == 30) {
                    SteamUserStats.IndicateAchievementProgress(Cheeve.ACH_GOODPROTEIN_1_27.ToString(), (uint)ctsEtn, 50);
                }
            }
        }

        // Achievements are set on the same local copy and reach Steam with the StoreStats call
        // below.
        for (i = 0; i < chvQueue.length; i++) {
            if (SteamUserStats.SetAchievement(chvQueue[i].ToString())) {
                print("Achieved " + chvQueue[i].ToString());
            } else {
                print("Error achieving " + chvQueue[i].ToString());
            }
        }

        // Counts are taken before the store wait, so only the entries handled in this batch are
        // shifted off. Anything queued during the wait waits for the next batch.
        int sttDone = sttQueue.length;
        int chvDone = chvQueue.length;
        storedStats = false;
        // StoreStats returning false means no callback is expected, so the queues are left as they
        // are.
        if (SteamUserStats.StoreStats()) {
            t = 0;
            while (t < timeOutTime) {
                if (storedStats) {
                    break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
            if (!storedStats) {
                print("Storing Steam user stats timed out.");
            } else {
                print("Successfully stored Steam user stats.");
                for (i = 0; i < chvDone; i++) { chvQueue.Shift(); }
                for (i = 0; i < sttDone; i++) { sttQueue.Shift(); }
            }
            storedStats = false;
        } else {
            print("Storing Steam user stats failed for some reason.");
        }
        // Cleared on every path past the early checks, so the next IncStat or Unlock can start a
        // new batch.
        incingStats = false;
    }

    /// <summary>
    /// Records the bracket plus one as a max-type stat, and unlocks every size achievement up to
    /// the bracket. For example, bracket 2 stores 3 and unlocks small, medium and large, while a
    /// negative bracket unlocks none. The return value is false.
    /// </summary>
    public virtual bool UnlockBeatenDepth(int depthBracket) {
        StatVonSteam stt = StatVonSteam.STT_SIZEBRACKETBEATEN;
        IncStat(stt, depthBracket + 1);

        if (depthBracket >= 0) {
            Unlock(Cheeve.ACH_BEATSIZE_SMALL_1_9);
        }
        if (depthBracket >= 1) {
            Unlock(Cheeve.ACH_BEATSIZE_MEDIUM_1_10);
        }
        if (depthBracket >= 2) {
            Unlock(Cheeve.ACH_BEATSIZE_LARGE_1_28);
        }
        if (depthBracket >= 3) {
            Unlock(Cheeve.ACH_BEATSIZE_DEEP_1_11);
        }
        if (depthBracket >= 4) {
            Unlock(Cheeve.ACH_BEATSIZE_FRIGHTENING_1_12);
        }
        if (depthBracket >= 5) {
            Unlock(Cheeve.ACH_BEATSIZE_MARATHON_1_13);
        }
        if (depthBracket >= 6) {
            Unlock(Cheeve.ACH_BEATSIZE_INFERNAL_1_14);
        }

        return false;
    }

    /// <summary>
    /// Enables the dungeon depth slider both in PlayerPrefs and in the static flag, then unlocks
    /// the race's completion achievement. The depth bracket from worldFunctions is recorded through
    /// the max-type STT_SIZEBRACKETBEATEN rule.
    /// </summary>
    public virtual void UnlockStoryComplete(int raceIndex) {
        PlayerPrefs.SetInt("dDSliderEnabled", 1);
        GlobalGameControls.dungeonDepthSliderEnabled = true;
        Cheeve chv = Cheeve.INVALID;
        switch (raceIndex) {
            case 0: {
                    chv = Cheeve.ACH_COMP_NORTHERNER_1_2;
                }
                break;

            case 1: {
                    chv = Cheeve.ACH_COMP_DEMON_1_4;
                }
                break;

            case 2: {
                    chv = Cheeve.ACH_COMP_UNDEAD_1_7;
                }
                break;

            case 3: {
                    chv = Cheeve.ACH_COMP_JELLYMAN_1_5;
                }
                break;

            case 4: {
                    chv = Cheeve.ACH_COMP_SASQUATCH_1_6;
                }
                break;

            case 5: {
                    chv = Cheeve.ACH_COMP_AMAZON_1_3;
                }
                break;
        }
        if (chv == Cheeve.INVALID) {
            print("Invalid raceIndex given for story completion cheeve.");
        } else {
            Unlock(chv);
            IncStat(StatVonSteam.STT_SIZEBRACKETBEATEN, RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(gGC.worldFunctions, "GetDepthBracket", new object[0], typeof(MonoBehaviour))));
        }
    }

    public virtual void UnlockRace(int raceIndex) {
        UnlockRaceActual(raceIndex);
    }

    /// <summary>
    /// Only raceIndex 1 to 4 have an unlock. Index 0, 5 or any other value prints an error and
    /// changes nothing.
    /// </summary>
    public virtual void UnlockRaceActual(int raceIndex) {
        Cheeve chv = Cheeve.INVALID;
        StatVonSteam stt = StatVonSteam.INVALID;
        switch (raceIndex) {
            case 1: {
                    chv = Cheeve.ACH_UNLOCK_DEMON_1_23;
                    stt = StatVonSteam.STT_CHARUNLOCK_DEMON;
                }
                break;

            case 2: {
                    chv = Cheeve.ACH_UNLOCK_UNDEAD_1_21;
                    stt = StatVonSteam.STT_CHARUNLOCK_UNDEAD;
                }
                break;

            case 3: {
                    chv = Cheeve.ACH_UNLOCK_JELLYMAN_1_24;
                    stt = StatVonSteam.STT_CHARUNLOCK_JELLYMAN;
                }
                break;

            case 4: {
                    chv = Cheeve.ACH_UNLOCK_SASQUATCH_1_22;
                    stt = StatVonSteam.STT_CHARUNLOCK_SASQUATCH;
                }
                break;
        }
        if (chv == Cheeve.INVALID) {
            print("Invalid raceIndex given for cheeve check.");
        } else {
            // PlayerPrefs is saved before the Steam calls so the unlock survives even if the Steam
            // batch fails or times out.
            PlayerPrefs.SetInt("raceUnlocked_" + ((int)raceIndex), 1);
            PlayerPrefs.Save();
            Unlock(chv);
            IncStat(stt, 1);
            GlobalGameControls.racesUnlocked[raceIndex] = true;
        }
    }

    /// <summary>
    /// Both queues are created here, and IncStatOrCheeve pushes onto them, so stat and unlock calls
    /// rely on Start having run first.
    /// </summary>
    public virtual void Start() {
        sttQueue = new UnityScript.Lang.Array();
        chvQueue = new UnityScript.Lang.Array();
    }

    public virtual void Initialize() {
        // Covers indexes 1 through Length-2 of racesUnlocked.
        for (int i = 1; i < GlobalGameControls.racesUnlocked.Length - 1; i++) {    // what was unlocked before (Steam may overwrite it)
            GlobalGameControls.racesUnlocked[i] = PlayerPrefs.GetInt("raceUnlocked_" + i) == 1;
        }
        GlobalGameControls.dungeonDepthSliderEnabled = PlayerPrefs.GetInt("dDSliderEnabled") == 1;
        // The local values set above are kept unless the coroutine gets stats from Steam in time.
        StartCoroutine(GetRaceUnlocksFromSteamAndMaybeOverwrite());
    }

    /// <summary>
    /// When stats arrive, the achievement states become the source of truth. They are written
    /// straight into the static flags through out parameters, then copied back to PlayerPrefs. On
    /// timeout, or without Steam, the PlayerPrefs values loaded by Initialize remain.
    /// </summary>
    public virtual IEnumerator GetRaceUnlocksFromSteamAndMaybeOverwrite() {
        if (SteamManager.Initialized) {
            gotUserStats = false;
            SteamUserStats.RequestCurrentStats();
            float t = default(float); t = 0;
            while (t < timeOutTime) {
                if (gotUserStats) {
                    break;
                }
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
            }
            if (!gotUserStats) {
                print("Steam user stats request timed out. Could not determine unlocked characters and stuff.");
            } else {
                gotUserStats = false;
                // Having the beat-game achievement controls whether the depth slider is enabled.
                SteamUserStats.GetAchievement(Cheeve.ACH_BEATGAME_1_0.ToString(), out GlobalGameControls.dungeonDepthSliderEnabled);
                SteamUserStats.GetAchievement(Cheeve.ACH_UNLOCK_DEMON_1_23.ToString(), out GlobalGameControls.racesUnlocked[1]);
                SteamUserStats.GetAchievement(Cheeve.ACH_UNLOCK_UNDEAD_1_21.ToString(), out GlobalGameControls.racesUnlocked[2]);
                SteamUserStats.GetAchievement(Cheeve.ACH_UNLOCK_JELLYMAN_1_24.ToString(), out GlobalGameControls.racesUnlocked[3]);
                SteamUserStats.GetAchievement(Cheeve.ACH_UNLOCK_SASQUATCH_1_22.ToString(), out GlobalGameControls.racesUnlocked[4]);
                int i = 1;
                // Uses the same index range as Initialize, so the same PlayerPrefs keys are
                // rewritten.
                for (; i < GlobalGameControls.racesUnlocked.Length - 1; i++) {
                    if (GlobalGameControls.racesUnlocked[i]) {
                        PlayerPrefs.SetInt("raceUnlocked_" + ((int)i), 1);
                    } else {
                        PlayerPrefs.SetInt("raceUnlocked_" + ((int)i), 0);
                    }
                }
                if (GlobalGameControls.dungeonDepthSliderEnabled) {
                    PlayerPrefs.SetInt("dDSliderEnabled", 1);
                } else {
                    PlayerPrefs.SetInt("dDSliderEnabled", 0);
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Unlocks raceIndex 3 after a four-second delay.
    /// </summary>
    public virtual IEnumerator Testing() {
        yield return new WaitForSeconds(4);
        UnlockRaceActual(3);
    }

    /// <summary>
    /// After two seconds, queues STT_STARTEDGAMEINEA. Its self-dependency in IncStatOrCheeve lets
    /// it count only while it is still 0.
    /// </summary>
    public virtual IEnumerator InEarlyAccess() {
        yield return new WaitForSeconds(2);
        IncStat(StatVonSteam.STT_STARTEDGAMEINEA, 1);
    }

    public virtual void Main() {
    }
}
