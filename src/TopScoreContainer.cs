/*
 * Keeps one best-ratio record per character for "Duel Single", stored as <TopScores> with
 * <TopScoreData> children. LoadDefaults seeds ten entries, and SetTopScore raises a character's
 * Ratio.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

public class TopScoreContainer
{
    [XmlArray("TopScores")]
    [XmlArrayItem("TopScoreData", typeof(TopScoreData), IsNullable = false)]
    public ArrayList TopScores;

    public TopScoreContainer()
    {
       TopScores = new ArrayList();
    }

    /// <summary>
    /// Appends without checking existing entries, so a second call leaves two entries per name.
    /// CrownLevel holds the enum name, here "None".
    /// </summary>
    public void LoadDefaults()
    {
        TopScores.Add(new TopScoreData(){ Name = "Miserable Marv", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0});
        TopScores.Add(new TopScoreData(){ Name = "Cheesy Ace", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0});
        TopScores.Add(new TopScoreData(){ Name = "Caelus", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0});
        TopScores.Add(new TopScoreData(){ Name = "Mighty Marz", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0 });
        TopScores.Add(new TopScoreData(){ Name = "Ima Neverlosen", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0 });
        TopScores.Add(new TopScoreData(){ Name = "Chilli Bear", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0 });
        TopScores.Add(new TopScoreData(){ Name = "Ice Cool", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0 });
        TopScores.Add(new TopScoreData(){ Name = "Tuten Kaboom", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0});
        TopScores.Add(new TopScoreData(){ Name = "Onna Bugeisha", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0});
        TopScores.Add(new TopScoreData(){ Name = "Iclops", GameType = "Duel Single", CrownLevel = CrownScore.None.ToString(),Ratio = 0 });

    }

    /// <summary>
    /// Updates every entry with that exact name, and only upward. Starting from Ratio 0,
    /// SetTopScore("Caelus", 3) sets 3, and a later call with 2 leaves 3. Unknown names change
    /// nothing.
    /// </summary>
    public void SetTopScore(string character, int ratio)
    {        
        for (int i = 0; i < TopScores.Count; i++)
        {
            TopScoreData entry = TopScores[i] as TopScoreData;
            if (entry.Name == character )
            {
                if (entry.Ratio < ratio)
                {
                    entry.Ratio = ratio;
                }
            }
        }

    }

    /// <summary>
    /// Seeded data gives "Miserable Marv,None;Cheesy Ace,None;" and so on.
    /// </summary>
    public override string ToString()
    {
        string data = string.Empty;

        for (int i = 0; i < TopScores.Count; i++)
        {
            TopScoreData entry = TopScores[i] as TopScoreData;
            data += entry.Name + "," + entry.CrownLevel + ";";            
        }
        return data;
    }
}
