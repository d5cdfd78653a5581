/*
 * Runs the championship screen: it loads saved progress and skins, marks which opponents and
 * battons are locked, shows crown rewards per opponent, and starts a Gameplay match against the
 * chosen opponent. Awake reads save data and wires the purchase and confirmation dialogs.
 * GoActivate is started from Start, and from OnEnable once save data exists; after a short delay
 * it enables input and focuses the lists. The isBackEnabled flag is shared by the Android back
 * key, Play, Back and the dialog handlers. It is cleared while a dialog is open or a scene load is
 * under way, so taps are ignored until something sets it again. currentLevel holds the
 * championship progress index; opponent child 0 is a heading, so level n sits at child n + 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIChampionshipMenuManager : MonoBehaviour
{
    /// <summary>
    /// Created fresh and loaded in each Awake; ResetChampionship clears it and writes it back.
    /// </summary>
    public static LastGamePlayedManager lastGamePlayedManager;

    public UIPurchaseManager purchaseDialog;
    public UIConfirmationDialog confirmDialog;

    public ParticleSystem ps_UnlockBurst;

    public Text playerGemScore;

    public UIHorizontalSelectedItemManager opponentManager;
    public UIVerticalSelectedItemManager batton1Manager;

    public GameObject opponentHLG;
    public GameObject batton1VLG;

    private string selectedTable; // 'board type'
    private string selectedPlayer1; // 'batton type 1
    private string selectedPlayer2; // 'batton type 2'

    private AppManager appManager;

    /// <summary>
    /// Gate for every input path. It becomes true only after GoActivate's delay, and is cleared on
    /// Play, Back, reset and batton taps so a second tap cannot start another scene load or open a
    /// second dialog.
    /// </summary>
    private bool isBackEnabled;

    /// <summary>
    /// Championship level index. It starts as saved progress, is overwritten by the opponent chosen
    /// on Play, and maps to opponent child currentLevel + 1.
    /// </summary>
    private int currentLevel;

    void Awake()
    {
        // WaitForSeconds in the coroutines below is scaled by Time.timeScale, so forcing 1 keeps
        // their delays at their stated length; at 0 they would never finish.
        Time.timeScale = 1f;

        lastGamePlayedManager = new LastGamePlayedManager();
        lastGamePlayedManager.LoadPrefs();

        currentLevel = AppManager.saveDataManager.GetChampionshipProgress();
        // Progress past the last opponent is reset. With 11 children (heading plus 10 opponents)
        // the highest valid level is 11 - 2 = 9, so saved progress 10 sends the championship back
        // to level 0.
        if (currentLevel > opponentHLG.transform.childCount - 2)
        {
            ResetChampionship();
        }

        // Top-score data is loaded here, before DisplayEndCrownScores starts coroutines that read
        // it after their half-second wait.
        AppManager.savePlayManager = new SavePlayManager();
        AppManager.savePlayManager.LoadPrefs();

        selectedTable = AppManager.saveDataManager.GetTableSkin();
        selectedPlayer1 = AppManager.saveDataManager.GetPlayer1Skin();
        selectedPlayer2 = AppManager.saveDataManager.GetPlayer2Skin();

        DisplayEndCrownScores();

        // Even with a zero delay the coroutine yields once, so locks are refreshed after Awake
        // returns rather than inside it.
        StartCoroutine(RefreshLocks(0f));

        // Removing before adding keeps each handler subscribed once; removing a handler that is
        // not subscribed does nothing.
        purchaseDialog.OnUnlockedClicked -= purchaseMenu_OnUnlockedClicked;
        purchaseDialog.OnBackClicked -= purchaseMenu_OnBackClicked;

        purchaseDialog.OnUnlockedClicked += purchaseMenu_OnUnlockedClicked;
        purchaseDialog.OnBackClicked += purchaseMenu_OnBackClicked;

        confirmDialog.OnYesClicked -= confirmDialog_OnYesClicked;
        confirmDialog.OnCancelClicked -= confirmDialog_OnCancelClicked;

        confirmDialog.OnYesClicked += confirmDialog_OnYesClicked;
        confirmDialog.OnCancelClicked += confirmDialog_OnCancelClicked;

        // hide controls
        purchaseDialog.gameObject.SetActive(false);
        confirmDialog.gameObject.SetActive(false);

    }

    void Start()
    {
        // AppManager is looked up by scene object name; its LoadLevel coroutine performs every
        // scene change on this screen.
        appManager = GameObject.Find("appManager").GetComponent<AppManager>();

        StartCoroutine(GoActivate());

    }

    void Update()
    {
        // The hardware back key only acts on Android and only while input is enabled, so it does
        // nothing while a dialog is open or a load has begun.
        if (isBackEnabled)
        {
            if( Application.platform == RuntimePlatform.Android )
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnBackButton_Click();
                    return;
                }
            }
        }   
    }

    void OnEnable()
    {
        // GoActivate reads gem counts from save data, so it only runs once that data exists. The
        // click handler added here is removed in OnDisable, so a disable and enable cycle does not
        // stack subscriptions.
        if (AppManager.saveDataManager != null)
        {
            StartCoroutine(GoActivate());
        }

        batton1Manager.OnItemClicked += this.Batton1Manager_OnItemClicked;
    }

    void OnDisable()
    {
        batton1Manager.OnItemClicked -= this.Batton1Manager_OnItemClicked;
    }

    IEnumerator GoActivate()
    {
        // Input stays disabled until this 0.05-second wait ends.
        yield return new WaitForSeconds(0.05f);

        isBackEnabled = true;

        playerGemScore.text = AppManager.saveDataManager.saveData.PlayerData.GemCount.ToString();

        opponentManager.FocusOn(currentLevel);

        // p1 batton
        foreach (Transform item in batton1VLG.transform)
        {
            if (item.name == selectedPlayer1)
            {
                batton1Manager.CentreOn(item.gameObject);
                break;
            }
        }

        StartCoroutine(RefreshLocks(0.05f));
    }

    /// <summary>
    /// Callers choose the delay: 0 from Awake and 0.05 s at the end of activation.
    /// </summary>
    IEnumerator RefreshLocks(float delay)
    {
        yield return new WaitForSeconds(delay);

        HideUnlockedOpponents();
        HideUnlockedPlayerBattons();
    }

    void HideUnlockedOpponents()
    {
        // Starts at 1 to skip the heading child. Child i is unlocked when i <= currentLevel + 1:
        // at level 2, children 1 to 3 show no lock and child 4 onward do. Unlike the batton pass,
        // this sets locks both ways, so lowering currentLevel relocks later opponents.
        for (int i = 1; i < opponentHLG.transform.childCount; i++)
        {
            var item = opponentHLG.transform.GetChild(i);
            var lockImage = item.FindChild("LockImage");
            if (lockImage != null)
            {
                if (1 + currentLevel >= i)
                {
                    lockImage.gameObject.SetActive(false);
                }
                else
                {
                    lockImage.gameObject.SetActive(true);
                }
            }
        }
    }

    void HideUnlockedPlayerBattons()
    {
        // Only hides locks of items recorded in UnlockedItems; a lock that is already hidden is
        // never shown again here.
        for (int i = 0; i < batton1VLG.transform.childCount; i++)
        {
            var item = batton1VLG.transform.GetChild(i);
            var lockImage = item.FindChild("LockImage");

            if ((lockImage != null) && AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.name))
            {
                lockImage.gameObject.SetActive(false);
            }
        }
    }

    public void OnPlayButton_Click()
    {
        if (isBackEnabled)
        {
            isBackEnabled = false;

            // Progress is read again from save data because currentLevel is replaced just below by
            // the selected opponent's level.
            var currentRewardLevel = AppManager.saveDataManager.GetChampionshipProgress();

            var item = opponentManager.SelectedItem;
            // Example: selecting child 4 gives level 3. With saved progress 2, that fails the
            // check below and the opponent's lock flashes.
            currentLevel = item.transform.GetSiblingIndex() - 1; // minus 1 because heading container

            if (currentRewardLevel >= currentLevel)
            {
                // The opponent has been reached, but the chosen batton must also be a default one
                // or unlocked.
                if (CanPlay())
                {

                    // Each known opponent name sets both the table skin and player 2. A name not
                    // listed keeps the table and player 2 read from save data or left by a reset.
                    switch (item.name)
                    {
                        case "Miserable Marv":
                            selectedTable = "Basic";
                            selectedPlayer2 = "Miserable Marv";
                            break;

                        case "Cheesy Ace":
                            selectedTable = "Tennis";
                            selectedPlayer2 = "Cheesy Ace";
                            break;

                        case "Caelus":
                            selectedTable = "Space";
                            selectedPlayer2 = "Caelus";
                            break;

                        case "Mighty Marz":
                            selectedTable = "Roman";
                            selectedPlayer2 = "Mighty Marz";
                            break;

                        case "Ima Neverlosen":
                            selectedTable = "Metal";
                            selectedPlayer2 = "Ima Neverlosen";
                            break;

                        case "Tuten Kaboom":
                            selectedTable = "Egypt";
                            selectedPlayer2 = "Tuten Kaboom";
                            break;

                        case "Onna Bugeisha":
                            selectedTable = "Japan";
                            selectedPlayer2 = "Onna Bugeisha";
                            break;

                        case "Iclops":
                            selectedTable = "Ether";
                            selectedPlayer2 = "Iclops";
                            break;

                        case "Chilli Bear":
                            selectedTable = "Fire";
                            selectedPlayer2 = "Chilli Bear";
                            break;

                        case "Ice Cool":
                            selectedTable = "Ice";
                            selectedPlayer2 = "Ice Cool";
                            break;

                        default:
                            break;

                    }

                    // Player 1 is taken from the batton list's current selection, not from the
                    // saved skin.
                    selectedPlayer1 = batton1Manager.SelectedItem.name;

                    // isBackEnabled stays false from here on, so no further taps act while the
                    // Gameplay load runs.
                    AppManager.saveDataManager.SetGameType("Championship");
                    AppManager.saveDataManager.SetTableSkin(selectedTable);
                    AppManager.saveDataManager.SetPlayer1Skin(selectedPlayer1);
                    AppManager.saveDataManager.SetPlayer2Skin(selectedPlayer2);
                    AppManager.saveDataManager.SavePrefs();

                    StartCoroutine( appManager.LoadLevel("Gameplay") );

                }
                else
                {
                    // Input is restored, and the batton's lock flashes only if it is showing, so
                    // tapping Play on a visibly locked batton gives feedback.
                    isBackEnabled = true;

                    // dont allow tap on locked item
                    var lockImage = batton1Manager.SelectedItem.transform.FindChild("LockImage");
                    if ((lockImage != null) && lockImage.gameObject.activeSelf)
                    {
                        StartCoroutine(FlashLockImage(lockImage.gameObject));
                    }
                }
            }
            else
            {
                // The opponent lies beyond saved progress. Input is restored and the opponent's
                // lock flashes if it is visible.
                isBackEnabled = true;

                // dont allow tap on locked item
                var lockImage = item.transform.FindChild("LockImage");
                if ((lockImage != null) && lockImage.gameObject.activeSelf)
                {
                    StartCoroutine(FlashLockImage(lockImage.gameObject));
                }
            }
        }
    }

    public void OnBackButton_Click()
    {
        if (isBackEnabled)
        {
            isBackEnabled = false;

            // The game type is reset to None and saved before the main menu load starts.
            AppManager.saveDataManager.SetGameType("None");
            AppManager.saveDataManager.SavePrefs();

            StartCoroutine( appManager.LoadLevel("MainMenu") );
        }
    }

    /// <summary>
    /// Back stays disabled until the dialog closes: Yes reactivates it, and so does Cancel.
    /// </summary>
    public void OnResetButtonClick()
    {
        isBackEnabled = false;

        confirmDialog.Initialise("Are you sure you wish to reset the championship back to the start?");
    }

    void Batton1Manager_OnItemClicked ()
    {
        // Input stays off while the purchase dialog is open. The tapped name is stored so
        // UnlockBatton can find the item after a purchase.
        isBackEnabled = false;
        selectedPlayer1 = batton1Manager.SelectedItem.name;
        purchaseDialog.Initialise(batton1Manager.SelectedItem);
    }

    private bool CanPlay()
    {
        bool result = false;

        // The two default battons are always playable; any other needs an UnlockedItems entry for
        // its name.
        if (batton1Manager.SelectedItem.name == "P1_batton" || batton1Manager.SelectedItem.name == "P2_batton")
        {
            result = true;
        }
        else
        {
            result = AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(batton1Manager.SelectedItem.name);
        }

        return result;
    }

    void DisplayEndCrownScores()
    {
        // Each opponent child not named Empty gets its own crown coroutine, so all of them run
        // side by side.
        for (int i = 0; i < opponentHLG.transform.childCount; i++)
        {
            var item = opponentHLG.transform.GetChild(i).gameObject;
            if (item != null)
            {
                if (item.name != "Empty")
                {
                    StartCoroutine(HandleEndCrownScore(item));
                }
            }
        }
    }

    /// <summary>
    /// Crowns are cumulative. All three start black; after 0.5 s the first top score whose Name
    /// matches the character colours bronze only for Bronze, bronze and silver for Silver, or all
    /// three for Gold. No match, or an unknown CrownLevel, leaves all three black.
    /// </summary>
    IEnumerator HandleEndCrownScore(GameObject characterGO)
    {
        var bronzeImage = characterGO.transform.FindChild("CrownReward/BronzeImage");
        var silverImage = characterGO.transform.FindChild("CrownReward/SilverImage");
        var goldImage = characterGO.transform.FindChild("CrownReward/GoldImage");

        var wbronzeImage = bronzeImage.GetComponent<Image>();
        var wsilverImage = silverImage.GetComponent<Image>();
        var wgoldImage = goldImage.GetComponent<Image>();

        Color cbronze = new Color32(255, 115, 64, 255);
        Color csilver = Color.white;
        Color cgold = new Color32(255, 224, 71, 255);

        wbronzeImage.color = Color.black;
        wsilverImage.color = Color.black;
        wgoldImage.color = Color.black;

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < AppManager.savePlayManager.savePlayData.TopScoreContainer.TopScores.Count; i++)
        {
            var item = AppManager.savePlayManager.savePlayData.TopScoreContainer.TopScores[i] as TopScoreData;

            if (characterGO.name == item.Name)
            {
                // CrownLevel is stored as a string and compared with the enum member names.
                if (item.CrownLevel == CrownScore.Bronze.ToString())
                {
                    wbronzeImage.color = cbronze;
                }
                else if (item.CrownLevel == CrownScore.Silver.ToString())
                {
                    wbronzeImage.color = cbronze;
                    wsilverImage.color = csilver;
                }
                else if (item.CrownLevel == CrownScore.Gold.ToString())
                {
                    wbronzeImage.color = cbronze;
                    wsilverImage.color = csilver;
                    wgoldImage.color = cgold;
                }
                break;
            }
        }

    }

    /// <summary>
    /// Toggles the lock off and on three times at 0.2 s steps, 1.2 s in all, and always ends active
    /// so the lock stays visible.
    /// </summary>
    IEnumerator FlashLockImage(GameObject lockedImage)
    {
        yield return new WaitForSeconds(0.2f);
        lockedImage.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        lockedImage.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        lockedImage.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        lockedImage.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        lockedImage.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        lockedImage.SetActive(true);
    }

    #region purchase dialog handlers

    /// <summary>
    /// When unlocked is clicked in purchase
    /// </summary>
    void purchaseMenu_OnUnlockedClicked()
    {
        // The dialog closes first. The lock update then waits 0.05 s in a coroutine owned by this
        // component, so it still runs after the dialog is hidden.
        purchaseDialog.CloseForm();

        StartCoroutine(UnlockBatton(0.05f));
    }

    IEnumerator UnlockBatton(float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < batton1VLG.transform.childCount; i++)
        {
            var item = batton1VLG.transform.GetChild(i);
            // Finds the item named selectedPlayer1, which was set when the batton was tapped. The
            // lock hides and the burst plays only if the purchase actually added that name to
            // UnlockedItems; otherwise nothing changes.
            if (item.name == selectedPlayer1)
            {
                var lockImage = item.FindChild("LockImage");
                if ((lockImage != null) && AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.name))
                {
                    lockImage.gameObject.SetActive(false);

                    // Calling Stop before Play restarts the burst from the start, even if an
                    // earlier one is still playing.
                    ps_UnlockBurst.Stop();
                    ps_UnlockBurst.Play();
                }
                break;
            }
        }
    }

    /// <summary>
    /// when back is clicked in purchase
    /// </summary>
    void purchaseMenu_OnBackClicked()
    {
        purchaseDialog.CloseForm();
    }
    #endregion
    #region confirmation dialog handlers

    void confirmDialog_OnYesClicked()
    {
        confirmDialog.CloseForm();

        // GoActivate re-enables input, refocuses the lists and refreshes the opponent locks
        // against the new level 0.
        ResetChampionship();

        StartCoroutine(GoActivate());
    }

    void confirmDialog_OnCancelClicked()
    {
        confirmDialog.CloseForm();
        // Cancel only restores input; progress is left untouched.
        isBackEnabled = true;
    }

    void ResetChampionship()
    {
        // Character indices of -1, zero scores and game type None clear the last-played record.
        lastGamePlayedManager.lastPlayData.Player1Character = -1;
        lastGamePlayedManager.lastPlayData.Player2Character = -1;
        lastGamePlayedManager.lastPlayData.Player1Score = 0;
        lastGamePlayedManager.lastPlayData.Player2Score = 0;
        lastGamePlayedManager.lastPlayData.GameType = "None";

        // Saving then reloading makes the in-memory record match what was stored.
        lastGamePlayedManager.SavePrefs();
        lastGamePlayedManager.LoadPrefs();

        // Progress 0 is saved and save data is reloaded, so table and player 2 come from what was
        // stored and currentLevel reads back 0.
        AppManager.saveDataManager.SetChampionshipProgress(0);
        AppManager.saveDataManager.SavePrefs();

        AppManager.saveDataManager.LoadPrefs();
        selectedTable = AppManager.saveDataManager.GetTableSkin();
        selectedPlayer2 = AppManager.saveDataManager.GetPlayer2Skin();
        currentLevel = AppManager.saveDataManager.GetChampionshipProgress();

        opponentManager.FocusOn(currentLevel);
    }

    #endregion
}
