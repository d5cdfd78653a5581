/// <summary>
/// Holds the current match setup as strings plus a championship counter. The defaults are table
/// "Basic", game type "None", progress 0 and skins "P1_batton" and "P2_batton".
/// </summary>
public class GameData
{
    public GameData()
    {
        P1Batton = "P1_batton";
        P2Batton = "P2_batton";
        Table = "Basic";
        GameType = "None";
        ChampionshipProgress = 0;
    }

    public string P1Batton { get; set; }

    public string P2Batton { get; set; }

    public string Table { get; set; }

    public string GameType { get; set; }

    public int ChampionshipProgress { get; set; }

    public override string ToString()
    {
        return "P1Batton = " + P1Batton + ";P2Batton = " +P2Batton + ";Table = " + Table + ";GameType = " + GameType + ";ChampionshipProgress" + ChampionshipProgress + ";"; 
    }

    /// <summary>
    /// Leaves out P1Batton and ChampionshipProgress and puts no spaces around '='. For example, the
    /// defaults give "P2Batton=P2_batton;Table=Basic;GameType=None;".
    /// </summary>
    public string ToStringGameLength()
    {
        return "P2Batton="+P2Batton + ";Table=" + Table + ";GameType=" + GameType + ";";
    }
}
