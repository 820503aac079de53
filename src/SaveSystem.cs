/*
 * Stores game state as eight binary save files, one per data class, each kept under Unity's
 * persistent data path and, when Steam is initialized, in Steam remote storage. A write serializes
 * the object with BinaryFormatter into the local file, rewinds that still-open stream and copies
 * its bytes to the cloud before closing it. A read tries the cloud copy first, then the local
 * file, and decodes through the NRBF reader into a freshly constructed object; with neither, it
 * returns a new object. Each typed getter loads the whole owning file for one field, and each
 * setter saves it back. Audio, look and toggle settings live in PlayerPrefs instead.
 */
using System;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Formats.Nrbf;
using System.Reflection;

/// <summary>
/// The class holds no fields, so nothing is cached between calls: every getter decodes its file
/// again, and two setters called back to back each pay a full load and a full save.
/// </summary>
public class SaveSystem {

    /// <summary>
    /// Removes all eight save files, both the local copies and, when Steam is up, the cloud copies.
    /// The loop bound of 8 matches cases 0 to 7 exactly, so file is always set before use. A new
    /// save file needs a higher bound and a new case whose name matches the one its Save and Load
    /// pair uses, or it would survive a delete. PlayerPrefs keys, such as CheckPointStatus and the
    /// settings, are not touched, so they outlast a delete.
    /// </summary>
    public static void DeleteSaveData() {
        for (int i = 0; i < 8; i++) {
            string file = string.Empty;

            switch (i) {
                case 0: {
                    file = "Player.sav";
                    break;
                }
                case 1: {
                    file = "Inventory.sav";
                    break;
                }
                case 2: {
                    file = "Status.sav";
                    break;
                }
                case 3: {
                    file = "Mission.sav";
                    break;
                }
                case 4: {
                    file = "Equipment.sav";
                    break;
                }
                case 5: {
                    file = "King.sav";
                    break;
                }
                case 6: {
                    file = "Stats.sav";
                    break;
                }
                case 7: {
                    file = "Other.sav";
                    break;
                }
            }

            //Remove the save file on the local disk.
            if (File.Exists(Application.persistentDataPath + "/" + file)) {

                // The path is built the same way as in SaveData and LoadData, persistentDataPath
                // plus "/" plus the name, so all three reach the same file.
                File.Delete(Application.persistentDataPath + "/" + file);
            }

            //Remove the save file on the cloud Steam.
            if (SteamManager.Initialized) {
                // The cloud removal happens only while Steam is initialized. After a delete made
                // without Steam, the cloud copy stays, and the next LoadData with Steam running
                // reads that copy back before looking at the now-missing local file.
                if (Steamworks.SteamRemoteStorage.FileExists(file)) {
                    Steamworks.SteamRemoteStorage.FileDelete(file);
                }
            }
            
        }
    }

