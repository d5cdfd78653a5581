/*
 * Aggregates the player's persistent state for SaveDataManager: gem counts, game setup, unlocked
 * items, and challenges split into active, achieved and collected lists. The constructor also
 * builds the character, table and challenge catalogues. Their properties are XmlIgnore and
 * read-only, so XmlSerializer neither writes nor reads them, and each load gets fresh catalogues
 * from the constructor. Everything else is a public read/write property the serializer can
 * round-trip.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("SaveDataContainer")]
public class SaveData {

    // Game init data
    private CharacterContainer _CharacterContainer;
    private TableContainer _TableContainer;
    private ChallengeContainer _ChallengeContainer;

    /// <summary>
    /// Every ItemContainer starts empty. On a fresh save, SaveDataManager.LoadDefaults then adds
    /// the Basic table to UnlockedItems.
    /// </summary>
    public SaveData()
    {
        _CharacterContainer = new CharacterContainer();
        _TableContainer = new TableContainer();
        _ChallengeContainer = new ChallengeContainer();
        PlayerData = new PlayerData();
        UnlockedItems = new ItemContainer();
        GameData = new GameData();
        ActiveChallenges = new ItemContainer();
        AcheivedChallenges = new ItemContainer();
        CollectedChallenges = new ItemContainer();

    }

    public PlayerData PlayerData { get; set; }
    
    public GameData GameData { get; set; }

    public ItemContainer UnlockedItems { get; set; }

    public ItemContainer ActiveChallenges { get; set; }

    public ItemContainer AcheivedChallenges { get; set; }

    public ItemContainer CollectedChallenges { get; set; }

    [XmlIgnore]
    public CharacterContainer CharacterContainer {
        get
        {
            return _CharacterContainer;
        }
    }
    [XmlIgnore]
    public TableContainer TableContainer
    {
        get
        {
            return _TableContainer;
        }
    }
    [XmlIgnore]
    public ChallengeContainer ChallengeContainer
    {
        get
        {
            return _ChallengeContainer;
        }
    }
   
    /// <summary>
    /// Includes the challenge catalogue alongside the saved lists. ToLog prints only the persisted
    /// properties, each prefixed by its name.
    /// </summary>
    public override string ToString()
    {
        return "SaveData:" + PlayerData.ToString() +
            ChallengeContainer.ToString() +
            UnlockedItems.ToString() +               
            GameData.ToString() +
            ActiveChallenges.ToString() +
            AcheivedChallenges.ToString() +
            CollectedChallenges.ToString();
    }

    internal void ToLog()
    {
        Debug.Log("SaveData:");
        Debug.Log("PlayerData:" + PlayerData.ToString());
        Debug.Log("UnlockedItems:" + UnlockedItems.ToString() );
        Debug.Log("GameData:" + GameData.ToString());
        Debug.Log("ActiveChallenges:" + ActiveChallenges.ToString());
        Debug.Log("AcheivedChallenges:" + AcheivedChallenges.ToString());
        Debug.Log("CollectedChallenges:" + CollectedChallenges.ToString());

    }

   
}
