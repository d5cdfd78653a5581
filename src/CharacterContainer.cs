/*
 * Builds the fixed roster of ten opponent characters in the constructor and offers lookup and
 * debug output over it. Each entry has a GUID, a display name that other code uses as its key, a
 * description, a gem cost, and two lists of end-of-game sayings. Each list is packed into one
 * string with ';' between items. SaveData creates one of these per instance and marks it
 * XmlIgnore, so the roster is rebuilt from this code rather than read back from saved preferences.
 * SaveDataManager.GetP2Speech scans Characters for the player 2 skin name and picks a saying from
 * the matching entry.
 */
using System;
using UnityEngine;

public class CharacterContainer
{
    /// <summary>
    /// Sized to exactly ten, and the constructor fills indices 0 to 9. Every method here loops to
    /// Characters.Length and dereferences each slot, so any slot left unset would throw a
    /// NullReferenceException.
    /// </summary>
    public CharacterData[] Characters = new CharacterData[10];



    /// <summary>
    /// The names set here are compared with == by GetP2Speech and by TopScoreContainer.SetTopScore.
    /// That comparison is exact and case-sensitive, so a renamed character stops matching stored
    /// skin names and seeded top-score entries.
    /// </summary>
    public CharacterContainer()
    {
        Characters[0] = new CharacterData(){
            GUID = new System.Guid("3a0842cb-6a98-4a57-9d5e-c1b1c431d240"),Name = "Miserable Marv",
            Description = "I'm Miserable Marv can't be bothered, sigh, beat me if you can I don't care",
            EndGameLossSayings = "I was in with a chance then, sigh;I thought you would win; I am too miserable to win",
            EndGameWinSayings = "You let me win; I won???;It can only get worse",
            GemCost = 4};
        Characters[1] = new CharacterData(){
            GUID = new System.Guid("8d9d2dd5-d58c-4356-921b-caec12baa3ae"),
            Name = "Cheesy Ace",Description = "I'm Cheesy Ace, a crack shot tennis player with a big serve",
            EndGameLossSayings = "You cannot be serious!;The puc was out!;I am chalk dust",
            EndGameWinSayings = "I'm ACE!;6 sets to nil, I win; Game, Set and match!",
            GemCost = 8};
        Characters[2] = new CharacterData(){
            GUID = new System.Guid("0ac2f916-2b05-4c4e-84c4-e9420bff47de"),Name = "Caelus",
            Description = "I am Caelus, god of the skies, watch me soar",
            EndGameLossSayings = "The wind was against me;Mortals luck;You have God like reflexes!I let you win!",
            EndGameWinSayings = "Of course I won, I'm a God!;I won with ease;Faster than a winged goat!;You will never win!;God of Speed!",
            GemCost = 18
        };
        Characters[3] = new CharacterData(){
            GUID = new System.Guid("fb572171-4ff7-4eca-a379-ca270ef00f8f"),Name = "Mighty Marz",
            Description = "I, Mighty Marz the God of War, am ready to smash any opponent",
            EndGameLossSayings = "I will rise from the ashes of this defeat;The tides of war are in your favour mortal!;You are a fine warrior",
            EndGameWinSayings = "My wrath spares none; You are just a mere mortal; Too easy!;Bow down to the immortals",
            GemCost = 28
        };
        Characters[4] = new CharacterData(){
            GUID = new System.Guid("dca974ae-e728-4e3b-8018-7423f72a7335"),Name = "Ima Neverlosen",
            Description = "Ima Neverloosen, invincible technology that's always switched on",
            EndGameLossSayings = "Does not compute!;There must be a bug in the system!;You are a master;Byte me!",
            EndGameWinSayings = "Terminated!;Humans are inferior, Ha, Ha, Haa;No one can defeat me!;State of the art technology;Indestructable!",
            GemCost = 40
        };
        Characters[5] = new CharacterData(){
            GUID = new System.Guid("ffc11642-fc6b-44d4-bb53-38b39bbfead8"),Name = "Chilli Bear",
            Description = "I am Chilli Bear, I'll scorch all my opponents",
            EndGameLossSayings = "I have been put out!;RAAARRGGHH!;I have been torched;I am hot but you are hotter!",
            EndGameWinSayings = "Smokin Hot; You've been scorched; I'm too hot to handle;Next!",
            GemCost = 80
        };
        Characters[6] = new CharacterData(){
            GUID = new System.Guid("da2f73ba-8ff8-4ad5-a8d5-4e200c1ba396"),Name = "Ice Cool",
            Description = "Ice Cool's the name, so cool I rule!",
            EndGameLossSayings = "That's not cool!;I slipped;Well done, another?Must of lost my cool!",
            EndGameWinSayings = "Ice cool does it again;Too easy;You can not beat that!;I am sure you can do better;...and I was taking it easy...;Frozen not stirred",
            GemCost = 120
        };
        Characters[7] = new CharacterData(){
            GUID = new System.Guid("3333f344-b2ac-4473-a1b1-dcf47a4a2fb9"),Name = "Tuten Kaboom",
            Description = "Tuten Kaboom! I live once again, the last Pharoah from the Valley of the Kings",
            EndGameLossSayings = "Horus wept!;My spirits have abandoned me;I want my mummy!;I will see you in the afterlife,May the scarab beetle bite you,You are greater than any other mortal",
            EndGameWinSayings = "I am immortal;Kaboom!;The Sphynx strikes again;Orises guides me;I am eternal;Tut tut...",
            GemCost = 50
        };
        Characters[8] = new CharacterData(){
            GUID = new System.Guid("bdc9e6ad-791a-49e4-9670-e9cbe9b07336"),Name = "Onna Bugeisha",
            Description = "Konnichiwa, I'm Onna Bugeisha a great female bushido warrior. Let the battle begin young samurai!",
            EndGameLossSayings = "Hee!;Yare yare, nante koto da! What a disaster;I bow down to you!;The pink blossom has fallen;You are a powerful shogun;I am at your mercy;You are wise like the Emperor;You have great honour",
            EndGameWinSayings = "Syonara; Banzai!!!;I am enlightened;The way of the warrior wins once more;My katana sliced through your defences with ease;I am the essence of bushido;Taste the cold steel of defeat;I fight to protect my homour",
            GemCost = 60
        };
        Characters[9] = new CharacterData(){
            GUID = new System.Guid("b78ed982-88f9-494b-ba9d-738b22d6a692"),Name = "Iclops",
            Description = "I am Iclops the all seeing eye, I am neither here nor there but reside with in the Ether",
            EndGameLossSayings = "I blinked!;Something is in my eye;You amaze me!;I am blinded by your glory;The Ether was foggy",
            EndGameWinSayings = "There can only be one!;I-mazing!;One is better then two;Eye, eye;I glided through the Ether to victory;Whoosh! I win;I am the all seeing Eye",
            GemCost = 70
        };
    }

    /// <summary>
    /// Writes one Unity console line per character, using CharacterData.ToString, which lists the
    /// fields comma-separated.
    /// </summary>
    public void ToLog()
    {
        for (int i = 0; i<Characters.Length; i++ )
        {
            Debug.Log(Characters[i].ToString());        
        }
    }
    /// <summary>
    /// Returns the first character whose Name equals the argument exactly, typed as the ItemData
    /// base. It returns null when none matches, so a null or differently cased name also gives
    /// null.
    /// </summary>
    internal ItemData GetItemByName(string name)
    {
        for (int i = 0; i < Characters.Length; i++)
        {
            if (Characters[i].Name == name)
            {
                return Characters[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Concatenates every entry's CharacterData.ToString with nothing in between, so one entry's
    /// loss sayings run straight into the next entry's GUID.
    /// </summary>
    public override string ToString()
    {
        string data = string.Empty;

        for (int i = 0; i < Characters.Length; i++)
        {
            data += Characters[i].ToString();
        }
        return data;
    }
}
