/*
 * Keeps which achievements are unlocked as bits in three static uints, with the bit index equal to
 * the eAchievement value, for up to 96 entries. The bits are stored in profile.dat as "a|b|c"
 * through the FurySdk save handler and passed on to the platform SDK. OnEnable copies inspector
 * data into statics and loads once the SDK exists; OnLoad parses the file and reports the set bits
 * to the SDK. OnAchievementChange sets or clears one bit. On a real change,
 * PostAchievementUnlocked grants linked achievements whose prerequisites are now met, saves, and
 * runs the unlock action list.
 */
using AC;
using DrariRel;
using DrariRel.FurySDK;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class PersistentDataHandler : MonoBehaviour
{
    /// <summary>
    /// Bits 0 to 31 are achievements 0 to 31. AchievementData2 holds 32 to 63 and AchievementData3
    /// holds 64 to 95.
    /// </summary>
    public static uint AchievementData;
    public static uint AchievementData2;
    public static uint AchievementData3;
    private const string filename = "profile.dat";

    [Serializable]
    public struct LinkedAchievements
    {
        [SerializeField]
        public eAchievement[] Prerequisites;

        [SerializeField]
        public eAchievement Unlock;

        [SerializeField]
        public int HowManyRequired;
    }
    [SerializeField]
    public LinkedAchievements[] linkedAchievements;
    /// <summary>
    /// A static copy lets the static methods reach inspector data. It stays null until an instance
    /// is enabled, and the last one enabled wins.
    /// </summary>
    private static LinkedAchievements[] linkedAchievementsStatic;

    public AC.ActionListAsset ALOnAchievementUnlocked;
    public static AC.ActionListAsset ALOnAchievementUnlockedStatic;

    public void OnEnable()
    {
        linkedAchievementsStatic = linkedAchievements;
        ALOnAchievementUnlockedStatic = ALOnAchievementUnlocked;
        // If the SDK is ready, this loads now; otherwise it waits for OnSDKInit. OnDisable removes
        // that handler.
        if(Platform.SDK != null)
            LoadDataFromDisk();
        else
            Platform.OnSDKInit += LoadDataFromDisk;
        //Just some debug stuff to make sure we don't miss any achievements
        if (Enum.GetNames(typeof(eAchievement)).Length > 96)
        {
            // Three 32-bit fields give 96 bits in all.
            ACDebug.LogError("PersistentDataHandler: Achievement data count exceeded! Add another integer to store more data.");
        }
    }

    public void OnDisable()
    {
        Platform.OnSDKInit -= LoadDataFromDisk;
    }


    /// <summary>
    /// Callback for LoadRaw. Empty or null data is taken as no file, and the current values are
    /// saved so the file gets created. It returns 0 on every path.
    /// </summary>
    public static int OnLoad(string _Data)
    {
        if (string.IsNullOrEmpty(_Data))
        {
            ACDebug.LogWarning("PersistentDataHandler: profile.dat not found. Persistent data will be cleared.");
            SaveDataToDisk();
            return 0;
        }
        // The file needs at least three fields; extra ones are ignored. A non-numeric field makes
        // Convert.ToUInt32 throw instead of reaching the warning below.
        string[] values = _Data.Split("|"[0]);
        if (values.Length > 2)
        {
            AchievementData = Convert.ToUInt32(values[0]);
            AchievementData2 = Convert.ToUInt32(values[1]);
            AchievementData3 = Convert.ToUInt32(values[2]);
            ACDebug.Log($"PersistentDataHandler: Successfully loaded data: {AchievementData}, {AchievementData2}, {AchievementData3}");
            // Each bit set in the file is reported to the SDK again, so the platform matches the
            // local record.
            for (int i = 0; i < (int)eAchievement.ACHIEVEMENT_COUNT; i++)
            {
                if (IsAchievementAchieved(i))
                {
                    Platform.SDK.SetAchievementProgress((AchievementID)((eAchievement)i).GetEnumDesc(), 1);
                }
            }
        }
        else
        {
            ACDebug.LogWarning("PersistentDataHandler: Error deserializing data: " + _Data);
        }

        return 0;
    }

    public static void SaveDataToDisk()
    {
        // Saving works only when the active save handler is the FurySdk one. Otherwise it only
        // logs a warning and writes nothing.
        SaveFileHandler_FurySdk saveFileHandler_FurySdk = SaveSystem.SaveFileHandler as SaveFileHandler_FurySdk;
        if (saveFileHandler_FurySdk != null)
        {
            // With achievements 0 and 2 unlocked in the first field and nothing else, this writes
            // "5|0|0".
            string dataToSave = $"{AchievementData}|{AchievementData2}|{AchievementData3}";
            saveFileHandler_FurySdk.SaveRaw(filename, dataToSave);
        }
        else
        {
            ACDebug.LogWarning("PersistentDataHandler: SaveFileHandler_FurySdk not found when trying to save achievement data!");
        }
    }

    public static void LoadDataFromDisk()
    {
        SaveFileHandler_FurySdk saveFileHandler_FurySdk = SaveSystem.SaveFileHandler as SaveFileHandler_FurySdk;
        if (saveFileHandler_FurySdk != null)
        {
            saveFileHandler_FurySdk.LoadRaw(filename, OnLoad);
        }
        else
        {
            ACDebug.LogWarning("PersistentDataHandler: SaveFileHandler_FurySdk not found when trying to load achievement data!");
        }
    }

    /// <summary>
    /// A linear search comparing each enum value's description. It returns -1 when no entry
    /// matches.
    /// </summary>
    private static int AchievementNameToID(string _Achievement)
    {
        int id = -1;
        for (int i = 0; i < (int)eAchievement.ACHIEVEMENT_COUNT; i++)
        {
            if (_Achievement.Equals(((eAchievement)i).GetEnumDesc()))
            {
                id = i;
                break;
            }
        }
        return id;
    }

    /// <summary>
    /// Picks the field by range and tests the bit. For 40 it tests bit 8 of AchievementData2; a
    /// negative id counts as not achieved.
    /// </summary>
    public static bool IsAchievementAchieved(int _Achievement)
    {
        if (_Achievement < 0)
        {
            return false;
        }
        if (_Achievement < 32)
        {
            return (PersistentDataHandler.AchievementData & 1 << _Achievement) > 0u;
        }
        if (_Achievement < 64)
        {
            return (PersistentDataHandler.AchievementData2 & 1 << _Achievement - 32) > 0u;
        }
        return (PersistentDataHandler.AchievementData3 & 1 << _Achievement - 64) > 0u;
    }

    public static bool IsAchievementAchieved(string _Achievement)
    {
        return IsAchievementAchieved(AchievementNameToID(_Achievement));
    }

    /// <summary>
    /// With HowManyRequired at 0 or below, the prerequisites always count as met.
    /// </summary>
    private static bool CheckPrequisite(LinkedAchievements linkedAch)
    {
        int matches = 0;
        foreach (eAchievement prerequisite in linkedAch.Prerequisites)
        {
            if (IsAchievementAchieved((int)prerequisite))
            {
                matches++;
            }
        }
        return matches >= linkedAch.HowManyRequired;
    }

    /// <summary>
    /// Runs only after a bit has actually changed. A reset skips linked achievements and the action
    /// list, but still saves.
    /// </summary>
    private static void PostAchievementUnlocked(eAchievement _Achievement, bool _bResetUnlock)
    {
        bool saveSuccess = true;
        if(linkedAchievementsStatic != null)
        {
            foreach (LinkedAchievements linkedAchievement in linkedAchievementsStatic)
            {
                foreach (eAchievement prerequisite in linkedAchievement.Prerequisites)
                {
                    // The break stops at the first matching prerequisite, so each link is checked
                    // at most once for this achievement.
                    if (!_bResetUnlock && prerequisite == _Achievement && CheckPrequisite(linkedAchievement))
                    {
                        saveSuccess &= IsAchievementAchieved((int)linkedAchievement.Unlock);
                        // If required prequisite count has been met we start the effect that will eventually save data anyway (unless it is already unlocked, then nothing changes and we save here). This avoids potential duplicate invokes of OnAchievementUnlocked
                        OnAchievementChange(linkedAchievement.Unlock.GetEnumDesc(), false);
                        break;
                    }
                }
            }
        }


        if (saveSuccess)
        {
            SaveDataToDisk();
        }

        if (!_bResetUnlock && ALOnAchievementUnlockedStatic != null)
        {
            // Running instances are stopped first, then the first parameter is set to the
            // achievement's description. The asset must have at least one parameter.
            ALOnAchievementUnlockedStatic.KillAllInstances();
            ALOnAchievementUnlockedStatic.parameters[0].stringValue = _Achievement.GetEnumDesc();
            AdvGame.RunActionListAsset(ALOnAchievementUnlockedStatic);
        }
    }


    /// <summary>
    /// Only works in debug builds. Each real change already saves through PostAchievementUnlocked;
    /// the final save covers the case where nothing changed.
    /// </summary>
    public static void UnlockAllAchievements()
    {
        if (Debug.isDebugBuild)
        {
            for (int i = 0; i < (int)eAchievement.ACHIEVEMENT_COUNT; i++)
            {
                OnAchievementChange(((eAchievement)i).GetEnumDesc(), false);
            }
            SaveDataToDisk();
        }
    }

    /// <summary>
    /// Specificly sets all achievement bits to 0
    /// </summary>
    public static void ResetAllAchievements()
    {
        if (Debug.isDebugBuild)
        {
            for (int i = 0; i < (int)eAchievement.ACHIEVEMENT_COUNT; i++)
            {
                OnAchievementChange(((eAchievement)i).GetEnumDesc(), true);
            }
            SaveDataToDisk();
        }
    }

    /// <summary>Will unlock the achievement (and set the proper persistent bit) given the name of achievement as in the Achievement enum</summary>
    public static void OnAchievementChange(string _Achievement, bool _bResetUnlock)
    {
        // Achievement names are matched against enum descriptions. An unknown name only logs a
        // warning and changes nothing.
        int achievementBit = AchievementNameToID(_Achievement);
        if (achievementBit == -1)
        {
            ACDebug.LogWarning("ERROR: Could not find achievement \"" + _Achievement + "\" in enum list?");
            return;
        }
        ACDebug.Log((_bResetUnlock ? "Reset" : "Unlocked") + " achievement with ID \"" + _Achievement + "\"");
        // The SDK is told before the local bit is checked, so it is called even when the bit is
        // already in the wanted state.
        if (_bResetUnlock)
        {
            Platform.SDK.LockAchievement((AchievementID)_Achievement);
        }
        else
        {
            // Marks the achievement progress as completed, should work fine for item 100% achievements as well as 100% Progress style meters.
            Platform.SDK.SetAchievementProgress((AchievementID)_Achievement, 1);
        }
        int intAchievementId = AchievementNameToID(_Achievement);
        uint newVal;
        // Chooses the field by id range. For 70, bit 6 of AchievementData3 is set or cleared.
        if (intAchievementId < 32)
        {
            if (_bResetUnlock)
            {
                newVal = PersistentDataHandler.AchievementData & ~(1u << achievementBit);
            }
            else
            {
                newVal = PersistentDataHandler.AchievementData | 1u << achievementBit;
            }
            // Post runs only when the value changes, so repeating an unlock does not save again or
            // rerun the action list.
            if (PersistentDataHandler.AchievementData != newVal)
            {
                PersistentDataHandler.AchievementData = newVal;
                PersistentDataHandler.PostAchievementUnlocked((eAchievement)intAchievementId, _bResetUnlock);
            }
        }
        else if (intAchievementId < 64)
        {
            if (_bResetUnlock)
            {
                newVal = PersistentDataHandler.AchievementData2 & ~(1u << achievementBit - 32);
            }
            else
            {
                newVal = PersistentDataHandler.AchievementData2 | 1u << achievementBit - 32;
            }
            if (PersistentDataHandler.AchievementData2 != newVal)
            {
                PersistentDataHandler.AchievementData2 = newVal;
                PersistentDataHandler.PostAchievementUnlocked((eAchievement)intAchievementId, _bResetUnlock);
            }
        }
        else
        {
            if (_bResetUnlock)
            {
                newVal = PersistentDataHandler.AchievementData3 & ~(1u << achievementBit - 64);
            }
            else
            {
                newVal = PersistentDataHandler.AchievementData3 | 1u << achievementBit - 64;
            }
            if (PersistentDataHandler.AchievementData3 != newVal)
            {
                PersistentDataHandler.AchievementData3 = newVal;
                PersistentDataHandler.PostAchievementUnlocked((eAchievement)intAchievementId, _bResetUnlock);
            }
        }
    }
}
