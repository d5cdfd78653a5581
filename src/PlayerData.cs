/// <summary>
/// Gem balances and a games-in-a-row counter, all starting at zero. Achieving a challenge raises
/// UncollectedGemCount, and collecting it raises GemCount.
/// </summary>
public class PlayerData
{
    public PlayerData()
    {
        UncollectedGemCount = 0;
        GemCount = 0;
        GamesInARow = 0;
    }

    public int UncollectedGemCount { get; set; }
    
    public int GemCount { get; set; }

    public int GamesInARow { get; set; }

    public override string ToString()
    {
        return "UncollectedGemCount = " + UncollectedGemCount + ";GemCount = " + GemCount + ";GamesInARow = " + GamesInARow + ";"; 
    }
}
