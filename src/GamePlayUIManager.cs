/*
 * Connects the in-game button panels and the Android back key to the gameplay state machine by
 * turning clicks into `GameTransitions` sent through `gamePlayManager.UpdateFSM`. It also switches
 * which of the two panels is visible, writes the score, countdown and notification `TextMesh`
 * texts, and recolours those texts to match a theme. Unity calls `OnEnable` to hook the panel
 * events, then `Start`, which clears the notifications, shows the game panel and only then arms
 * the back key. `isBackEnabled` is shared between `Update` and the delayed pause coroutine, so one
 * back press produces only one pause.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GamePlayUIManager : MonoBehaviour
{
    /// <summary>
    /// Receives every transition this class raises, and its `gamestate` decides what the Android
    /// back key does in `Update`.
    /// </summary>
    public GamePlayManager gamePlayManager;

    /// <summary>
    /// UI Game Menu panel
    /// </summary>
    public UIGameMenuPanel uiMenuPanel;

    /// <summary>
    /// Raises the pause event and hosts the AI intro, the game-over text and the pause control that
    /// this class delegates to.
    /// </summary>
    public UIGamePanel uiGamePanel;

    /// <summary>
    /// Player1 score
    /// </summary>
    public TextMesh p1Score;

    /// <summary>
    /// Player2 score
    /// </summary>
    public TextMesh p2Score;

    /// <summary>
    /// Player Countdown before the game started
    /// </summary>
    public TextMesh countdownText;

    /// <summary>
    /// Each side's notification text is shown by `SetNotificationText` (both sides at once) and by
    /// `FlashScorer` (only the scoring side).
    /// </summary>
    public TextMesh notificationTextP1;
    public TextMesh notificationTextP2;

    /// <summary>
    /// Character images, looked up by skin name
    /// </summary>
    public GameObject sprites;

    /// <summary>
    /// Starts false and becomes true only at the end of `Start`, so the back key is ignored before
    /// the UI is set up; it is also false during the 0.5 second delay before a back-key pause.
    /// </summary>
    private bool isBackEnabled;

    public bool runningCountdown;

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        // Clears both notifications so no text from the scene is visible before the first message
        // or goal.
        notificationTextP1.text = string.Empty;
        notificationTextP2.text = string.Empty;
        // Hides the menu and shows the game panel, so play begins with only the in-game UI
        // visible.
        DisplayIngameUI();
        isBackEnabled = true;
    }

    private void Update()
    {
        // Checks the Android platform and the key release, so the key is handled once per press;
        // holding the key down does not repeat it.
        if (isBackEnabled && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            // During play, back pauses the game after a short delay; in any other state it acts
            // like the menu's back button.
            if (gamePlayManager.gamestate == GameState.Play)
            {
                //Show in game menu before going back to main menu
                isBackEnabled = false;

                StartCoroutine(RefreshHDBackButton());
            }
            else
            {
                // Outside play, sends the `Back` transition directly, exactly as a click on the
                // menu back button would.
                uiMenu_OnBackClicked();
            }
        }
    }

    private void OnEnable()
    {
        // Subscribed in `OnEnable` and removed in `OnDisable` as matching pairs, so disabling and
        // re-enabling the object never leaves a handler attached twice.
        uiGamePanel.OnPauseClicked += uiGame_OnPauseClicked;
        uiMenuPanel.OnForwardClicked += uiMenu_OnForwardClicked;
        uiMenuPanel.OnBackClicked += uiMenu_OnBackClicked;
        uiMenuPanel.OnRestartClicked += uiMenu_OnRestartClicked;
        uiMenuPanel.OnPlayAdClicked += uiMenu_OnPlayAdClicked;
        uiMenuPanel.OnCollectRewardClicked += uiMenu_OnCollectRewardClicked;
    }

    private void OnDisable()
    {
        uiGamePanel.OnPauseClicked -= uiGame_OnPauseClicked;
        uiMenuPanel.OnForwardClicked -= uiMenu_OnForwardClicked;
        uiMenuPanel.OnBackClicked -= uiMenu_OnBackClicked;
        uiMenuPanel.OnRestartClicked -= uiMenu_OnRestartClicked;
        uiMenuPanel.OnPlayAdClicked -= uiMenu_OnPlayAdClicked;
        uiMenuPanel.OnCollectRewardClicked -= uiMenu_OnCollectRewardClicked;
    }

    /// <summary>
    /// Each menu handler below forwards one button to one state-machine transition or to a
    /// `gamePlayManager` call; this class makes no decision about the result.
    /// </summary>
    private void uiMenu_OnForwardClicked()
    {
        gamePlayManager.UpdateFSM(GameTransitions.Resume);
    }

    private void uiMenu_OnBackClicked()
    {
        gamePlayManager.UpdateFSM(GameTransitions.Back);
    }

    private void uiGame_OnPauseClicked()
    {
        Debug.Log("uiGame_OnPauseClicked");
        gamePlayManager.UpdateFSM(GameTransitions.Pause);
    }

    private void uiMenu_OnRestartClicked()
    {
        // Hides both panels before the `Restart` transition is processed, so neither the menu nor
        // the old game panel stays on screen while the restart is handled.
        HideAll(); //Hide ingame menu
        gamePlayManager.UpdateFSM(GameTransitions.Restart);
    }

    private void uiMenu_OnPlayAdClicked()
    {
        gamePlayManager.PlayAd(true);
    }

    private void uiMenu_OnCollectRewardClicked()
    {
        gamePlayManager.CollectReward();
    }

    /// <summary>
    /// Waits 0.5 seconds, then pauses through the same path as the on-screen pause button; back
    /// input is re-enabled only after the pause has been sent.
    /// </summary>
    private IEnumerator RefreshHDBackButton()
    {
        yield return new WaitForSeconds(0.5f);
        uiGame_OnPauseClicked();
        isBackEnabled = true;
    }

    /// <summary>
    /// Hides in-game menu
    /// </summary>
    public void HideIngameMenu()
    {
        uiMenuPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows in-game menu
    /// </summary>
    public void ShowIngameMenu()
    {
        uiMenuPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Displays in-game menu
    /// </summary>
    internal void DisplayEndgameMenu()
    {
        // Shows only the menu panel, the same way `DisplayIngameMenu` does; whether it holds
        // end-game or pause content depends on which `Setup` call was made before.
        HideAll();
        uiMenuPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passes the scores and character names to the menu panel to fill in its pause view.
    /// </summary>
    internal void SetupPauseMenu(int p1score, int p2score, string char1, string char2)
    {
        uiMenuPanel.SetupPauseMenu(p1score, p2score, char1, char2);
    }

    /// <summary>
    /// Passes the end-of-game result through unchanged; `uiMenuPanel` decides how it is shown.
    /// </summary>
    internal void SetupEndgameMenu(bool isSP, bool isP1Winner, int p1score, int p2score, int ratio, string char1, string char2)
    {
        uiMenuPanel.SetupEndgameMenu(isSP, isP1Winner, p1score, p2score, ratio, char1, char2);
    }

    internal void SetupAIIntro()
    {
        // The saved player-2 skin name must match the name of a child of `sprites` that carries an
        // `Image`; that child's sprite and the name are handed to the game panel.
        string character = AppManager.saveDataManager.GetPlayer2Skin();
        var img = sprites.transform.FindChild(character).GetComponent<Image>();
        uiGamePanel.SetupAIIntro(img.sprite, character);
    }

    internal void HideAIIntro()
    {
        uiGamePanel.HideAIIntro();
    }

    /// <summary>
    /// Hides the ingame UI
    /// </summary>
    public void HideIngameUI()
    {
        uiGamePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the in-game UI
    /// </summary>
    public void ShowIngameUI()
    {
        uiGamePanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Displays in-game menu
    /// </summary>
    internal void DisplayIngameMenu()
    {
        // Hides everything first, so the menu is the only panel active afterwards.
        HideAll();
        ShowIngameMenu();
    }

    /// <summary>
    /// Displays in-game UI
    /// </summary>
    internal void DisplayIngameUI()
    {
        // Called from `Start` as well as by other code; it leaves the game panel as the only
        // active panel.
        HideAll();
        ShowIngameUI();
    }

    /// <summary>
    /// Hides in-game menu and in-game UI
    /// </summary>
    internal void HideAll()
    {
        // Both panels are deactivated through the public helpers, so every `Display` method starts
        // from the same empty state.
        HideIngameMenu();
        HideIngameUI();
    }

    /// <summary>
    /// Maps a character name to the name of its 256 image. Any unlisted name falls back to
    /// `"green_256"`, the same result as `"P1_batton"`; for example `"Cheesy Ace"` gives
    /// `"cheesyace_256"`.
    /// </summary>
    private string GetCharImage(string char1)
    {
        string image = "green_256";
        switch (char1)
        {
            case "P1_batton":
                image = "green_256";
                break;
            case "P2_batton":
                image = "red_256";
                break;
            case "Miserable Marv":
                image = "miserablemarv_256";
                break;
            case "Cheesy Ace":
                image = "cheesyace_256";
                break;
            case "Caelus":
                image = "caelus_256";
                break;
            case "Mighty Marz":
                image = "mightymarz_256";
                break;
            case "Ima Neverlosen":
                image = "imaneverloosen_256";
                break;
            case "Tuten Kaboom":
                image = "tutenkaboom_256";
                break;
            case "Onna Bugeisha":
                image = "onnabugeisha_256";
                break;
            case "Iclops":
                image = "iclops_256";
                break;
            case "Chilli Bear":
                image = "chillibear_256";
                break;
            case "Ice Cool":
                image = "icecool_256";
                break;
        }
        return image;
    }

    /// <summary>
    /// Every listed theme applies one colour to all five texts; an unknown theme hits `default` and
    /// leaves the current colours unchanged.
    /// </summary>
    internal void UpdateThemeChanged(string theme)
    {
        Color col = new Color(0, 0, 0);

        switch (theme)
        {
            case "Basic":
                col = new Color(0.1f, 0.0f, 0.1f);
                // Using `Renderer.material` gives this renderer its own material instance, so only
                // these texts are recoloured and not other objects that share the material.
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Tennis":
                col = new Color(0.0f, 0.0f, 0.3f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Space":
                // Sets a light grey, with alpha defaulting to 1 in the three-argument `Color`
                // constructor, for the `"Space"` theme; the other themes mostly use dark colours.
                col = new Color(0.7f, 0.7f, 0.7f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Roman":
                col = new Color(0.1f, 0.0f, 0.3f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Metal":
                col = new Color(0.4f, 0.8f, 0.0f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Egypt":
                col = new Color(0.1f, 0.1f, 0.5f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Japan":
                col = new Color(0.0f, 0.0f, 0.0f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Ether":
                col = new Color(0.5f, 0.5f, 0.7f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Fire":
                col = new Color(0.7f, 0.7f, 0.9f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            case "Ice":
                col = new Color(0.7f, 0.0f, 0.0f);
                p1Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                p2Score.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP1.GetComponent<Renderer>().material.SetColor("_Color", col);
                notificationTextP2.GetComponent<Renderer>().material.SetColor("_Color", col);
                countdownText.GetComponent<Renderer>().material.SetColor("_Color", col);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Sets the countdown text
    /// </summary>
    /// <param name="txt">Text to be displayed</param>
    public void SetCountdownText(string txt)
    {
        // Needs `TweenScale`, `TweenPosition` and `TweenRotation` on `countdownText`.
        var scaleTransition = countdownText.GetComponent<TweenScale>();
        var posTransition = countdownText.GetComponent<TweenPosition>();
        var rotationTransition = countdownText.GetComponent<TweenRotation>();

        // Resetting before playing forward makes each new value animate from its first frame, even
        // if the previous tween has not finished.
        scaleTransition.ResetToBeginning();
        posTransition.ResetToBeginning();
        rotationTransition.ResetToBeginning();

        scaleTransition.PlayForward();
        posTransition.PlayForward();
        rotationTransition.PlayForward();

        // The text is set in the same frame the tweens restart, so the new value appears together
        // with the restarted animation.
        countdownText.text = txt;
    }

    public void SetNotificationText(string txt)
    {
        // Both sides get the same text, so each player sees the message.
        notificationTextP1.text = txt;
        notificationTextP2.text = txt;
    }

    /// <summary>
    /// Updates score
    /// </summary>
    /// <param name="player1score">Player1 score</param>
    /// <param name="player2score">Player2 score</param>
    /// <param name="player1Scored">Whether Player1 scored</param>
    internal void UpdateScores(int player1score, int player2score, bool player1Scored)
    {
        // If either score text is unassigned, nothing is updated and no flash runs.
        if (p1Score != null && p2Score != null)
        {
            // Joining the empty string with the integer turns the score into its decimal text, for
            // example 3 becomes "3".
            p1Score.text = string.Empty + player1score; //Updates Player1 score
            p2Score.text = string.Empty + player2score; //Updates Player2 score

            // One flash starts per call; two goals in quick succession give two overlapping
            // coroutines on the same renderers.
            StartCoroutine(FlashScorer(player1Scored));
        }
    }

    /// <summary>
    /// Flashes the scorer score
    /// </summary>
    /// <param name="player1Scored">Whether Player1 scored</param>
    /// <returns>Delay</returns>
    private IEnumerator FlashScorer(bool player1Scored)
    {
        // Only the scorer's side flashes: its score and its notification renderer are collected
        // here and toggled together.
        Renderer sr;
        Renderer tr;

        if (player1Scored)
        {
            sr = p1Score.GetComponent<Renderer>();
            tr = notificationTextP1.GetComponent<Renderer>();
            notificationTextP1.text = "Goal!";
        }
        else
        {
            sr = p2Score.GetComponent<Renderer>();
            tr = notificationTextP2.GetComponent<Renderer>();
            notificationTextP2.text = "Goal!";
        }

        // Timeline: at 0s the score is hidden and "Goal!" shown; at 0.2s both are on; at 0.4s both
        // are off; at 0.6s both are on; at 0.8s both are off; at 1.0s both stay on.
        sr.enabled = false;
        tr.enabled = true;

        yield return new WaitForSeconds(0.2f);
        sr.enabled = true;
        tr.enabled = true;

        yield return new WaitForSeconds(0.2f);
        sr.enabled = false;
        tr.enabled = false;

        yield return new WaitForSeconds(0.2f);
        sr.enabled = true;
        tr.enabled = true;

        yield return new WaitForSeconds(0.2f);
        sr.enabled = false;
        tr.enabled = false;

        yield return new WaitForSeconds(0.2f);
        sr.enabled = true;
        tr.enabled = true;

        // After the final step the renderers stay enabled, and only the "Goal!" text is cleared
        // from the scoring side.
        if (player1Scored)
        {
            notificationTextP1.text = string.Empty;
        }
        else
        {
            notificationTextP2.text = string.Empty;
        }
    }

    internal void ResetScores()
    {
        // Uses the same guard as `UpdateScores`; it shows "0" for both players and does not flash.
        if (p1Score != null && p2Score != null)
        {
            p1Score.text = string.Empty + 0;//Updates Player1 score
            p2Score.text = string.Empty + 0;//Updates Player2 score
        }
    }

    internal void SetCrowns(int crowns, bool isAnim, float delay)
    {
        // Passes the crown count, the animation flag and the delay through unchanged to the menu
        // panel.
        uiMenuPanel.SetCrowns(crowns, isAnim, delay);
    }

    internal void ShowGameOverText(bool isP1Winner)
    {
        // The panel's coroutine runs on this component, so it stops if this object is deactivated
        // or destroyed.
        StartCoroutine(uiGamePanel.ShowGameOverText(isP1Winner));
    }

    internal void HidePause()
    {
        // Delegates to the game panel, which handles disabling its pause control.
        uiGamePanel.DisablePause();
    }
}
