/*
 * Runs the duel setup screen, where a table and two battons are picked from three lists, and a
 * Gameplay match starts once all three are free or unlocked. Start loads the saved skins and
 * centres each list on them; OnEnable reactivates without refocusing. Tapping an item opens the
 * shared purchase dialog, and its unlock handler hides the purchased item's lock and plays a
 * burst. isBackEnabled gates the Android back key and the Play and Back buttons, and is cleared
 * while a dialog is open or a scene load is under way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDuelMenu : MonoBehaviour
{
    public UIPurchaseManager purchaseMenu;

    public Text playerGemScore;

    public UIVerticalSelectedItemManager TableManager;
    public UIVerticalSelectedItemManager Batton1Manager;
    public UIVerticalSelectedItemManager Batton2Manager;

    public GameObject TableVLG;
    public GameObject Batton1VLG;
    public GameObject Batton2VLG;

    public ParticleSystem ps_UnlockBurst_P1;
    public ParticleSystem ps_UnlockBurst_P2;
    public ParticleSystem ps_UnlockBurst_Table;

    /// <summary>
    /// Names of the chosen table and battons. They are loaded from save data on the first
    /// activation, updated on each item tap, and written back on Play.
    /// </summary>
    private string SelectedTable;
    private string SelectedPlayer1;
    private string SelectedPlayer2;

    private AppManager appManager;

    private bool isBackEnabled;


    void Awake()
    {
        // Removing before adding keeps one subscription per handler.
        purchaseMenu.OnUnlockedClicked -= purchaseMenu_OnUnlockedClicked;
        purchaseMenu.OnBackClicked -= purchaseMenu_OnBackClicked;

        purchaseMenu.OnUnlockedClicked += purchaseMenu_OnUnlockedClicked;
        purchaseMenu.OnBackClicked += purchaseMenu_OnBackClicked;

        // Locks are hidden for every item already in UnlockedItems on all three lists, after one
        // yield.
        StartCoroutine(RefreshLocks(0f));
    }

    void Start()
    {
        appManager = GameObject.Find("appManager").GetComponent<AppManager>();

        // Passing true makes the first activation also load the saved skins and centre the lists
        // on them.
        StartCoroutine(GoActivate(true));

    }

    void Update()
    {
        if (isBackEnabled)
        {
            if (Application.platform == RuntimePlatform.Android)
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
        // GoActivate(false) keeps the current selections. The three click handlers added here are
        // matched by removals in OnDisable.
        if (AppManager.saveDataManager != null)
        {
            StartCoroutine(GoActivate(false));
        }

        TableManager.OnItemClicked += this.TableManager_OnItemClicked;
        Batton1Manager.OnItemClicked += this.Batton1Manager_OnItemClicked;
        Batton2Manager.OnItemClicked += this.Batton2Manager_OnItemClicked;
    }

    void OnDisable()
    {
        TableManager.OnItemClicked -= this.TableManager_OnItemClicked;
        Batton1Manager.OnItemClicked -= this.Batton1Manager_OnItemClicked;
        Batton2Manager.OnItemClicked -= this.Batton2Manager_OnItemClicked;
    }

    public void OnPlayButton_Click()
    {
        if (isBackEnabled)
        {
            // Cleared first so repeated taps cannot start a second load; it is set again only on
            // the failure path.
            isBackEnabled = false;

            var t = TableManager.SelectedItem;
            var p1 = Batton1Manager.SelectedItem;
            var p2 = Batton2Manager.SelectedItem;

            // Names are copied and saved only when all three selected items pass CanPlay.
            if (CanPlay())
            {
                SelectedTable = t.name;
                SelectedPlayer1 = p1.name;
                SelectedPlayer2 = p2.name;

                AppManager.saveDataManager.SetGameType("Duel Multiple");
                AppManager.saveDataManager.SetTableSkin(SelectedTable);
                AppManager.saveDataManager.SetPlayer1Skin(SelectedPlayer1);
                AppManager.saveDataManager.SetPlayer2Skin(SelectedPlayer2);
                AppManager.saveDataManager.SavePrefs();

                StartCoroutine( appManager.LoadLevel("Gameplay") );
            }
            else
            {
                // Every selected item whose lock is showing flashes; items with hidden locks do
                // not.
                isBackEnabled = true;

                // dont allow tap on locked item
                var lockImage = t.transform.FindChild("LockImage");
                if ((lockImage != null) && lockImage.gameObject.activeSelf)
                {
                    StartCoroutine(FlashLockImage(lockImage.gameObject));
                }

                // dont allow tap on locked item
                lockImage = p1.transform.FindChild("LockImage");
                if ((lockImage != null) && lockImage.gameObject.activeSelf)
                {
                    StartCoroutine(FlashLockImage(lockImage.gameObject));
                }

                // dont allow tap on locked item
                lockImage = p2.transform.FindChild("LockImage");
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

            AppManager.saveDataManager.SetGameType("None");
            AppManager.saveDataManager.SavePrefs();

            StartCoroutine( appManager.LoadLevel("MainMenu") );
        }
    }

    void TableManager_OnItemClicked ()
    {
        // Input is off while the purchase dialog is open. SelectedTable now names the tapped
        // table, which lets UnlockTable find it.
        isBackEnabled = false;

        SelectedTable = TableManager.SelectedItem.name;

        purchaseMenu.Initialise(TableManager.SelectedItem);
    }

    void Batton1Manager_OnItemClicked ()
    {
        isBackEnabled = false;

        SelectedPlayer1 = Batton1Manager.SelectedItem.name;

        purchaseMenu.Initialise(Batton1Manager.SelectedItem);
    }

    void Batton2Manager_OnItemClicked ()
    {
        isBackEnabled = false;

        SelectedPlayer2 = Batton2Manager.SelectedItem.name;

        purchaseMenu.Initialise(Batton2Manager.SelectedItem);
    }

    /// <summary>
    /// After 0.05 s, input is enabled, the purchase overlay is hidden and the gem count is
    /// refreshed. The saved skins are reloaded and each list centred on them only when isRefocus is
    /// true.
    /// </summary>
    IEnumerator GoActivate(bool isRefocus)
    {
        yield return new WaitForSeconds(0.05f);

        isBackEnabled = true;

        // hide overlay
        purchaseMenu.gameObject.SetActive(false);
        playerGemScore.text = AppManager.saveDataManager.saveData.PlayerData.GemCount.ToString();

        if (isRefocus)
        {
            SelectedTable = AppManager.saveDataManager.GetTableSkin();
            SelectedPlayer1 = AppManager.saveDataManager.GetPlayer1Skin();
            SelectedPlayer2 = AppManager.saveDataManager.GetPlayer2Skin();

            OnTableGridReposition();
            OnBatton1GridReposition();
            OnBatton2GridReposition();
        }
    }

    IEnumerator RefreshLocks(float delay)
    {
        yield return new WaitForSeconds(delay);

        HideUnlocked(TableVLG.transform);
        HideUnlocked(Batton1VLG.transform);
        HideUnlocked(Batton2VLG.transform);
    }

    /// <summary>
    /// Only hides locks for names in UnlockedItems; a hidden lock is never shown again here.
    /// </summary>
    void HideUnlocked(Transform container)
    {
        for (int i = 0; i < container.childCount; i++)
        {
            var item = container.GetChild(i);
            var lockImage = item.FindChild("LockImage");

            if ((lockImage != null) && AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.name))
            {
                lockImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the purchase dialog for any given item with input disabled, in the same way as the
    /// list tap handlers.
    /// </summary>
    public void ShowPurchaseDialog(GameObject go)
    {
        isBackEnabled = false;
        purchaseMenu.Initialise(go);
    }

    private void OnTableGridReposition()
    {
        // Centres on the first child whose name matches; if none matches, the list is left
        // unchanged.
        foreach (Transform it in TableVLG.transform)
        {
            if (it.name == SelectedTable)
            {
                TableManager.CentreOn(it.gameObject);
                break;
            }
        }
    }

    private void OnBatton1GridReposition()
    {
        foreach (Transform it in Batton1VLG.transform)
        {
            if (it.name == SelectedPlayer1)
            {
                Batton1Manager.CentreOn(it.gameObject);
                break;
            }
        }
    }

    private void OnBatton2GridReposition()
    {
        foreach (Transform it in Batton2VLG.transform)
        {
            if (it.name == SelectedPlayer2)
            {
                Batton2Manager.CentreOn(it.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Checks table, then player 1, then player 2, stopping at the first failure. Table Basic and
    /// battons P1_batton and P2_batton are always allowed; any other item needs an UnlockedItems
    /// entry. Example: Basic, P1_batton and an unrecorded batton give false at the third step.
    /// </summary>
    private bool CanPlay()
    {
        bool result = false;

        if (TableManager.SelectedItem.name == "Basic")
        {
            result = true;
        }
        else
        {
            result = AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(TableManager.SelectedItem.name);
        }

        if (result)
        {
            result = false;

            if (Batton1Manager.SelectedItem.name == "P1_batton" || Batton1Manager.SelectedItem.name == "P2_batton")
            {
                result = true;
            }
            else
            {
                result = AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(Batton1Manager.SelectedItem.name);
            }
        }

        if (result)
        {
            result = false;

            if (Batton2Manager.SelectedItem.name == "P1_batton" || Batton2Manager.SelectedItem.name == "P2_batton")
            {
                result = true;
            }
            else
            {
                result = AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(Batton2Manager.SelectedItem.name);
            }
        }

        return result;
    }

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
        // isPaddle picks the kind of purchase. Battons are matched by the purchased item's name,
        // and tables by SelectedTable, which was set when the table was tapped. The coroutine is
        // started before CloseForm, but it belongs to this component and runs after its 0.05 s
        // delay.
        if (purchaseMenu.isPaddle)
            StartCoroutine(UnlockBatton(0.05f, purchaseMenu.goSelectedItem.name));        
        else
            StartCoroutine(UnlockTable(0.05f));
        
        purchaseMenu.CloseForm();
    }

    IEnumerator UnlockBatton(float delay, string name)
    {
        yield return new WaitForSeconds(delay);

        // player 1
        for (int i = 0; i < Batton1VLG.transform.childCount; i++)
        {
            var item = Batton1VLG.transform.GetChild(i);
            if (item.name == name)
            {
                var lockImage = item.FindChild("LockImage");
                if ((lockImage != null) && AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.name))
                {
                    lockImage.gameObject.SetActive(false);

                    if (item.name == SelectedPlayer1)
                    {
                        ps_UnlockBurst_P1.Stop();
                        ps_UnlockBurst_P1.Play();
                    }
                }
                break;
            }
        }

        // player 2
        for (int i = 0; i < Batton2VLG.transform.childCount; i++)
        {
            var item = Batton2VLG.transform.GetChild(i);
            if (item.name == name)
            {
                var lockImage = item.FindChild("LockImage");
                if ((lockImage != null) && AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.name))
                {
                    lockImage.gameObject.SetActive(false);

                    if (item.name == SelectedPlayer2)
                    {
                        ps_UnlockBurst_P2.Stop();
                        ps_UnlockBurst_P2.Play();
                    }
                }
                break;
            }
        }

    }

    /// <summary>
    /// As with battons, the lock hides and the burst plays only if the table's name is now in
    /// UnlockedItems.
    /// </summary>
    IEnumerator UnlockTable(float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < TableVLG.transform.childCount; i++)
        {
            var item = TableVLG.transform.GetChild(i);
            if (item.name == SelectedTable)
            {
                var lockImage = item.FindChild("LockImage");
                if ((lockImage != null) && AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.name))
                {
                    lockImage.gameObject.SetActive(false);

                    ps_UnlockBurst_Table.Stop();
                    ps_UnlockBurst_Table.Play();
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
        // Closes the dialog without unlocking anything.
        purchaseMenu.CloseForm();
    }
    #endregion

}
