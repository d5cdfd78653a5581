/*
 * Owns the main SaveData and persists it as XML under the PlayerPrefs key "SaveData". Callers run
 * LoadPrefs first, since every getter and setter dereferences saveData without a null check.
 * Setters change only memory; nothing reaches PlayerPrefs until SavePrefs. GetP2Speech and the
 * challenge methods work through AppManager.saveDataManager, not this instance's own field. A
 * challenge first becomes achieved, adding its gem cost to UncollectedGemCount, then collected,
 * adding it to GemCount.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class SaveDataManager
{   
    public SaveData saveData;
    private string saveDataKey = "SaveData";

    public SaveDataManager() { }

    /// <summary>
    /// An exception from Deserialize, such as on malformed XML or a DTD, propagates to the caller.
    /// Defaults are created and saved only when saveData is still null afterwards.
    /// </summary>
    public void LoadPrefs()
    {
        if(PlayerPrefs.HasKey(saveDataKey) == true)
        {
            string xmlData = PlayerPrefs.GetString(saveDataKey);
            StringReader stringReader = new StringReader(xmlData);
            XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
            XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            saveData = serializer.Deserialize(xmlReader) as SaveData;
            xmlReader.Close();
            stringReader.Close();
        }
        if (saveData == null)
        {
            LoadDefaults();            
        }
    }
    /// <summary>
    /// Unlocks the Basic table for a new player with the GUID and name of TableContainer.Tables[0].
    /// It adds to the list directly, since the list is still empty here.
    /// </summary>
    private void LoadDefaults()
    {
        saveData = new SaveData();        
        saveData.UnlockedItems.Items.Add(new ItemData() {GUID = new Guid("8202da87-0cf7-450e-9e57-fafac8a9b112"), Name = "Basic"});
        SavePrefs();
    }

    public void SavePrefs()
    {
        if (saveData != null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, saveData);
            writer.Close();
            PlayerPrefs.SetString(saveDataKey, writer.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Removes only the stored string. saveData stays in memory, and a later SavePrefs writes it
    /// back.
    /// </summary>
    internal void DeleteKey()
    {
        PlayerPrefs.DeleteKey(saveDataKey);
    }

    /// <summary>
    /// Changes only the in-memory GameData; call SavePrefs to persist it.
    /// </summary>
    public void SetGameType(string type)
    {
        saveData.GameData.GameType = type;
    }
    public string GetGameType()
    {
        return saveData.GameData.GameType;
    }
    public void SetTableSkin(string tableSkin)
    {
        saveData.GameData.Table = tableSkin;
    }   
    public int GetChampionshipProgress()
    {
        return saveData.GameData.ChampionshipProgress;
    }
    public void SetChampionshipProgress(int level)
    {
        saveData.GameData.ChampionshipProgress = level;
    }
    public string GetTableSkin()
    {
        return saveData.GameData.Table;
    }
    public void SetPlayer1Skin(string player1Skin)
    {
        saveData.GameData.P1Batton = player1Skin;
    }
    public string GetPlayer1Skin()
    {
        return saveData.GameData.P1Batton;
    }
    public void SetPlayer2Skin(string player2Skin)
    {
        saveData.GameData.P2Batton = player2Skin;
    }
    public string GetPlayer2Skin()
    {
        return saveData.GameData.P2Batton;
    }

    /// <summary>
    /// Returns "Well done!" unless a character's Name equals the player 2 skin exactly; the default
    /// "P2_batton" matches no name. On a match it splits the win or loss list on ';' and picks with
    /// Random.Range(0, n), whose upper bound is exclusive. For Miserable Marv's three win sayings,
    /// that gives index 0 to 2. Split returns at least one element, so the Length check passes even
    /// for an empty string.
    /// </summary>
    internal string GetP2Speech(bool p2Winner)
    {
        string speech = "Well done!";
        string character = AppManager.saveDataManager.GetPlayer2Skin();
        foreach (CharacterData data in AppManager.saveDataManager.saveData.CharacterContainer.Characters)
        { 
            if (data.Name == character)
            {
                if (p2Winner)
                {
                    string[] choices = data.EndGameWinSayings.Split(new char[] { ';' });
                    if (choices.Length > 0)
                    {
                        speech = choices[UnityEngine.Random.Range(0, choices.Length)];
                    }
                }
                else 
                {
                    string[] choices = data.EndGameLossSayings.Split(new char[] { ';' });
                    if (choices.Length > 0)
                    {
                        speech = choices[UnityEngine.Random.Range(0, choices.Length)];
                    }
                }
                break;
            }
        }

        return speech;

    }

    /// <summary>
    /// Ignores a name already achieved or collected, or one the challenge catalogue cannot find.
    /// Otherwise it stores a copy in AcheivedChallenges and adds its GemCost, e.g. 5, to
    /// UncollectedGemCount.
    /// </summary>
    internal void UpdateChallengeAcheived(string name)
    {
       if(!AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData(name) && !AppManager.saveDataManager.saveData.CollectedChallenges.ContainsItemData(name))
        {
            ChallengeData data = AppManager.saveDataManager.saveData.ChallengeContainer.GetItemByName(name);
            if (data != null)
            {
                AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData(data);
                AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount+=data.GemCost;
            }
        }
    }

    /// <summary>
    /// Requires the name to be achieved and not yet collected. It then adds a copy to
    /// CollectedChallenges, leaving the achieved entry in place, and adds GemCost to GemCount.
    /// </summary>
    internal void UpdateChallengeCollected(string name)
    {
        if (AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData(name) && !AppManager.saveDataManager.saveData.CollectedChallenges.ContainsItemData(name))
        {
            ChallengeData data = AppManager.saveDataManager.saveData.ChallengeContainer.GetItemByName(name);
            if (data != null)
            {
                AppManager.saveDataManager.saveData.CollectedChallenges.AddItemData(data);
                AppManager.saveDataManager.saveData.PlayerData.GemCount += data.GemCost;
            }
        }
    }
}
