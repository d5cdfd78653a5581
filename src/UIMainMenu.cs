/*
 * Controls the main menu. It resets time scale and orientation, sends each menu button to a scene
 * load through AppManager, and opens external pages. Refocus grants a one-time challenge reward,
 * recomputes uncollected gems from achieved versus collected challenges, updates both gem labels,
 * and sparkles and pulses the crown panel when gems are waiting. Android's Escape key quits, but
 * only once Refocus has enabled it after half a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
	public GameObject crownPanel;
	public Text playerGemsLabel;
	public Text uncollectedGemsLabel;
	public ParticleSystem ps_Sparkle;

	private AppManager appManager;
	private bool isBackEnabled = false;

	void Awake()
	{
		// WaitForSeconds runs on scaled time, so a time scale of zero would stall this scene's
		// coroutines.
		Time.timeScale = 1.0f;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}

	// Use this for initialization
	void Start ()
	{
		appManager = GameObject.Find("appManager").GetComponent<AppManager>();

		Refocus ();
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isBackEnabled)
			return;

		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				this.OnQuitButton_Click();
				return;
			}
		}
	}	
	public void OnChampionshipMenu_Click()
	{
		ps_Sparkle.Stop();
		StartCoroutine(appManager.LoadLevel("ChampionshipMenu"));
	}

	public void OnDuelMenu_Click()
	{
		ps_Sparkle.Stop();
		StartCoroutine(appManager.LoadLevel("DuelMenu"));
	}

	public void OnChallengeMenu_Click()
	{
		ps_Sparkle.Stop();
		StartCoroutine(appManager.LoadLevel("ChallengeMenu"));
	}

	public void OnOurGamesMenu_Click()
	{
		ps_Sparkle.Stop();
		StartCoroutine(appManager.LoadLevel("OurGames"));
	}

	public void OnHelp_Click()
	{
		ps_Sparkle.Stop();
		StartCoroutine(appManager.LoadLevel("HelpMenu"));
	}

	public void OnSettings_Click()
	{
		ps_Sparkle.Stop();
		// Disables the Escape handler before leaving for settings; the other menu buttons leave it
		// as it is.
		isBackEnabled = false;
		StartCoroutine(appManager.LoadLevel("SettingsMenu"));
	}

	public void OnAldatroWebsite_Click()
	{
		Application.OpenURL("http://www.gamestudio.example/Games/index.html");
	}

	public void OnFacebook_Click()
	{
		Application.OpenURL("https://www.facebook.com/pages/Example-Game/000000000000000");
	}

	public void OnTwitter_Click()
	{
		Application.OpenURL("https://twitter.com/ExampleStudioGames");
	}
	
	public void OnGPlus_Click()
	{
		Application.OpenURL("http://plus.google.com/b/000000000000000000000/000000000000000000000/posts");
	}

	public void OnQuitButton_Click()
	{
		isBackEnabled = false;
		Application.Quit();
	}

	IEnumerator SetupUIPanel()
	{
		yield return new WaitForSeconds(0.5f);
		isBackEnabled = true;
	}

	public void Refocus()
	{
		// Grants the ThankYou challenge once: only when it is neither collected nor achieved is it
		// added to the achieved list, with its gem cost added to the uncollected count.
		if (!AppManager.saveDataManager.saveData.CollectedChallenges.ContainsItemData (Challenges.ThankYou.ToString ()))
		{
			if (!AppManager.saveDataManager.saveData.AcheivedChallenges.ContainsItemData (Challenges.ThankYou.ToString ()))
			{				
				for (int i = 0; i < AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray.Length; i++)
				{
					if (AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].Name == Challenges.ThankYou.ToString())
					{
						AppManager.saveDataManager.saveData.AcheivedChallenges.AddItemData(AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i]);
						AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount += AppManager.saveDataManager.saveData.ChallengeContainer.ChallengeArray[i].GemCost;
						break;
					}
				}
			}
		}

		// Recomputes the uncollected total as the gem cost of every achieved challenge whose GUID
		// is absent from the collected list, then overwrites the stored count with it. For
		// example, achieved costs of 5, 10 and 20, with the 10 collected, give 25.
		if (AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount > 0)
		{
			int totalUncollected = 0;
			

			for(int i = 0; i < AppManager.saveDataManager.saveData.AcheivedChallenges.Items.Count; i++)
			{
				bool isCollected = false;
				
				ItemData acheivedItem = AppManager.saveDataManager.saveData.AcheivedChallenges.Items[i] as ItemData;
				
				for (int j = 0; j < AppManager.saveDataManager.saveData.CollectedChallenges.Items.Count; j++)
				{
					ItemData collectedItem = AppManager.saveDataManager.saveData.CollectedChallenges.Items[j] as ItemData;
					
					if (acheivedItem.GUID == collectedItem.GUID)
					{
						isCollected = true;
						break;
					}	
				}
				
				if (!isCollected)
				{
				    totalUncollected += acheivedItem.GemCost;
				}			
			}
		
			if (AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount != totalUncollected)
			{
				AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount = totalUncollected;
			}

			uncollectedGemsLabel.transform.parent.gameObject.SetActive(true);
			uncollectedGemsLabel.text = AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount.ToString();
		}
		else
		{
			uncollectedGemsLabel.transform.parent.gameObject.SetActive(false);
			uncollectedGemsLabel.text = string.Empty;
		}
		
		playerGemsLabel.text = AppManager.saveDataManager.saveData.PlayerData.GemCount.ToString();

		// Reads the recomputed count, so a total corrected to zero above stops the sparkle even
		// though the label is already shown.
		if (AppManager.saveDataManager.saveData.PlayerData.UncollectedGemCount > 0)
		{
			ps_Sparkle.Stop();
			ps_Sparkle.Play();

			StartCoroutine(AnimCrown());
		}
		else
		{
			ps_Sparkle.Stop();
			TweenScale tscale = crownPanel.GetComponent<TweenScale>();

			if (tscale != null)
				tscale.enabled = false;
		}
		
		// The Escape handler is enabled 0.5 s after each Refocus call.
		StartCoroutine(SetupUIPanel());
	}

	IEnumerator AnimCrown()
	{
		float delay = 1.0f;

		TweenScale tscale = crownPanel.GetComponent<TweenScale>();
		
		if (tscale != null)
		{
			// just do this 25 times
			for (int i = 0; i < 25; i++)
			{
				tscale.enabled = true;
				tscale.method = UITweener.Method.EaseIn;
				
				tscale.delay = 0.0f;
				tscale.from = Vector3.one;
				tscale.to = new Vector3(1.05f, 1.05f, 1.0f);
				tscale.duration = delay;
				tscale.PlayForward ();
				
				yield return new WaitForSeconds (delay);

				tscale.method = UITweener.Method.EaseOut;
				tscale.PlayReverse();
				
				yield return new WaitForSeconds (delay);
			}
		}
	}

	private void TweenCamera(Vector3 toPosition)
	{
	}
}
