/*
 * Holds a Scores list that XmlSerializer writes as <Scores>, with one <PlayerScoreData> child per
 * entry.
 */
using System.Collections;
using System.Xml.Serialization;

public class PlayerScoreContainer
{
    [XmlArray("Scores")]
    [XmlArrayItem("PlayerScoreData", typeof(PlayerScoreData), IsNullable = false)]
    public ArrayList Scores;

    private ArrayList playerScores;

    public PlayerScoreContainer()
    {
       playerScores = new ArrayList();
    }
}
