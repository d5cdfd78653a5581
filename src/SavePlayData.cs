/*
 * Groups per-game score records and per-character best ratios for SavePlayManager to store under
 * its own PlayerPrefs key.
 */
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Root element name for the stored XML, distinct from the SaveDataContainer root of SaveData.
/// </summary>
[XmlRoot("SavePlayContainer")]
public class SavePlayData
{
    public SavePlayData()
    {      
        PlayerScoreContainer = new PlayerScoreContainer();
        TopScoreContainer = new TopScoreContainer();
    }

    public PlayerScoreContainer PlayerScoreContainer { get; set; }

    public TopScoreContainer TopScoreContainer { get; set; }


    public override string ToString()
    {
        return "SavePlayData:" + PlayerScoreContainer.ToString() + TopScoreContainer.ToString();
    }

    internal void ToLog()
    {
        Debug.Log("SavePlayData:");
        Debug.Log("Scores:" + PlayerScoreContainer.ToString());
        Debug.Log("TopScores:" + TopScoreContainer.ToString());
    }

}
