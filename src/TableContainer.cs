/*
 * Builds a fixed catalogue of ten table skins and finds entries by GUID or name. Each Tables[i]
 * has the same GemCost as Characters[i] in CharacterContainer. SaveData builds one per instance
 * and excludes it from XML, and GameData.Table defaults to "Basic", the Name of Tables[0].
 */
using UnityEngine;
using System;

public class TableContainer
{
    /// <summary>
    /// Fixed at ten slots, all filled by the constructor. The lookups dereference every slot up to
    /// Tables.Length, so an unset slot would throw.
    /// </summary>
    public ItemData[] Tables = new ItemData[10];
    
    public TableContainer() {

        // SaveDataManager.LoadDefaults adds this GUID to UnlockedItems, so Basic is already owned
        // by a new player.
        Tables[0] = new ItemData() { GUID = new Guid("8202da87-0cf7-450e-9e57-fafac8a9b112"), Name = "Basic", 
            Description = "Home - our standard air hockey table", GemCost = 4 };
        Tables[1] = new ItemData() { GUID = new Guid("445b895c-dca8-41b4-841f-4b631440c5d4"), Name = "Tennis",
            Description = "Wimbledon - where the champions play", GemCost = 8 };
        Tables[2] = new ItemData() { GUID = new Guid("0b665de2-f7a2-4dfb-8d86-19410f1bd10e"), Name = "Space",
            Description = "Outer space - a whirling black hole vortex", GemCost = 18 };
        Tables[3] = new ItemData() { GUID = new Guid("152f5a06-ad1f-45b1-a405-e4996ca4f3b0"), Name = "Roman",
            Description = "Colloseum - where the mighty gladiators battle it out", GemCost = 28 };
        Tables[4] = new ItemData() { GUID = new Guid("aa1d195d-960c-48ab-9c1c-6460f62088a9"), Name = "Metal",
            Description = "Robot factory - where the machines are made", GemCost = 40 };
        Tables[5] = new ItemData() { GUID = new Guid("e2a1297c-ff32-4c02-a7c5-add61c1c4c9a"), Name = "Fire",
            Description = "Vesuvias - the land of lava and fire", GemCost = 80 };
        Tables[6] = new ItemData() { GUID = new Guid("35989a7d-4630-4968-a7a9-275d3293a9e2"), Name = "Ice",
            Description = "Mertz Glacier - a land of snow and ice", GemCost = 120 };
        Tables[7] = new ItemData() { GUID = new Guid("305ac702-fe42-4286-b4f4-415faa0a8752"), Name = "Egypt",
            Description = "Egypt - where the Pharoahs were immortalised in their great pyramids", GemCost = 50 };
        Tables[8] = new ItemData() { GUID = new Guid("c5cf9667-b264-4a19-a31d-5805abe04144"), Name = "Japan",
            Description = "Ancient Japan - the feudal lands where samurai follow bushido, the way of the warrior", GemCost = 60 };
        Tables[9] = new ItemData() { GUID = new Guid("183ae687-b926-4eed-b1de-85a00aadd54e"), Name = "Ether",
            Description = "The Ether - is neither here, nor there but all around", GemCost = 70 };
       
    }

    /// <summary>
    /// Logs only each table's GUID, one console line per slot.
    /// </summary>
    public void ToLog()
    {
        for (int i = 0; i < Tables.Length; i++)
        {
           Debug.Log(Tables[i].GUID);            
        }
    }
    /// <summary>
    /// Linear scan returning the first table with an equal GUID, or null. GetItemByName does the
    /// same using exact, case-sensitive Name equality.
    /// </summary>
    internal ItemData GetItemByGuid(Guid guid)
    {
        for (int i = 0; i < Tables.Length; i++)
        {
           if (Tables[i].GUID == guid)
           {
               return Tables[i];
           }
        }
        return null;
    }
    internal ItemData GetItemByName(string name)
    {
        for (int i = 0; i < Tables.Length; i++)
        {
            if (Tables[i].Name == name)
            {
                return Tables[i];
            }
        }
        return null;
    }
}
