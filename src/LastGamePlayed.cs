/*
 * Records the scores, both characters and the game type of the last match. LastGamePlayedManager
 * stores it as XML in PlayerPrefs. The defaults are zero scores, characters -1 and type "None".
 */
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Shares the root name SaveDataContainer with SaveData. The two are stored under different
/// PlayerPrefs keys.
/// </summary>
[XmlRoot("SaveDataContainer")]
public class LastGamePlayed
{
    public LastGamePlayed()
    {
        Player1Score = 0;
        Player2Score = 0;
        Player1Character = -1;
        Player2Character = -1;
        GameType = "None";
    }

    public int Player1Score { get; set; }

    public int Player2Score { get; set; }

    public int Player1Character { get; set; }

    public int Player2Character { get; set; }

    public string GameType { get; set; }



    public override string ToString()
    {
        return "Player1Score = " + Player1Score + ";" +
            "Player2Score = " + Player2Score + ";" +
            "Player1Character = " + Player1Character + ";" +
            "Player2Character = " + Player2Character + ";" +
            "GameType = " + GameType + ";";

    }

    internal void ToLog()
    {
        Debug.Log("SaveData:");
        Debug.Log("Player1Score:" + Player1Score);
        Debug.Log("Player2Score:" + Player2Score);
        Debug.Log("Player1Character:" + Player1Character);
        Debug.Log("Player2Character:" + Player2Character);
        Debug.Log("GameType:" + GameType);
    }
}