    /// <summary>
    /// Copies the whole content of a seekable stream into a new array. Position is reset to 0 first
    /// because the callers pass a stream the serializer has just left at its end. Without the
    /// reset, the first Read would return 0 and the array would come back empty. The buffer is as
    /// long as the stream, so one Read usually takes everything, but the loop keeps reading while
    /// Read returns more than 0.
    /// </summary>
    public static byte[] StreamToByteArray(Stream input) {
        input.Position = 0;
        // For a stream of length 0, the buffer has length 0, Read returns 0 at once, and the
        // method returns an empty array.
        byte[] buffer = new byte[input.Length]; 
        int read;
        using (MemoryStream ms = new MemoryStream()) {
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Starts a Steam cloud write of the stream's bytes and returns without waiting for it to
    /// finish. The length is cast to uint because FileWriteAsync takes an unsigned size. When Steam
    /// is not initialized, nothing is sent, and only the local file holds this save.
    /// </summary>
    public static void WriteCloudSaveFile(string fileName, FileStream saveFile) {
        if (SteamManager.Initialized) {
            byte[] save_stream = StreamToByteArray(saveFile);

            Steamworks.SteamRemoteStorage.FileWriteAsync(fileName, save_stream, (uint)save_stream.Length);
        }
    }

    /// <summary>
    /// Does the same as WriteCloudSaveFile, but through the blocking FileWrite, so the cloud copy
    /// is written before the call returns. FileWrite takes its size as an int, so no cast is
    /// needed.
    /// </summary>
    public static void WriteCloudSaveFileNow(string fileName, FileStream saveFile) {
        if (SteamManager.Initialized) {
            byte[] save_stream = StreamToByteArray(saveFile);

            Steamworks.SteamRemoteStorage.FileWrite(fileName, save_stream, save_stream.Length);
        }
    }

    /// <summary>
    /// Returns the cloud bytes for fileName, or null in three cases: Steam is not initialized, the
    /// cloud has no such file, or the read yields 0 bytes. A null result is what makes LoadData
    /// fall back to the local file.
    /// </summary>
    public static byte[] ReadCloudSaveFile(string fileName) {
        if (SteamManager.Initialized) {
            if (Steamworks.SteamRemoteStorage.FileExists(fileName)) {
                // The buffer is sized from the reported cloud file size. For a 0-byte cloud file,
                // the buffer has length 0 and FileRead returns 0, so the method returns null and
                // an empty cloud file counts as absent.
                byte[] save_stream = new byte[Steamworks.SteamRemoteStorage.GetFileSize(fileName)];
                int bytes = Steamworks.SteamRemoteStorage.FileRead(fileName, save_stream, save_stream.Length);

                if (bytes == 0) {//The save file could not be found on the Steam cloud. 
                    return null;    
                }

                return save_stream;
            }
            else {//The save file does not exists on the Steam cloud. 
                return null;
            }
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Writes save to the local file, then to the cloud through WriteCloudSaveFile. File.Create
    /// truncates any existing file, so the new object replaces the old one entirely. The order
    /// matters: the cloud copy is taken from the same open stream after Serialize and before Close.
    /// StreamToByteArray rewinds that stream and reads it back, which File.Create's read-write
    /// access allows and a closed stream would not.
    /// </summary>
    public static void SaveData(string fileName, Data save) {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream saveFile = File.Create(Application.persistentDataPath + "/" + fileName);
        bf.Serialize(saveFile, save);

        //Write the data to the cloud (Steam remote storage)        
        WriteCloudSaveFile(fileName, saveFile);
        //Close the data stream
        saveFile.Close();
    }

    /// <summary>
    /// Works the same as SaveData, except that the cloud write blocks until it is done.
    /// SaveStatusNow uses it.
    /// </summary>
    public static void SaveDataNow(string fileName, Data save) {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream saveFile = File.Create(Application.persistentDataPath + "/" + fileName);
        bf.Serialize(saveFile, save);

        //Write the data to the cloud (Steam remote storage)        
        WriteCloudSaveFileNow(fileName, saveFile);
        //Close the data stream
        saveFile.Close();
    }

    //Reads what SaveData wrote with the NRBF reader: only the expected save class is built, its
    //fields set from their recorded values, so a file naming any other type is refused, not built.
    public static T ReadSaveData<T>(Stream data) where T : new() {
        // DecodeClassRecord reads the top-level object record from the stream. Because leaveOpen
        // is true, the stream stays with the caller, which is why LoadData closes it itself after
        // this returns.
        ClassRecord record = NrbfDecoder.DecodeClassRecord(data, leaveOpen: true);

        if (!record.TypeNameMatches(typeof(T))) {
            // The message carries both full type names. For example, Player.sav decoded as
            // InventoryData names PlayerData and InventoryData. The exception is not caught in
            // LoadData, so it reaches whoever called the getter or setter.
            throw new InvalidCastException("The save holds " + record.TypeName.FullName + ", not " + typeof(T).FullName);
        }

        // Starting from new T() means a field missing from the record keeps the value T's
        // parameterless constructor gives it, instead of making the load fail.
        T save = new T();
        // Both public and non-public instance fields are visited, so private fields and
        // compiler-generated backing fields are matched too, by their exact names against the
        // record's member names.
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
            //The save classes hold primitives, strings and arrays of primitives only.
            if (record.HasMember(field.Name)) {
                // An array field gets its value from GetArrayRecord and GetArray with the field's
                // own array type, and a member stored as null leaves the field null through the ?.
                // operator. Any other field is set from GetRawValue. SetValue throws if the stored
                // value's type does not fit the field.
                field.SetValue(save, field.FieldType.IsArray ? record.GetArrayRecord(field.Name)?.GetArray(field.FieldType) : record.GetRawValue(field.Name));
            }
        }
        return save;
    }

    /// <summary>
    /// Returns the saved object for fileName. The cloud copy wins whenever Steam is initialized and
    /// the cloud file exists and is non-empty; in that case the local file is not read at all, even
    /// if it differs. With neither copy present, a fresh object is returned, which is how every
    /// getter yields constructor defaults before anything has been saved.
    /// </summary>
    public static T LoadData<T>(string fileName) where T : new() {
        //Try to read cloud save file
        byte[] stream = ReadCloudSaveFile(fileName);

        if (stream != null) {
            Stream data = new MemoryStream(stream);
            T save = ReadSaveData<T>(data);
            
            // ReadSaveData leaves the stream open, so it is closed here once the object is built.
            data.Close();

            return save;
        }
        else {
            if (File.Exists(Application.persistentDataPath + "/" + fileName)) {
                using FileStream saveFile = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);
                // The stream is ended both by the explicit Close and by the using declaration at
                // scope exit. Disposing an already-closed FileStream again does nothing.
                T save = ReadSaveData<T>(saveFile);
                saveFile.Close();

                return save;
            }
        }

        // For a reference type, default(T) is null, so this returns new T(). For a value type,
        // default(T) boxes to a non-null value and is returned as is; an int T, for example, gives
        // 0.
        return default(T) != null ? default(T) : new T();
    }

    public static void SavePlayer(PlayerData save) {
        string fileName = "Player.sav";
        // Each Save and Load pair fixes one file name. These names must stay equal to the ones in
        // DeleteSaveData's switch.
        SaveData(fileName, save);
    }

    public static PlayerData LoadPlayer() {
        string fileName = "Player.sav";
        return LoadData<PlayerData>(fileName);
    }

    public static void SaveInventory(InventoryData save) {
        string fileName = "Inventory.sav";
        SaveData(fileName, save);
    }

    public static InventoryData LoadInventory() {
        string fileName = "Inventory.sav";
        return LoadData<InventoryData>(fileName);
    }

    public static void SaveStatus(StatusData save) {
        string fileName = "Status.sav";
        SaveData(fileName, save);
    }

    /// <summary>
    /// Targets the same Status.sav as SaveStatus, but the cloud copy is written before this
    /// returns.
    /// </summary>
    public static void SaveStatusNow(StatusData save) {
        string fileName = "Status.sav";
        SaveDataNow(fileName, save);
    }

    public static StatusData LoadStatus() {
        string fileName = "Status.sav";
        return LoadData<StatusData>(fileName);
    }

    public static void SaveMission(MissionData save) {
        string fileName = "Mission.sav";
        SaveData(fileName, save);
    }

    public static MissionData LoadMission() {
        string fileName = "Mission.sav";
        return LoadData<MissionData>(fileName);
    }

    public static void SaveEquipment(EquipmentData save) {
        string fileName = "Equipment.sav";
        SaveData(fileName, save);
    }

    public static EquipmentData LoadEquipment() {
        string fileName = "Equipment.sav";
        return LoadData<EquipmentData>(fileName);
    }

    public static void SaveKing(KingData save) {
        string fileName = "King.sav";
        SaveData(fileName, save); 
    }

    public static KingData LoadKing() {
        string fileName = "King.sav";
        return LoadData<KingData>(fileName);
    }

    public static void SaveStats(StatsData save) {
        string fileName = "Stats.sav";
        SaveData(fileName, save);
    }

    public static StatsData LoadStats() {
        string fileName = "Stats.sav";
        return LoadData<StatsData>(fileName);
    }

    public static void SaveOther(OtherData save) {
        string fileName = "Other.sav";
        SaveData(fileName, save);
    }

    public static OtherData LoadOther() {
        string fileName = "Other.sav";
        return LoadData<OtherData>(fileName);
    }
    

    //PLAYER DATA
    public static void SetHitPoints(float player_hp) {
        // Every player setter follows this shape: load all of PlayerData, change one field, save
        // it all back. Each call therefore rewrites the local file and sends a cloud copy. Two
        // setters in a row make two full round trips, and the second reads what the first wrote.
        PlayerData save = LoadPlayer();

        save.PlayerHitPoints = player_hp;

        SavePlayer(save);
    }

    public static float GetHitPoints() {
        // The getters decode the whole Player.sav to return one field. When no save exists, the
        // value is whatever PlayerData's constructor sets.
        PlayerData save = LoadPlayer();

        return save.PlayerHitPoints;
    }
        
    public static void SetArmorPoints(float player_armor) {
        PlayerData save = LoadPlayer();

        save.PlayerArmorPoints = player_armor;

        SavePlayer(save);
    }

    public static float GetArmorPoints() {
        PlayerData save = LoadPlayer();

        return save.PlayerArmorPoints;
    }

    public static void SetPlayerMaxHP(float _val) {
        PlayerData save = LoadPlayer();

        save.PlayerMaxHP = _val;

        SavePlayer(save);
    }

    public static float GetPlayerMaxHP() {
        PlayerData save = LoadPlayer();

        return save.PlayerMaxHP;
    }

    public static void SetHunger(float player_hungry) {
        PlayerData save = LoadPlayer();

        save.PlayerHunger = player_hungry;

        SavePlayer(save);
    }

    public static float GetHunger() {
        PlayerData save = LoadPlayer();

        return save.PlayerHunger;
    }

    public static void SetHungerInterval(float player_hungryInterval) {
        PlayerData save = LoadPlayer();

        save.PlayerHungerInterval = player_hungryInterval;

        SavePlayer(save);
    }

    public static float GetHungerInterval() {
        PlayerData save = LoadPlayer();

        return save.PlayerHungerInterval;
    }

    public static void SetPlayerXP(int _val) {
        PlayerData save = LoadPlayer();

        save.PlayerXP = _val;

        SavePlayer(save);
    }

    public static int GetPlayerXP() {
        PlayerData save = LoadPlayer();
        return save.PlayerXP;
    }

    public static void SetPlayerLvl(int _val) {
        PlayerData save = LoadPlayer();

        save.PlayerLvl = _val;

        SavePlayer(save);
    }

    public static int GetPlayerLvl() {
        PlayerData save = LoadPlayer();

        return save.PlayerLvl;
    }

    public static void SetPlayerJumpSpeed(float _val) {
        PlayerData save = LoadPlayer();

        save.PlayerJumpSpeed = _val;

        SavePlayer(save);
    }

    public static float GetPlayerJumpSpeed() {
        PlayerData save = LoadPlayer();

        return save.PlayerJumpSpeed;
    }

    public static void SetPlayerWalkSpeed(float _val) {
        PlayerData save = LoadPlayer();

        save.PlayerWalkSpeed = _val;

        SavePlayer(save);
    }

    public static float GetPlayerWalkSpeed() {
        PlayerData save = LoadPlayer();

        return save.PlayerWalkSpeed;
    }

    public static void SetPlayerSprintSpeed(float _val) {
        PlayerData save = LoadPlayer();

        save.PlayerSprintSpeed = _val;

        SavePlayer(save);
    }

    public static float GetPlayerSprintSpeed() {
        PlayerData save = LoadPlayer();

        return save.PlayerSprintSpeed;
    }

    public static void SetGoldCubes(int _val) {
        PlayerData save = LoadPlayer();

        save.GoldCubes = _val;

        SavePlayer(save);        
    }

    public static int GetGoldCubes() {
        PlayerData save = LoadPlayer();

        return save.GoldCubes;
    }

    //INVENTORY DATA
        //WEAPONS
    public static void SetHaveWeapon(int index, bool _val) {
        // The indexed setters write into an array field of the loaded InventoryData. An index
        // outside that array throws IndexOutOfRangeException before SaveInventory runs, so nothing
        // is written.
        InventoryData save = LoadInventory();

        save.HaveWeapon[index] = _val;

        SaveInventory(save);
    }

    public static bool GetHaveWeapon(int index) {
        InventoryData save = LoadInventory();

        // The valid index range is the length of the array as saved, or as constructed when no
        // save exists. The getter does no bounds check of its own.
        return save.HaveWeapon[index];
    }

    public static void SetWeaponDamage(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponDamage[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponDamage(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponDamage[index];
    }
        
    public static void SetWeaponForce(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponForce[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponForce(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponForce[index];
    }

    public static void SetWeaponRange(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponRange[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponRange(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponRange[index];
    }

    public static void SetWeaponProjectiles(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponProjectiles[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponProjectiles(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponProjectiles[index];
    }

    public static void SetWeaponClipSize(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponClipSize[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponClipSize(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponClipSize[index];
    }

    public static void SetWeaponFireRate(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponFireRate[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponFireRate(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponFireRate[index];
    }

    public static void SetWeaponAmmo(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponAmmo[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponAmmo(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponAmmo[index];
    }

    public static void SetWeaponMaxAmmo(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponMaxAmmo[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponMaxAmmo(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponMaxAmmo[index];
    }

    public static void SetWeaponReloadTime(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponReloadTime[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponReloadTime(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponReloadTime[index];
    }

    public static void SetWeaponReloadAnimTime(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponReloadAnimTime[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponReloadAnimTime(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponReloadAnimTime[index];
    }

    public static void SetWeaponShotSpread(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponShotSpread[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponShotSpread(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponShotSpread[index];
    }

    public static void SetWeaponViewClimbUp(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponViewClimbUp[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponViewClimbUp(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponViewClimbUp[index];
    }

    public static void SetWeaponViewClimbSide(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponViewClimbSide[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponViewClimbSide(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponViewClimbSide[index];
    }

    public static void SetWeaponViewClimbRight(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponViewClimbRight[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponViewClimbRight(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponViewClimbRight[index];
    }

    public static void SetWeaponBurnsEnemies(int index, bool _val) {
        InventoryData save = LoadInventory();

        save.WeaponBurnsEnemies[index] = _val;

        SaveInventory(save);
    }

    public static bool GetWeaponBurnsEnemies(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponBurnsEnemies[index];
    }

    public static void SetWeaponBlockRanged(int index, bool _val) {
        InventoryData save = LoadInventory();

        save.WeaponBlockRanged[index] = _val;

        SaveInventory(save);
    }

    public static bool GetWeaponBlockRanged(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponBlockRanged[index];
    }

    public static void SetWeaponPlayTime(int index, float _val) {
        InventoryData save = LoadInventory();

        save.WeaponPlayTime[index] = _val;

        SaveInventory(save);
    }

    public static float GetWeaponPlayTime(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponPlayTime[index];
    }

    public static void SetWeaponUpgrades(int index, int _val) {
        InventoryData save = LoadInventory();

        save.WeaponUpgrades[index] = _val;

        SaveInventory(save);
    }

    public static int GetWeaponUpgrades(int index) {
        InventoryData save = LoadInventory();

        return save.WeaponUpgrades[index];
    }

        //ITEMS
    public static void SetHaveItem(int index, bool _val) {
        InventoryData save = LoadInventory();

        save.HaveItem[index] = _val;

        SaveInventory(save);
    }

    public static bool GetHaveItem(int index) {
        InventoryData save = LoadInventory();

        return save.HaveItem[index];
    }

    public static void SetItemValue(int index, int _val) {
        InventoryData save = LoadInventory();

        save.ItemValue[index] = _val;

        SaveInventory(save);
    }

    public static int GetItemValue(int index) {
        InventoryData save = LoadInventory();

        return save.ItemValue[index];
    }

        //RECIPES
    public static void SetHaveRecipe(int index, bool _val) {
        // The index is logged before loading, so it shows in the log even when the assignment
        // below throws for an out-of-range index.
        Debug.Log("Index: " + index);
        InventoryData save = LoadInventory();

        save.HaveRecipe[index] = _val;

        SaveInventory(save);
    }

    public static bool GetHaveRecipe(int index) {
        InventoryData save = LoadInventory();

        return save.HaveRecipe[index];
    }

    public static void SetRecipeisNew(int index, bool _val) {
        InventoryData save = LoadInventory();

        save.RecipeisNew[index] = _val;

        SaveInventory(save);
    }

    public static bool GetRecipeisNew(int index) {
        InventoryData save = LoadInventory();

        return save.RecipeisNew[index];
    }


    //ENVIRONMENT DATA
    public static int GetPlayerLastEquippedWeaponSlot() {
        // The status values live in Status.sav. It is the one file that also has a blocking cloud
        // path, through SaveStatusNow.
        StatusData save = LoadStatus();

        return save.LastEquippedWeaponSlot;
    }

    public static void SetPlayerLastEquippedWeaponSlot(int val) {
        StatusData save = LoadStatus();

        save.LastEquippedWeaponSlot = val;

        SaveStatus(save);
    }

    public static int GetPlayerLastEquippedItemSlot() {
        StatusData save = LoadStatus();

        return save.LastEquippedItemSlot;
    }

    public static void SetPlayerLastEquippedItemSlot(int val) {
        StatusData save = LoadStatus();

        save.LastEquippedItemSlot = val;

        SaveStatus(save);
    }

    public static Vector3 GetCurrentCheckpoint() {
        StatusData save = LoadStatus();
        float _cx = save.checkpointX;
        // The getter returns the stored Y plus 1, while SetCurrentCheckpoint stores Y unchanged. A
        // point saved as (2, 4.5, 7) comes back as (2, 5.5, 7), and passing that result straight
        // back to the setter raises the point by 1 on each round trip.
        float _cy = save.checkpointY + 1f;
        float _cz = save.checkpointZ;

        return new Vector3(_cx, _cy, _cz);
    }

    public static void SetCurrentCheckpoint(Vector3 position) {
        StatusData save = LoadStatus();

        // All three coordinates change in a single load and save, so they always reach the file
        // together.
        save.checkpointX = position.x;
        save.checkpointY = position.y;
        save.checkpointZ = position.z;

        SaveStatus(save);
    }

    public static int GetCheckpointStatus() {
        // This reads PlayerPrefs only, not StatusData.CheckpointStatus, and a key that was never
        // set reads as 0. DeleteSaveData leaves this key in place.
        return PlayerPrefs.GetInt("CheckPointStatus");
    }

    public static void SetCheckpointStatus(int val) {
        // The value goes to both PlayerPrefs and Status.sav. PlayerPrefs is written first, so it
        // changes even if the save that follows throws.
        PlayerPrefs.SetInt("CheckPointStatus", val);
        StatusData save = LoadStatus();

        save.CheckpointStatus = val;

        SaveStatus(save);
    }

    public static void SetSpawnPointsAmount(int _amount) {
        StatusData save = LoadStatus();

        save.SpawnPointsAmount = _amount;

        SaveStatus(save);
    }

    public static int GetSpawnPointsAmount() {
        StatusData save = LoadStatus();

        return save.SpawnPointsAmount;
    }

    public static void SetCurrentLevelFirstTime(int _val) {
        StatusData save = LoadStatus();

        save.CurrentLevelFirstTime = _val;

        SaveStatus(save);
    }

    public static int GetCurrentLevelFirstTime() {
        StatusData save = LoadStatus();
        return save.CurrentLevelFirstTime;
    }

    public static void SetCurrentLevelName(string _val) {
        StatusData save = LoadStatus();

        save.CurrentLevelName = _val;

        SaveStatus(save);
    }

    public static string GetCurrentLevelName() {
        StatusData save = LoadStatus();

        return save.CurrentLevelName;
    }

    //EXPLORE SPAWN POINTS
    public static void SetExploreSpawnLocation(int _x, int _y) {
        //Store the spawn point coords. for when the player comes back.
        StatusData save = LoadStatus();

        // Both explore coordinates are ints and go into one save, unlike the float checkpoint
        // coordinates.
        save.ExploreSpawnX = _x;
        save.ExploreSpawnY = _y;

        SaveStatus(save);        
    }

    public static int GetExploreSpawnLocationX() {
        StatusData save = LoadStatus();

        return save.ExploreSpawnX;        
    }

    public static int GetExploreSpawnLocationY() {
        StatusData save = LoadStatus();

        return save.ExploreSpawnY;        
    }

    //OTHER
    public static void SetFirstTime(bool _val) {
        StatusData save = LoadStatus();

        // A getter for this flag on a missing Status.sav returns the constructor value of
        // FirstTimePlaying.
        save.FirstTimePlaying = _val;

        SaveStatus(save);
    }

    public static bool IsFirstTime() {
        StatusData save = LoadStatus();

        return save.FirstTimePlaying;
    }

    public static void SetFinalBossStage(int _val) {
        StatusData save = LoadStatus();

        save.FinalBossStage = _val;

        SaveStatus(save);
    }

    public static int GetFinalBossStage() {
        StatusData save = LoadStatus();

        return save.FinalBossStage;
    }

    public static void SetFinalBossIntro(bool _val) {
        StatusData save = LoadStatus();

        save.FinalBossIntro = _val;

        SaveStatus(save);
    }

    public static bool GetFinalBossIntro() {
        StatusData save = LoadStatus();

        return save.FinalBossIntro;
    }

    public static void SetCreditsWatched() {
        StatusData save = LoadStatus();

        // Only true can be written here, and nothing in these methods sets it back to false.
        // DeleteSaveData removes the whole Status.sav instead.
        save.CreditsWatched = true;

        SaveStatus(save);
    }

    public static bool GetCreditsWatched() {
        StatusData save = LoadStatus();

        return save.CreditsWatched;
    }

    public static void SetNewGamePlusStarted() {
        StatusData save = LoadStatus();

        // Like SetCreditsWatched, this flag can only be raised through this method.
        save.NewGamePlusStarted = true;

        SaveStatus(save);
    }

    public static bool GetNewGamePlusStarted() {
        StatusData save = LoadStatus();

        return save.NewGamePlusStarted;
    }

    public static void SetNewGamePlusCompleted() {
        StatusData save = LoadStatus();

        // This is also one-way: only true is stored.
        save.NewGamePlusCompleted = true;

        SaveStatus(save);
    }

    public static bool GetNewGamePlusCompleted() {
        StatusData save = LoadStatus();

        return save.NewGamePlusCompleted;
    }

    //SETTINGS DATA
    public static void SetMasterVolume(float val) {
        // The settings bypass the save files. They live in PlayerPrefs, are not copied to the
        // Steam cloud by this code, and are not removed by DeleteSaveData.
        PlayerPrefs.SetFloat("MasterVol", val);
    }
    public static float GetMasterVolume() {
        // A key that was never set reads as 0, so the master volume is 0 until something writes
        // it. The track and sfx volumes behave the same way.
        return PlayerPrefs.GetFloat("MasterVol");
    }

    public static void SetTrackVolume(float val) {
        PlayerPrefs.SetFloat("TrackVolume", val);
    }
    public static float GetTrackVolume() {
        return PlayerPrefs.GetFloat("TrackVolume");
    }

    public static void SetSfxVolume(float val) {
        PlayerPrefs.SetFloat("SfxVol", val);
    }
    public static float GetSfxVolume() {
        return PlayerPrefs.GetFloat("SfxVol");
    }

    public static void SetLookSensibility(float val) {
        PlayerPrefs.SetFloat("LookSensibility", val);
    }
    public static float GetLookSensibility() {
        // Unlike the volumes, a look sensitivity that was never set reads as 3.
        return PlayerPrefs.GetFloat("LookSensibility", 3);
    }

    public static void SetInvertAxis(bool val) {
        // The bool is stored as 1 or 0 because PlayerPrefs has no bool type.
        if (val) {
            PlayerPrefs.SetInt("InvertAxis", 1);
        }
        else {
            PlayerPrefs.SetInt("InvertAxis", 0);
        }
    }
    public static bool GetInvertAxis() {
        // Only a stored 1 reads as true. A stored 0, a missing key (which reads as 0) and any
        // other number all read as false.
        if ((PlayerPrefs.GetInt("InvertAxis")) == 1) {
            return true;
        }
        else {
            return false;
        }
    }

    public static void SetBulletTime(bool val) {
        if (val) {
            PlayerPrefs.SetInt("BulletTime", 1);
        }
        else {
            PlayerPrefs.SetInt("BulletTime", 0);
        }
    }
    public static bool GetBulletTime() {
        // Because the default is 1, bullet time reads as on until SetBulletTime(false) stores 0.
        // Any stored value other than 1 reads as off.
        if ((PlayerPrefs.GetInt("BulletTime", 1)) == 1) {
            return true;
        }
        else {
            return false;
        }
    }



    //MISSIONS MANAGER COMPLETED & UNCOMPLETED MISSIONS
    public static string GetTutorialMissions() {
        MissionData save = LoadMission();

        // Each mission list is a single string that this code stores and returns unchanged. Its
        // format is up to whoever writes it.
        return save.TutorialMissions;
    }
    public static void SetTutorialMissions(string _val) {
        MissionData save = LoadMission();

        save.TutorialMissions = _val;

        SaveMission(save);
    }

    public static string GetGenericMissions() {
        MissionData save = LoadMission();

        return save.GenericMissions;
    }
    public static void SetGenericMissions(string _val) {
        MissionData save = LoadMission();

        save.GenericMissions = _val;

        SaveMission(save);
    }

    public static int GetFirstTimeModularIsland() {
        MissionData save = LoadMission();

        // Reads the FirstTimeGenericMission field, the same value that SetFirstTimeModularIsland
        // writes.
        return save.FirstTimeGenericMission;
    }

    public static void SetFirstTimeModularIsland(int _val) {
        MissionData save = LoadMission();

        save.FirstTimeGenericMission = _val;

        SaveMission(save);
    }

    //CHECKPOINTS, CHESTS AND KINGS INTRODUCTION
    public static bool GetMissionComplete(int sceneIndex, int missionNumber) {
        MissionData save = LoadMission();
        // MissionComplete is a two-dimensional array indexed as [sceneIndex, missionNumber]. An
        // index outside either dimension throws IndexOutOfRangeException.
        return save.MissionComplete[sceneIndex, missionNumber];
    }

    public static void SetMissionComplete(int sceneIndex, int missionNumber, bool completed) {
        MissionData save = LoadMission();
        // A bad index throws here, before SaveMission, so Mission.sav is left as it was.
        save.MissionComplete[sceneIndex, missionNumber] = completed;
        SaveMission(save);
    }

    public static bool GetChestOpen(int sceneIndex, int chestID) {
        MissionData save = LoadMission();
        // ChestOpen uses the same [sceneIndex, id] layout and bounds rule as MissionComplete.
        return save.ChestOpen[sceneIndex, chestID];
    }

    public static void SetChestOpen(int sceneIndex, int chestID, bool opened) {
        MissionData save = LoadMission();
        save.ChestOpen[sceneIndex, chestID] = opened;
        SaveMission(save);
    }

    //SPAWN FUNCTIONALITY
    public static int GetSpawnThingsAmount() {
        OtherData save = LoadOther();

        // The spawn values live in Other.sav, the same file that holds the notification switch and
        // the armor amounts.
        return save.SpawnThingsAmount;
    }

    public static void SetSpawnThingsAmount(int _val) {
        OtherData save = LoadOther();

        save.SpawnThingsAmount = _val;

        SaveOther(save);
    }

    public static string GetSpawnThingsIndices() {
        OtherData save = LoadOther();

        // The spawn indices and active spawn lists are stored as plain strings and returned
        // without any parsing.
        return save.SpawnThingsIndices;
    }

    public static void SetSpawnThingsIndices(string _val) {
        OtherData save = LoadOther();

        save.SpawnThingsIndices = _val;

        SaveOther(save);
    }

    public static void SetActiveSpawnRes(string _val) {
        OtherData save = LoadOther();

        save.ActiveSpawnRes = _val;

        SaveOther(save);
    }

    public static string GetActiveSpawnRes() {
        OtherData save = LoadOther();

        return save.ActiveSpawnRes;
    }

    public static void SetActiveSpawnThings(string _val) {
        OtherData save = LoadOther();

        save.ActiveSpawnThings = _val;

        SaveOther(save);
    }

    public static string GetActiveSpawnThings() {
        OtherData save = LoadOther();

        return save.ActiveSpawnThings;
    }

    //NOTIFICATIONS
    public static int GetNotificationsSwitch() {
        OtherData save = LoadOther();

        // The switch is an int rather than a bool, so any number the caller stores is kept as is.
        return save.NotificationsSwitch;
    }

    public static void SetNotificationsSwitch(int _val) {
        OtherData save = LoadOther();

        save.NotificationsSwitch = _val;

        SaveOther(save);
    }


    //WEAPON SLOTE
    public static int GetWeaponSlotOne() {
        EquipmentData save = LoadEquipment();

        // The six weapon slots are separate int fields, WeaponSlot1 to WeaponSlot6, not an array.
        // Each has its own getter and setter, and no index is involved.
        return save.WeaponSlot1;
    }

    public static void SetWeaponSlotOne(int _val) {
        EquipmentData save = LoadEquipment();

        save.WeaponSlot1 = _val;

        SaveEquipment(save);
    }

    public static int GetWeaponSlotTwo() {
        EquipmentData save = LoadEquipment();

        return save.WeaponSlot2;
    }

    public static void SetWeaponSlotTwo(int _val) {
        EquipmentData save = LoadEquipment();

        save.WeaponSlot2 = _val;

        SaveEquipment(save);
    }

    public static int GetWeaponSlotThree() {
        EquipmentData save = LoadEquipment();

        return save.WeaponSlot3;
    }

    public static void SetWeaponSlotThree(int _val) {
        EquipmentData save = LoadEquipment();

        save.WeaponSlot3 = _val;

        SaveEquipment(save);
    }

    public static int GetWeaponSlotFour() {
        EquipmentData save = LoadEquipment();

        return save.WeaponSlot4;
    }

    public static void SetWeaponSlotFour(int _val) {
        EquipmentData save = LoadEquipment();

        save.WeaponSlot4 = _val;

        SaveEquipment(save);
    }

    public static int GetWeaponSlotFive() {
        EquipmentData save = LoadEquipment();

        return save.WeaponSlot5;
    }

    public static void SetWeaponSlotFive(int _val) {
        EquipmentData save = LoadEquipment();

        save.WeaponSlot5 = _val;

        SaveEquipment(save);
    }

    public static int GetWeaponSlotSix() {
        EquipmentData save = LoadEquipment();

        return save.WeaponSlot6;
    }

    public static void SetWeaponSlotSix(int _val) {
        EquipmentData save = LoadEquipment();

        save.WeaponSlot6 = _val;

        SaveEquipment(save);
    }


    //ITEM SLOTS
    public static int GetItemSlotOne() {
        EquipmentData save = LoadEquipment();

        // The item slots mirror the weapon slots, as six separate fields in Equipment.sav.
        return save.ItemSlot1;
    }

    public static void SetItemSlotOne(int _val) {
        EquipmentData save = LoadEquipment();

        save.ItemSlot1 = _val;

        SaveEquipment(save);
    }

    public static int GetItemSlotTwo() {
        EquipmentData save = LoadEquipment();

        return save.ItemSlot2;
    }

    public static void SetItemSlotTwo(int _val) {
        EquipmentData save = LoadEquipment();

        save.ItemSlot2 = _val;

        SaveEquipment(save);
    }

    public static int GetItemSlotThree() {
        EquipmentData save = LoadEquipment();

        return save.ItemSlot3;
    }

    public static void SetItemSlotThree(int _val) {
        EquipmentData save = LoadEquipment();

        save.ItemSlot3 = _val;

        SaveEquipment(save);
    }

    public static int GetItemSlotFour() {
        EquipmentData save = LoadEquipment();

        return save.ItemSlot4;
    }

    public static void SetItemSlotFour(int _val) {
        EquipmentData save = LoadEquipment();

        save.ItemSlot4 = _val;

        SaveEquipment(save);
    }

    public static int GetItemSlotFive() {
        EquipmentData save = LoadEquipment();

        return save.ItemSlot5;
    }

    public static void SetItemSlotFive(int _val) {
        EquipmentData save = LoadEquipment();

        save.ItemSlot5 = _val;

        SaveEquipment(save);
    }

    public static int GetItemSlotSix() {
        EquipmentData save = LoadEquipment();

        return save.ItemSlot6;
    }

    public static void SetItemSlotSix(int _val) {
        EquipmentData save = LoadEquipment();

        save.ItemSlot6 = _val;

        SaveEquipment(save);
    }

    //KING STATUSE
    public static int GetKingStatus() {
        KingData save = LoadKing();

        // The king values live in King.sav.
        return save.KingStatus;
    }

    public static void SetKingStatus(int _val) {
        KingData save = LoadKing();

        save.KingStatus = _val;

        SaveKing(save);
    }

    public static int GetFirstKing() {
        KingData save = LoadKing();

        return save.FirstKing;
    }

    public static void SetFirstKing(int _val) {
        KingData save = LoadKing();

        save.FirstKing = _val;

        SaveKing(save);
    }

    public static float GetKingPosition_x() {
        KingData save = LoadKing();

        // The king's position is stored as three separate floats. Setting a whole position takes
        // three calls, each a full load and save of King.sav, and a reader between those calls can
        // see a mix of old and new coordinates.
        return save.KingPosition_x;
    }

    public static void SetKingPosition_x(float _val) {
        KingData save = LoadKing();

        save.KingPosition_x = _val;

        SaveKing(save);
    }

    public static float GetKingPosition_y() {
        KingData save = LoadKing();

        return save.KingPosition_y;
    }

    public static void SetKingPosition_y(float _val) {
        KingData save = LoadKing();

        save.KingPosition_y = _val;

        SaveKing(save);
    }

    public static float GetKingPosition_z() {
        KingData save = LoadKing();

        return save.KingPosition_z;
    }

    public static void SetKingPosition_z(float _val) {
        KingData save = LoadKing();

        save.KingPosition_z = _val;

        SaveKing(save);
    }

    public static int GetKingIndex() {
        KingData save = LoadKing();

        return save.KingIndex;
    }

    public static void SetKingIndex(int _val) {
        KingData save = LoadKing();

        save.KingIndex = _val;

        SaveKing(save);
    }

    public static int GetHelmet() {
        KingData save = LoadKing();

        return save.Helmet;
    }

    public static void SetHelmet(int _val) {
        KingData save = LoadKing();

        save.Helmet = _val;

        SaveKing(save);
    }

    //island boss kings killed
    public static bool[] GetIslandKingsKilled() {
        KingData save = LoadKing();
        // This returns the array of a freshly loaded KingData, so changing its elements affects
        // nothing on disk. Only SetIslandKingKilled persists a change.
        return save.IslandKingKilled;
    }

    public static bool GetIslandKingKilled(int level) {
        KingData save = LoadKing();

        return save.IslandKingKilled[level];
    }

    public static void SetIslandKingKilled(int level) {
        KingData save = LoadKing();

        // This only ever marks a level true. level must lie within the array, or the call throws
        // before anything is saved.
        save.IslandKingKilled[level] = true;

        SaveKing(save);
    }

    //WORLD OBJECTS
    public static float GetArmorAmmount() {
        OtherData save = LoadOther();

        // ArmorAmmount and ArmorMaxAmmount live in Other.sav, apart from PlayerArmorPoints in
        // Player.sav. These methods do not keep the two in step.
        return save.ArmorAmmount;
    }

    public static void SetArmorAmmount(float _val) {
        OtherData save = LoadOther();

        save.ArmorAmmount = _val;

        SaveOther(save);
    }

    public static float GetMaxArmor() {
        OtherData save = LoadOther();

        return save.ArmorMaxAmmount;
    }

    public static void SetMaxArmor(float _val) {
        OtherData save = LoadOther();

        save.ArmorMaxAmmount = _val;

        SaveOther(save);
    }



    //STATISTICS DATA
    public static bool GetGameCompleted() {
        StatsData save = LoadStats();

        return save.GameCompleted;
    }

    public static void SetGameCompleted(bool _val) {
        StatsData save = LoadStats();

        // Unlike the one-way status flags, GameCompleted takes any bool, so it can be cleared
        // again.
        save.GameCompleted = _val;

        SaveStats(save);
    }

    //OVERALL
    public static void SetSeconds(float val) {
        StatsData save = LoadStats();

        // The cast truncates toward zero, so 125.9 seconds is stored as 125 and -1.5 as -1. The
        // fraction is dropped on every save.
        save.PlaytimeSeconds = (int)val;

        SaveStats(save);
    }

    public static int GetSeconds() {
        StatsData save = LoadStats();

        return save.PlaytimeSeconds;
    }

    public static void SetTotalTimesDied(int val) {
        StatsData save = LoadStats();

        save.TotalTimesDied = val;

        SaveStats(save);
    }

    public static int GetTotalTimesDied() {
        StatsData save = LoadStats();

        return save.TotalTimesDied;
    }

    public static void SetTotalIslandsCompleted(int val) {
        StatsData save = LoadStats();

        save.TotalIslandsCompleted = val;

        SaveStats(save);
    }

    public static int GetTotalIslandsCompleted() {
        StatsData save = LoadStats();

        return save.TotalIslandsCompleted;
    }

    public static void SetTotalItemsCrafted(int val) {
        StatsData save = LoadStats();

        save.TotalItemsCrafted = val;

        SaveStats(save);
    }

    public static int GetTotalItemsCrafted() {
        StatsData save = LoadStats();

        return save.TotalItemsCrafted;
    }

    public static void SetTotalRecipesUnlocked(int val) {
        StatsData save = LoadStats();

        save.TotalRecipesUnlocked = val;

        SaveStats(save);
    }

    public static int GetTotalRecipesUnlocked() {
        StatsData save = LoadStats();

        return save.TotalRecipesUnlocked;
    }

    public static void SetMostUsedWeapon(string val) {
        StatsData save = LoadStats();

        save.MostUsedWeapon = val;

        SaveStats(save);
    }

    public static string GetMostUsedWeapon() {
        StatsData save = LoadStats();

        return save.MostUsedWeapon;
    }

    public static void SetCurrentPlayerLevel(int val) {
        StatsData save = LoadStats();

        // CurrentPlayerLevel in Stats.sav is a separate copy from PlayerLvl in Player.sav, and
        // setting one does not change the other.
        save.CurrentPlayerLevel = val;

        SaveStats(save);
    }

    public static int GetCurrentPlayerLevel() {
        StatsData save = LoadStats();

        return save.CurrentPlayerLevel;
    }

    public static void SetTotalGoldCubes(int val) {
        StatsData save = LoadStats();

        // TotalGoldCubes is likewise separate from GoldCubes in Player.sav.
        save.TotalGoldCubes = val;

        SaveStats(save);
    }

    public static int GetTotalGoldCubes() {
        StatsData save = LoadStats();

        return save.TotalGoldCubes;
    }


    //PER ISLAND
    //time
    public static void SetLevelSecondsCount(float val) {
        StatsData save = LoadStats();

        // Unlike SetSeconds, this keeps the fraction, because LevelSecondsCount is stored as a
        // float.
        save.LevelSecondsCount = val;

        SaveStats(save);
    }

    public static float GetLevelSecondsCount() {
        StatsData save = LoadStats();

        return save.LevelSecondsCount;
    }

    public static void SetLevelTimesDied(int val) {
        StatsData save = LoadStats();

        save.LevelTimesDied = val;

        SaveStats(save);
    }

    public static int GetLevelTimesDied() {
        StatsData save = LoadStats();

        return save.LevelTimesDied;
    }

    public static void SetTimesLeveledUp(int val) {
        StatsData save = LoadStats();

        save.TimesLeveledUp = val;

        SaveStats(save);
    }

    public static int GetTimesLeveledUp() {
        StatsData save = LoadStats();

        return save.TimesLeveledUp;
    }

    public static void SetCheckPointReached(string val) {
        StatsData save = LoadStats();

        // CheckPointReached is a string, separate from the checkpoint position and status kept in
        // Status.sav.
        save.CheckPointReached = val;

        SaveStats(save);
    }

    public static string GetCheckPointReached() {
        StatsData save = LoadStats();

        return save.CheckPointReached;
    }

    public static void SetStonesHarvested(int val) {
        StatsData save = LoadStats();

        save.StonesHarvested = val;

        SaveStats(save);
    }

    public static int GetStonesHarvested() {
        StatsData save = LoadStats();

        return save.StonesHarvested;
    }

    public static void SetTreesHarvested(int val) {
        StatsData save = LoadStats();

        save.TreesHarvested = val;

        SaveStats(save);
    }

    public static int GetTreesHarvested() {
        StatsData save = LoadStats();

        return save.TreesHarvested;
    }

    public static void SetChestsCollected(int val) {
        StatsData save = LoadStats();

        save.ChestsCollected = val;

        SaveStats(save);
    }

    public static int GetChestsCollected() {
        StatsData save = LoadStats();

        return save.ChestsCollected;
    }

    public static void SetLevelMissionsCompleted(int val) {
        StatsData save = LoadStats();

        save.LevelMissionsCompleted = val;

        SaveStats(save);
    }

    public static int GetLevelMissionsCompleted() {
        StatsData save = LoadStats();

        return save.LevelMissionsCompleted;
    }

    public static void SetLevelEnemiesKilled(int val) {
        StatsData save = LoadStats();

        save.LevelEnemiesKilled = val;

        SaveStats(save);
    }

    public static int GetLevelEnemiesKilled() {
        StatsData save = LoadStats();

        return save.LevelEnemiesKilled;
    }

    public static void SetLevelRecipesUnlocked(int val) {
        StatsData save = LoadStats();

        save.LevelRecipesUnlocked = val;

        SaveStats(save);
    }

    public static int GetLevelRecipesUnlocked() {
        StatsData save = LoadStats();

        return save.LevelRecipesUnlocked;
    }

    public static void SetLevelWeaponsCrafted(int val) {
        StatsData save = LoadStats();

        save.LevelWeaponsCrafted = val;

        SaveStats(save);
    }

    public static int GetLevelWeaponsCrafted() {
        StatsData save = LoadStats();

        return save.LevelWeaponsCrafted;
    }

    public static void SetLevelGoldCubes(int val) {
        StatsData save = LoadStats();

        // Like the other per-island counters, this just stores what it is given. Nothing in these
        // methods resets the counters when a level changes.
        save.LevelGoldCubes = val;

        SaveStats(save);
    }

    public static int GetLevelGoldCubes() {
        StatsData save = LoadStats();

        return save.LevelGoldCubes;
    }
}
