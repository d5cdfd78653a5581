using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Builds the challenge list and handles crown collection and the rewarded ad. The ad challenge is
/// found by the name of Challenges.Ad.
/// </summary>
public class UIChallengeManager : MonoBehaviour
{
    public VerticalLayoutGroup vlgChallenges;
    public Text playerGemScore;
    public GameObject playerCrowns;

    public ParticleSystem ps_CrownBurst;

    AppManager appManager;
    GameObject challengeItemPrefab;
    bool isBackEnabled;
    CanvasGroup adCanvasGroup;
    Button adPlayButton;

    /// <summary>
    /// Blocks a second ad request until the current ad has finished or has been refused.
    /// </summary>
    bool isAdReady = true;
    // Use this for initialization
    void Start()
    {
        // Clears any placeholder items from the layout before the list is built from save data.
        vlgChallenges.transform.Clear();
        appManager = GameObject.Find("appManager").GetComponent<AppManager>();
        challengeItemPrefab = Resources.Load("AirHockey/Prefabs/UI/ChallengeItem") as GameObject;
        StartCoroutine(CreateUIList());
    }

    void Update()
    {
        //If you pressed the Android Back Button (ESC)
        if (isBackEnabled && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            //Go back to main menu
            BackButtonClicked();
            return;
        }

        // The ad button is only set once the list has been built. Until then, the per-frame
        // readiness check is skipped.
        if (adPlayButton != null)
        {
            // The ad button is greyed out and made non-interactive every frame while no ad is
            // ready.
            if (Advertisement.IsReady())
            {
                adCanvasGroup.interactable = true;
                adCanvasGroup.alpha = 1;
            }
            else
            {
                adCanvasGroup.interactable = false;
                adCanvasGroup.alpha = 0.5f;
            }

        }
    }

