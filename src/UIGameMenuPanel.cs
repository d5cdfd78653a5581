/*
 * Drives the in-game menu panel, which serves both as the pause screen and as the end-of-game
 * screen, filling player portraits, scores, cups and crown widgets from the arguments it is given.
 * Button click handlers only raise C# events, so whatever subscribes decides what forward, back,
 * restart, ad and reward clicks do. After a single-player win, SetupEndgameMenu starts
 * HandleCrownScore. That coroutine reveals bronze, silver and gold crowns in half-second steps
 * based on the ratio, then records the best ratio and crown level in the top-score list and saves.
 * SetCrowns writes the crown count and can pulse the crown icon through GrowShrinkPlayerCrown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIGameMenuPanel : MonoBehaviour
{
	// Events - Handlers
	public delegate void ForwardClicked();
	/// <summary>
	/// Each click event is raised only when at least one handler is subscribed; with none, the
	/// click does nothing.
	/// </summary>
	public event ForwardClicked OnForwardClicked;

	public delegate void BackClicked();
	public event BackClicked OnBackClicked;

	public delegate void RestartClicked();
	public event RestartClicked OnRestartClicked;

	public delegate void PlayAdClicked();
	public event PlayAdClicked OnPlayAdClicked;

	public delegate void CollectRewardClicked();
	public event CollectRewardClicked OnCollectRewardClicked;

	/// <summary>
	/// Holds one child per character, looked up by the character name passed to the setup methods;
	/// that child's Image supplies the portrait sprite.
	/// </summary>
	public GameObject sprites;
	public Image p1Image;
	public Image p1CupImage;
	public Text p1ScoreLabel;
	public Image p2Image;
	public Image p2CupImage;
	public Text p2ScoreLabel;

	public Text speechBubble_EOGLabel;
	public Text centreLabel;

	public GameObject crownRewardButton;
	public GameObject playerCrowns;

	public Button continuebutton;
	public Button backbutton;
	public Button collectButton;
	public Button restartButton;

	public ParticleSystem ps_CollectSparkle_Bronze;
	public ParticleSystem ps_CollectSparkle_Silver;
	public ParticleSystem ps_CollectSparkle_Gold;
	public ParticleSystem ps_CrownBurst;

	private void Disable()
	{
		if (ps_CollectSparkle_Bronze != null)
			ps_CollectSparkle_Bronze.Stop();

		if (ps_CollectSparkle_Silver != null)
			ps_CollectSparkle_Silver.Stop();

		if (ps_CollectSparkle_Gold != null)
			ps_CollectSparkle_Gold.Stop();
	}

	public void OnForward_Click()
	{
		if (OnForwardClicked != null)
			OnForwardClicked();
	}

	public void OnBack_Click()
	{
		if (OnBackClicked != null)
			OnBackClicked();
	}

	public void OnRestart_Click()
	{
		if (OnRestartClicked != null)
			OnRestartClicked();
	}

	public void OnPlayAd_Click()
	{
		if (OnPlayAdClicked != null)
			OnPlayAdClicked();
	}

	public void OnCollectReward_Click()
	{
		// Stops the three sparkles started by HandleCrownScore before subscribers get the reward,
		// then hides the collect button so it can't be pressed again.
		ps_CollectSparkle_Bronze.Stop();
		ps_CollectSparkle_Silver.Stop();
		ps_CollectSparkle_Gold.Stop();

		if (OnCollectRewardClicked != null)
			OnCollectRewardClicked();

		collectButton.gameObject.SetActive(false);
	}

	internal void SetupPauseMenu(int p1score, int p2score, string char1, string char2)
	{
		// Sort out the images
		Image characterImage;
		// FindChild returns null when no child has that name, and the GetComponent call on it then
		// throws, so char1 and char2 must match child names under sprites.
		characterImage = (sprites.transform.FindChild(char1).GetComponent<Image>());
		p1Image.sprite = characterImage.sprite;

		characterImage = sprites.transform.FindChild(char2).GetComponent<Image>();
		p2Image.sprite = characterImage.sprite;


		// Pause state shows back and restart, and hides the cups, crowns, collect button and
		// end-of-game speech bubble.
		backbutton.gameObject.SetActive(true);
		p1CupImage.gameObject.SetActive(false);
		p2CupImage.gameObject.SetActive(false);

		p1ScoreLabel.text = (p1score).ToString();
		p2ScoreLabel.text = (p2score).ToString();
		centreLabel.text = "Paused";

		crownRewardButton.gameObject.SetActive(false);
		playerCrowns.gameObject.SetActive(false);

		collectButton.gameObject.SetActive(false);

		speechBubble_EOGLabel.transform.parent.gameObject.SetActive(false);

		restartButton.gameObject.SetActive(true);
	}

	internal void SetupEndgameMenu(bool isSP, bool isP1Winner, int p1score, int p2score, int ratio, string char1, string char2)
	{
		// Sort out the images;
		Image characterImage;
		characterImage = (sprites.transform.FindChild(char1).GetComponent<Image>());
		p1Image.sprite = characterImage.sprite;

		characterImage = sprites.transform.FindChild(char2).GetComponent<Image>();
		p2Image.sprite = characterImage.sprite;


		// Exactly one cup is shown, on the winner's side.
		p1CupImage.gameObject.SetActive(isP1Winner);
		p2CupImage.gameObject.SetActive(!isP1Winner);

		p1ScoreLabel.text = (p1score).ToString();
		p2ScoreLabel.text = (p2score).ToString();
		centreLabel.text = (isP1Winner) ? "Winner!" : "You Lost!";

		backbutton.gameObject.SetActive(false);

		// Only single-player games show the opponent's speech bubble and can award crowns; other
		// modes just show the stored crown total through SetCrowns.
		if (isSP)
		{
			if (isP1Winner)
			{
				crownRewardButton.SetActive(true);
				playerCrowns.gameObject.SetActive(true);

				// On a win, continue and restart stay hidden while HandleCrownScore plays.
				continuebutton.gameObject.SetActive(false);
				restartButton.gameObject.SetActive(false);

				Transform crownPanel = crownRewardButton.transform.FindChild("CrownReward");

				StartCoroutine(HandleCrownScore(crownPanel, ratio, AppManager.saveDataManager.saveData.PlayerData.GemCount, char2));
			}
			else
			{
				crownRewardButton.gameObject.SetActive(false);
				playerCrowns.gameObject.SetActive(false);

				collectButton.gameObject.SetActive(false);

				restartButton.gameObject.SetActive(true);

				// SetCrowns also reactivates the continue button.
				SetCrowns(AppManager.saveDataManager.saveData.PlayerData.GemCount, false, 0.0f);
			}

			speechBubble_EOGLabel.transform.parent.gameObject.SetActive(true);
			speechBubble_EOGLabel.text = AppManager.saveDataManager.GetP2Speech(!isP1Winner);
		}
		else
		{
			crownRewardButton.gameObject.SetActive(false);
			playerCrowns.gameObject.SetActive(false);

			collectButton.gameObject.SetActive(false);

			restartButton.gameObject.SetActive(true);

			speechBubble_EOGLabel.transform.parent.gameObject.SetActive(false);

			SetCrowns(AppManager.saveDataManager.saveData.PlayerData.GemCount, false, 0.0f);
		}
	}

	IEnumerator HandleCrownScore(Transform crownPanel, int ratio, int gemCount, string charName)
	{
		Transform bronzeImage = crownPanel.FindChild("BronzeImage");
		Transform silverImage = crownPanel.FindChild("SilverImage");
		Transform goldImage = crownPanel.FindChild("GoldImage");

		Image wb = bronzeImage.GetComponent<Image>();
		Image ws = silverImage.GetComponent<Image>();
		Image wg = goldImage.GetComponent<Image>();

		// Each crown takes one of these colours when revealed; all three start black, so unearned
		// crowns appear as silhouettes.
		Color cbronze = new Color32(255, 115, 64, 255);
		Color csilver = Color.white;
		Color cgold = new Color32(255, 224, 71, 255);

		// set to black
		wb.color = Color.black;
		ws.color = Color.black;
		wg.color = Color.black;

		yield return new WaitForSeconds(0.5f);

		// The ratio sets how many crowns light up: a ratio up to 2 gives bronze, 3 to 6 adds
		// silver, and above 6 adds gold. For example, ratio 5 lights bronze, waits 0.5 s, then
		// lights silver. Each sparkle is stopped before Play so that it restarts from the
		// beginning.
		if (ratio <= 2)
		{
			wb.color = cbronze;

			ps_CollectSparkle_Bronze.Stop();
			ps_CollectSparkle_Bronze.Play();
		}
		else if (ratio <= 6)
		{
			wb.color = cbronze;

			ps_CollectSparkle_Bronze.Stop();
			ps_CollectSparkle_Bronze.Play();

			yield return new WaitForSeconds(0.5f);

			ws.color = csilver;

			ps_CollectSparkle_Silver.Stop();
			ps_CollectSparkle_Silver.Play();
		}
		else
		{
			wb.color = cbronze;

			ps_CollectSparkle_Bronze.Stop();
			ps_CollectSparkle_Bronze.Play();

			yield return new WaitForSeconds(0.5f);

			ws.color = csilver;

			ps_CollectSparkle_Silver.Stop();
			ps_CollectSparkle_Silver.Play();

			yield return new WaitForSeconds(0.5f);

			wg.color = cgold;

			ps_CollectSparkle_Gold.Stop();
			ps_CollectSparkle_Gold.Play();
		}

		yield return new WaitForSeconds(0.5f);

		// Finds the first top-score entry whose name equals the current player 2 skin. That
		// entry's ratio and crown level are replaced only when the new ratio is higher, using the
		// same thresholds as the reveal, and the loop stops at that entry either way.
		for (int i = 0; i < AppManager.savePlayManager.savePlayData.TopScoreContainer.TopScores.Count; i++)
		{
			TopScoreData top = AppManager.savePlayManager.savePlayData.TopScoreContainer.TopScores[i] as TopScoreData;

			if (AppManager.saveDataManager.GetPlayer2Skin() == top.Name)
			{

				if (ratio > top.Ratio)
				{
					top.Ratio = ratio;

					if (ratio <= 2)
					{
						top.CrownLevel = CrownScore.Bronze.ToString();
					}
					else if (ratio <= 6)
					{
						top.CrownLevel = CrownScore.Silver.ToString();
					}
					else
					{
						top.CrownLevel = CrownScore.Gold.ToString();
					}
				}
				break;
			}
		}

		// Saving happens even when no entry was found or changed.
		AppManager.savePlayManager.SavePrefs();
	}

	internal void SetCrowns(int crowns, bool isAnim, float delay)
	{
		Text crownLabel = playerCrowns.transform.FindChild("Text").GetComponent<Text>();
		crownLabel.text = crowns.ToString();

		if (isAnim)
		{
			// The pulse runs as a coroutine, so SetCrowns returns before the animation ends.
			StartCoroutine(GrowShrinkPlayerCrown(delay));
		}

		continuebutton.gameObject.SetActive(true);
	}

	IEnumerator GrowShrinkPlayerCrown(float delay)
	{
		// Scales the crown from 1 up to 1.5 over delay seconds together with a burst, then plays
		// the same tween back to its start.
		TweenScale tweenScale = playerCrowns.GetComponent<TweenScale>();

		tweenScale.delay = 0.0f;
		tweenScale.from = Vector3.one;
		tweenScale.to = new Vector3(1.5f, 1.5f, 1.0f);
		tweenScale.duration = delay;
		tweenScale.PlayForward();

		ps_CrownBurst.Stop();
		ps_CrownBurst.Play();

		yield return new WaitForSeconds(delay);

		tweenScale.PlayReverse();
	}
}
