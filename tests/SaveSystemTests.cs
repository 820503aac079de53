/*
 * Tests SaveSystem against real files under the test's data path. Each kind of save data goes to
 * its own .sav file and reads back, and DeleteSaveData removes them all. A file holding another
 * serialized type is rejected without its deserialization callback ever running. Settings persist
 * in PlayerPrefs.json under whichever folder UNITY_PERSISTENT_DATA_PATH names. With Steam marked
 * initialized, saves are also copied to SteamRemoteStorage and can be read back from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

public class SaveSystemTests : GameTest
{
    /// <summary>One value of each kind of save data, written and read through SaveSystem, with its file.</summary>
    static readonly (string file, Action write, Func<bool> check)[] kinds =
    {
        ("Player.sav", () => SaveSystem.SetPlayerXP(340), () => SaveSystem.GetPlayerXP() == 340),
        ("Inventory.sav", () => SaveSystem.SetHaveWeapon(3, true), () => SaveSystem.GetHaveWeapon(3) && !SaveSystem.GetHaveWeapon(4)),
        ("Status.sav", () => SaveSystem.SetCurrentCheckpoint(new Vector3(1, 2, 3)), () => SaveSystem.GetCurrentCheckpoint() == new Vector3(1, 3, 3)),
        ("Mission.sav", () => SaveSystem.SetMissionComplete(2, 4, true), () => SaveSystem.GetMissionComplete(2, 4) && !SaveSystem.GetMissionComplete(2, 3)),
        ("Equipment.sav", () => SaveSystem.SetWeaponSlotOne(7), () => SaveSystem.GetWeaponSlotOne() == 7),
        ("King.sav", () => SaveSystem.SetKingIndex(2), () => SaveSystem.GetKingIndex() == 2),
        ("Stats.sav", () => SaveSystem.SetTotalTimesDied(4), () => SaveSystem.GetTotalTimesDied() == 4),
        ("Other.sav", () => SaveSystem.SetSpawnThingsIndices("1,5,9"), () => SaveSystem.GetSpawnThingsIndices() == "1,5,9"),
    };

    [Fact]
    public void EachKindOfSaveRoundTripsThroughItsFileAndDeleteRemovesThem()
    {
        // Each entry is written and checked on its own, so a failing assertion is labelled with
        // the file it concerns.
        foreach (var kind in kinds)
        {
            kind.write();
            Assert.True(File.Exists(SaveFile(kind.file)), kind.file);
            Assert.True(kind.check(), kind.file);
        }
        // One call must clear every kind at once; the second loop then expects each file gone and
        // each value back at its unset default, so every check now fails.
        SaveSystem.DeleteSaveData();
        foreach (var kind in kinds)
        {
            Assert.False(File.Exists(SaveFile(kind.file)), kind.file);
            Assert.False(kind.check(), kind.file);
        }
    }

    [Serializable]
    public class Foreign : Data
    {
        /// <summary>
        /// Static, so it survives the failed load and can be read afterwards; the OnDeserialized
        /// callback sets it only if an instance was actually deserialized.
        /// </summary>
        public static bool built;
        [System.Runtime.Serialization.OnDeserialized]
        void Built(System.Runtime.Serialization.StreamingContext context) => built = true;
    }

    [Fact]
    public void ASaveFileNamingAnotherTypeIsRefusedNotBuilt()
    {
        // Writes a Foreign object into the player's file, so the file names a type LoadPlayer does
        // not expect.
        SaveSystem.SaveData("Player.sav", new Foreign());
        Assert.ThrowsAny<Exception>(() => SaveSystem.LoadPlayer());
        // The load must fail before deserialization finishes, so the callback never ran.
        Assert.False(Foreign.built);
    }

    [Fact]
    public void SettingsRoundTripThroughPlayerPrefsFile()
    {
        SaveSystem.SetSfxVolume(0.25f);
        SaveSystem.SetInvertAxis(true);
        SaveSystem.SetBulletTime(false);
        // The look sensitivity was never set, so this reads its default of 3.
        Assert.Equal(3f, SaveSystem.GetLookSensibility());
        Assert.True(File.Exists(SaveFile("PlayerPrefs.json")));

        string other = Path.Combine(dataPath, "other");
        // Pointing the data path at an empty folder shows the settings come from the file there,
        // not from memory: invertAxis reads false.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", other);
        Assert.False(SaveSystem.GetInvertAxis());
        // Back on the original folder, all three values written above are found again.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Assert.Equal(0.25f, SaveSystem.GetSfxVolume());
        Assert.True(SaveSystem.GetInvertAxis());
        Assert.False(SaveSystem.GetBulletTime());
    }

    [Fact]
    public void WithSteamTheSaveIsMirroredToTheCloudAndReadBackFromIt()
    {
        // Marking Steam as initialized makes every save also go to SteamRemoteStorage; the finally
        // block clears both copies even if an assertion fails.
        SteamManager.Initialized = true;
        try
        {
            SaveSystem.SetCurrentLevelName("island_2");
            Assert.True(SteamRemoteStorage.FileExists("Status.sav"));

            // With the local file removed, the level name can only come from the cloud copy.
            File.Delete(SaveFile("Status.sav"));
            Assert.Equal("island_2", SaveSystem.GetCurrentLevelName());

            // DeleteSaveData removes the cloud copy too, so the name now reads null.
            SaveSystem.DeleteSaveData();
            Assert.False(SteamRemoteStorage.FileExists("Status.sav"));
            Assert.Null(SaveSystem.GetCurrentLevelName());
        }
        finally { SaveSystem.DeleteSaveData(); }
    }
}