    /// <summary>
    /// On collect button click
    /// </summary>
    public void Collect_Click(Button collectButton)
    {
        //Get clicked challenge name
        var data = AppManager.saveDataManager.saveData.ChallengeContainer.GetItemByName(collectButton.transform.parent.name);
 
        //Add gem to player gem count and add challenges to collected and acheived challenges
        AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData(data);
        AppManager.saveDataManager.saveData.CollectedChallenges.AddItemData(data);
        // Crowns move from the uncollected count to the owned count.
        AppManager.saveDataManager.saveData.PlayerData.GemCount += data.GemCost;
        AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount -= data.GemCost;

        // The uncollected count is clamped so it never goes below zero. For example, with 2
        // uncollected and a cost of 5 it would reach -3 and is reset to 0.
        if (AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount < 0)
            AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount = 0;

        StartCoroutine(GrowShrinkPlayerCrown(0.1f));

        playerGemScore.text = AppManager.saveDataManager.saveData.PlayerData.GemCount.ToString();
        // Progress is saved straight away, so the collected crowns survive if the app quits now.
        AppManager.saveDataManager.SavePrefs();

        //Check if this challenge is completed multiple times, if so it means this is tied to ads, just disable the collect button
        if (data.Type == "Multiple")
        {
            collectButton.gameObject.SetActive(false);
            adPlayButton.gameObject.SetActive(true);
        }
        else //Replace it with done symbol
        {
            //Clear events
            collectButton.onClick.RemoveAllListeners();
            collectButton.gameObject.SetActive(false);

            //Show done image
            var doneImg = collectButton.transform.parent.FindChild("DoneImage").GetComponent<Image>();
            doneImg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// On play ad button clicked
    /// </summary>
    public void Play_Click()
    {
        // Ignores clicks while an ad is being shown.
        if(isAdReady)
        {
            isAdReady = false;
            PlayAd();
        }
    }

    /// <summary>
    /// On back button clicked
    /// </summary>
    public void BackButtonClicked()
    {
        // Back is disabled first, so the level load cannot start twice.
        isBackEnabled = false;

        //Reset game type when leaving challenge mode
        AppManager.saveDataManager.SetGameType("None");
        AppManager.saveDataManager.SavePrefs();

        //Go back to main menu
        StartCoroutine(appManager.LoadLevel("MainMenu"));
    }

    /// <summary>
    /// Create a list of challenges for the player
    /// </summary>
    public IEnumerator CreateUIList()
    {
        //Get lists of challenges
        ArrayList acheivedChallenges = new ArrayList();
        ArrayList activeChallenges = new ArrayList();
        ArrayList collectedChallenges = new ArrayList();

        for (int i = 0; i < AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray.Length; i++)
        {

            //Get ad first to display at the top of the list
            if (AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].Name == Challenges.Ad.ToString())
            {
                acheivedChallenges.Add(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i]);
                continue;
            }

            //Check if item exists in acheived saved data
            if (AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GUID))
            {
                //Check if item exists in collected saved data
                if (AppManager.saveDataManager.saveData.CollectedChallenges.ContainsItemData(
                    AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GUID))
                {
                    //It exists in both acheived list and collected list, so put it into collected list
                    collectedChallenges.Add(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i]);
                }
                else
                {
                    //It only exists in acheived list, so put it into acheived list
                    acheivedChallenges.Add(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i]);
                }
            }
            else
            {
                //It does not exist in any, so it must be in active challenges
                activeChallenges.Add(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i]);
            }
        }

        AddArrayToList(challengeItemPrefab, acheivedChallenges);
        AddArrayToList(challengeItemPrefab, activeChallenges);
        AddArrayToList(challengeItemPrefab, collectedChallenges);

        RefreshUIList();

        // Everything is built in the first frame. The yield only ends the coroutine after the
        // frame.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Add list of challenges to UI List
    /// </summary>
    /// <param name="ciPrefab"></param>
    /// <param name="array"></param>
    private void AddArrayToList(GameObject ciPrefab, ArrayList array)
    {
        for (int i = 0; i < array.Count; i++)
        {
            //Create UI item at runtime
            GameObject UIItem = (GameObject)Instantiate(ciPrefab);
            //Put item in Vertical List
            UIItem.transform.SetParent(vlgChallenges.transform);

            RectTransform UIRectItem = UIItem.GetComponent<RectTransform>();
            // Scale and position are reset after reparenting, since SetParent without a flag keeps
            // the world transform.
            UIRectItem.localScale = Vector3.one;
            UIRectItem.localPosition = Vector3.zero;

            //Set name
            ChallengeData gameItem = array[i] as ChallengeData;
            UIItem.name = gameItem.Name;

            var desc = UIItem.transform.FindChild("Description").GetComponent<Text>();
            desc.text = gameItem.Description;

            //Set the cost
            Button colbutton = UIItem.transform.FindChild("CollectButton").GetComponent<Button>();
            var crownCost = colbutton.transform.FindChild("CrownPanel/Text").GetComponent<Text>();
            crownCost.text = gameItem.GemCost.ToString();
            // The lambda captures this item's own button, so each listener collects the right
            // challenge.
            colbutton.onClick.AddListener(() => { Collect_Click(colbutton); });

            Button pbutton = UIItem.transform.FindChild("PlayButton").GetComponent<Button>();

            // Removes extra button and flags ad reward UI for use in updates
            if (gameItem.Name==Challenges.Ad.ToString())
            {
                // Only one ad item is expected. If more than one exists, the last one becomes the
                // button checked in Update.
                adPlayButton = pbutton;
                adCanvasGroup = pbutton.GetComponent<CanvasGroup>();
                pbutton.onClick.AddListener(() => { Play_Click(); });
            }
            else
                pbutton.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Refreshes the challenges list in the UI
    /// Disables if its already done
    /// </summary>
    private void RefreshUIList()
    {
        // Back is only enabled once the list has been drawn.
        isBackEnabled = true;

        Debug.Log("Refresh challenge list");
        //Update gem count
        playerGemScore.text = AppManager.saveDataManager.saveData.PlayerData.GemCount.ToString();
        //Iterate through list of challenges
        for (int i = 0; i < AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray.Length; i++)
        {
            //Get current challenge
            var ci = AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i];
            //Iterate through all children inside vertical layout group
            for (int j = 0; j < vlgChallenges.transform.childCount; j++)
            {
                //Save current child to gameobject
                GameObject go = vlgChallenges.transform.GetChild(j).gameObject;
                //Check if it matches the selected challenge, if its matched
                if (go.name == ci.Name)
                {
                    //Get reference to done image, collect button
                    var doneImg = go.transform.FindChild("DoneImage").GetComponent<Image>();
                    var colButton = go.transform.FindChild("CollectButton").GetComponent<Button>();
                    var colCanvas = colButton.GetComponent<CanvasGroup>();

                    var playButton = go.transform.FindChild("PlayButton").GetComponent<Button>();


                    //Special handling for ads
                    if (ci.Name == Challenges.Ad.ToString())
                    {
                        if (Advertisement.IsReady())
                        {
                            adCanvasGroup.interactable = true;
                            adCanvasGroup.alpha = 1;
                        }
                        else
                        {
                            adCanvasGroup.interactable = false;
                            adCanvasGroup.alpha = 0.5f;
                        }

                        doneImg.gameObject.SetActive(false);

                        // The ad entry's state is tracked by name rather than GUID.
                        if (AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].Name))
                        {
                            if (AppManager.saveDataManager.saveData.CollectedChallenges.ContainsItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].Name))
                            {
                                colButton.gameObject.SetActive(false);
                                playButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                colButton.gameObject.SetActive(true);
                                playButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            colButton.gameObject.SetActive(false);
                            playButton.gameObject.SetActive(true);
                        }

                    }
                    else
                    {
                        playButton.gameObject.SetActive(false);
                        doneImg.gameObject.SetActive(false);

                        //Check if its inside the saved finished data
                        if (AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GUID))
                        {
                            //Check if its inside the collected data
                            if (AppManager.saveDataManager.saveData.CollectedChallenges.ContainsItemData(
                                AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GUID))
                            {
                                //Player has already collected, hide collect button and show done image
                                colButton.gameObject.SetActive(false);
                                doneImg.gameObject.SetActive(true);
                            }
                            else
                            {
                                //Player has not collected yet, show collect button
                                colCanvas.interactable = true;
                                colCanvas.alpha = 1;
                            }

                        }
                        else
                        {
                            colCanvas.interactable = false;
                            colCanvas.alpha = 0.5f;
                        }
                    }

                    // Only the first item with a matching name is updated.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Runs only when the ad was watched to the end. It adds the ad reward to the uncollected
    /// crowns, marks the challenge achieved but not yet collected, and shows the collect button.
    /// </summary>
    private void AwardAdCrowns()
    {
        adPlayButton.gameObject.SetActive(false);
        var go = adPlayButton.transform.parent.gameObject;
        Button colButton = go.transform.FindChild("CollectButton").GetComponent<Button>();
        colButton.gameObject.SetActive(true);
        colButton.interactable = true;
        
        //Find the ad challenge in the saved data
        for (int i = 0; i < AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray.Length; i++)
        {
            if (AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].Name == Challenges.Ad.ToString())
            {
                AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount += AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GemCost;
                AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i]);
                AppManager.saveDataManager.saveData.CollectedChallenges.RemoveItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GUID);
                
                AppManager.saveDataManager.SavePrefs();
                break;
            }
        }
    }

    private IEnumerator GrowShrinkPlayerCrown(float delay)
    {
        var tweenScale = playerCrowns.GetComponent<TweenScale>();

        // The tween length comes from the delay, so the grow finishes just as the shrink starts.
        tweenScale.delay = 0;
        tweenScale.from = Vector3.one;
        tweenScale.to = new Vector3(1.5f, 1.5f, 1);
        tweenScale.duration = delay;
        tweenScale.PlayForward();

        // The particles are stopped before playing, so a quick second collect restarts the burst.
        ps_CrownBurst.Stop();
        ps_CrownBurst.Play();

        yield return new WaitForSeconds(delay);

        tweenScale.PlayReverse();
    }

    bool PlayAd()
    {
        // When no ad is ready, the flag is reset at once so the button stays usable.
        if (Advertisement.IsReady())
        {        
            ShowOptions options = new ShowOptions();
            options.resultCallback = (result) =>
            {
                if (result == ShowResult.Finished)
                    AwardAdCrowns();
                isAdReady = true;
            };
            // A null placement uses the SDK's default placement.
            Advertisement.Show(null, options);
            return true;
        }
        else
        {
            isAdReady = true;
            return false;
        }
    }
}
