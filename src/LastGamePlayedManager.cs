/*
 * Loads and saves one LastGamePlayed as XML under the PlayerPrefs key "LastPlayData". LoadPrefs
 * must run before lastPlayData is read. When nothing is stored or the result is null, it builds
 * defaults and saves them at once. SavePrefs does nothing while lastPlayData is null.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class LastGamePlayedManager
{

    public LastGamePlayed lastPlayData;
    private string lastPlayDataKey = "LastPlayData";

    public LastGamePlayedManager() { }

    public void LoadPrefs()
    {
        if (PlayerPrefs.HasKey(lastPlayDataKey) == true)
        {
            string xmlData = PlayerPrefs.GetString(lastPlayDataKey);
            StringReader stringReader = new StringReader(xmlData);
            XmlSerializer serializer = new XmlSerializer(typeof(LastGamePlayed));
            // Prohibit makes a DTD in the stored text raise an error instead of being processed.
            // The null resolver stops external references being fetched.
            XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            lastPlayData = serializer.Deserialize(xmlReader) as LastGamePlayed;
            xmlReader.Close();
            stringReader.Close();
        }
        if ( lastPlayData == null )
        {
            LoadDefaults();
        }
    }
    public void SavePrefs()
    {
        if (lastPlayData != null)
        {            
            // Logs every field on each save, including the one made by LoadDefaults.
            lastPlayData.ToLog();
            XmlSerializer serializer = new XmlSerializer(typeof(LastGamePlayed));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, lastPlayData);
            writer.Close();
            PlayerPrefs.SetString(lastPlayDataKey, writer.ToString());
            PlayerPrefs.Save();
        }
    }

    private void LoadDefaults()
    {
        lastPlayData = new LastGamePlayed();
        lastPlayData.ToLog();
        SavePrefs();
    }
}
