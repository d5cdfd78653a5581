/// <summary>
/// One character's best record; SetTopScore only raises its Ratio.
/// </summary>
public class TopScoreData
{
    public TopScoreData()
    {       
    }

    public string Name { get; set; }

    public string GameType { get; set; }

    public int Ratio { get; set; }

    public string CrownLevel { get; set; }  
}
