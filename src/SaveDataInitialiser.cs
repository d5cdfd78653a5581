using UnityEngine;

/// <summary>
/// Runs at scene start: it loads or creates the save, clears the game type, and persists the
/// result.
/// </summary>
public class SaveDataInitialiser : MonoBehaviour
{
    void Awake()
    {
        SaveDataManager saveDataManager = new SaveDataManager();
        saveDataManager.LoadPrefs();
        saveDataManager.SetGameType("None");
         // need to save in case changes made.
        saveDataManager.SavePrefs();

    }
}
