/// <summary>
/// Adds two end-of-game saying lists to the ItemData fields. Each is one ';'-separated string that
/// GetP2Speech splits, and ToString joins all fields with commas.
/// </summary>
public class CharacterData : ItemData
{
    public CharacterData()
    {
       
    }

    public string EndGameWinSayings { get; set; }

    public string EndGameLossSayings { get; set; }
    public override string ToString()
    {
        return string.Empty + 
            GUID + "," + 
            Name + "," + 
            Description + "," + 
            GemCost + "," + 
            EndGameWinSayings + "," + 
            EndGameLossSayings;
    }
}
