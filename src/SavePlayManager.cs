/*
 * Loads and saves one SavePlayData as XML under the PlayerPrefs key "SavePlayData". It follows the
 * same load-or-create pattern as SaveDataManager. LoadPrefs must run before savePlayData is used.
 * With nothing stored, it seeds one top-score entry per character and saves immediately.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


public class SavePlayManager
{   
    public SavePlayData savePlayData;
    private string saveDataKey = "SavePlayData";

    public SavePlayManager() { }

    public void LoadPrefs()
    {
        if(PlayerPrefs.HasKey(saveDataKey) == true)
        {
            string xmlData = PlayerPrefs.GetString(saveDataKey);
            StringReader stringReader = new StringReader(xmlData);
            XmlSerializer serializer = new XmlSerializer(typeof(SavePlayData));
            XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            savePlayData = serializer.Deserialize(xmlReader) as SavePlayData;
            xmlReader.Close();
            stringReader.Close();
        }
        if (savePlayData == null)
        {
            LoadDefaults();                       
        }
    }
    /// <summary>
    /// Seeding happens only on first creation; a loaded SavePlayData keeps whatever TopScores
    /// entries were stored.
    /// </summary>
    private void LoadDefaults()
    {
        savePlayData = new SavePlayData();
        // create list of characters
        savePlayData.TopScoreContainer.LoadDefaults();
        SavePrefs();
    }

    public void SavePrefs()
    {
        if (savePlayData != null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SavePlayData));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, savePlayData);
            writer.Close();
            PlayerPrefs.SetString(saveDataKey, writer.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Clears only the stored string. A later LoadPrefs keeps the in-memory savePlayData because it
    /// is not null.
    /// </summary>
    internal void DeleteKey()
    {
        PlayerPrefs.DeleteKey(saveDataKey);
    }



    
}
