/*
 * Keeps one object alive across scene loads. It loads saved preferences on Awake and offers a
 * coroutine that switches levels asynchronously. The two managers are static, so every instance
 * shares them.
 */
using UnityEngine;
using System.Collections;

public class AppManager : MonoBehaviour {

    public static SaveDataManager saveDataManager = new SaveDataManager();

    public static SavePlayManager savePlayManager = new SavePlayManager();

    // Use this for initialization
    void Awake() {
        DontDestroyOnLoad(this);
        InitialiseDataManager();
    }


    void InitialiseDataManager() {
        saveDataManager.LoadPrefs();
    }

    public IEnumerator LoadLevel(string levelName) {
        yield return new WaitForEndOfFrame();
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        yield return async;
    }
}
