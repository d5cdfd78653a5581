/*
 * Shows one shop item and lets the player unlock it with gems. Initialise hides the parent menu,
 * shows this panel and calls SetupItemUI, which fills in the item's details. Initialise then hides
 * the unlock button and padlock for owned items and dims the button when gems are short. Unlocking
 * spends gems, saves, reshows the parent menu and raises OnUnlockedClicked. Back reshows the
 * parent menu and raises OnBackClicked, and CloseForm hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements; 

public class UIPurchaseManager : MonoBehaviour {


	public delegate void BackClicked();

	public event BackClicked OnBackClicked;

	public delegate void UnlockedClicked();

	public event UnlockedClicked OnUnlockedClicked;

	public GameObject parentMenu;
	public GameObject nameLabel;
	public GameObject descriptionLabel;
	public GameObject costLabel;
	public GameObject sprite;
	public Text playerGemScore;
	public GameObject unlockButton;
	public Image padlockImage;
	public GameObject goSelectedItem;

	private ItemData item;
	public bool isPaddle = true;
	/// <summary>
	/// Set true only at the end of SetupItemUI and false in CloseForm, so Escape is ignored until
	/// an item has been shown.
	/// </summary>
	private bool isBackEnabled;

	void Start () {
	   
	}

	void Update () {


		if(!isBackEnabled)
		{
			return;
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				OnBack_Click();
				return;
			}
		}
	}

	public void Initialise(GameObject goItem)
	{
		parentMenu.SetActive(false);
		this.gameObject.SetActive(true);
		goSelectedItem = goItem;
		playerGemScore.text = AppManager.saveDataManager.saveData.PlayerData.GemCount.ToString();
		// Must run before the ownership check below, because it assigns item.
		SetupItemUI();
		if(AppManager.saveDataManager.saveData.UnlockedItems.ContainsItemData(item.GUID))
		{
			unlockButton.SetActive(false);
			padlockImage.gameObject.SetActive(false);
		}
		else
		{
			unlockButton.SetActive(true);
			padlockImage.gameObject.SetActive(true);
			// For example, 30 gems against a cost of 50 leaves the button non-interactable at half
			// alpha.
			if(AppManager.saveDataManager.saveData.PlayerData.GemCount >= item.GemCost)
			{
				var unlockCanvas = unlockButton.GetComponent<CanvasGroup>();
				unlockCanvas.interactable = true;
				unlockCanvas.alpha = 1.0f;
			}
			else
			{
				var unlockCanvas = unlockButton.GetComponent<CanvasGroup>();
				unlockCanvas.interactable = false;
				unlockCanvas.alpha = 0.5f;
			}


		}

	}

	private void SetupItemUI()
	{
		Image itemSprite = sprite.GetComponent<Image>();
		Image spriteToUse = goSelectedItem.transform.FindChild("ItemImage").GetComponent<Image>();
		itemSprite.sprite = spriteToUse.sprite;

		// The names listed here are table themes, drawn at 75% scale and looked up in
		// TableContainer. Any other name is treated as a paddle and looked up in
		// CharacterContainer.
		switch(goSelectedItem.name)
		{
		case "Basic":
		case "Tennis":
		case "Space":
		case "Roman":
		case "Metal":
		case "Fire":
		case "Ice":
		case "Egypt":
		case "Japan":
		case "Ether":
			sprite.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
			isPaddle = false;
			break;
		default: sprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			isPaddle = true;
			break;
		}

		if(isPaddle)
		{
			item = AppManager.saveDataManager.saveData.CharacterContainer.GetItemByName(goSelectedItem.name);
		}
		else
		{
			item = AppManager.saveDataManager.saveData.TableContainer.GetItemByName(goSelectedItem.name);
		}

		nameLabel.GetComponent<Text>().text = item.Name;
		descriptionLabel.GetComponent<Text>().text = item.Description;
		costLabel.GetComponent<Text>().text = "Cost:" + item.GemCost ;
		isBackEnabled = true;
	}

	public void OnUnlock_Click()
	{
		// The gem check is repeated on click because the button state was only set when Initialise
		// ran.
		if(AppManager.saveDataManager.saveData.PlayerData.GemCount >= item.GemCost)
		{
			// Stores a new ItemData built from the four fields rather than the item object itself.
			AppManager.saveDataManager.saveData.UnlockedItems.AddItemData(new ItemData()
			{
				GUID = item.GUID,
				Name = item.Name,
				Description = item.Description,
				GemCost = item.GemCost,
			});

			AppManager.saveDataManager.saveData.PlayerData.GemCount -= item.GemCost;
			if(AppManager.saveDataManager.saveData.PlayerData.GemCount < 0)
			{
				AppManager.saveDataManager.saveData.PlayerData.GemCount = 0;
			}

			if(isPaddle)
			{
				AppManager.saveDataManager.UpdateChallengeAcheived(Challenges.UnlockPaddle.ToString());
			}
			else
			{
				AppManager.saveDataManager.UpdateChallengeAcheived(Challenges.UnlockTheme.ToString());
			}

			AppManager.saveDataManager.SavePrefs();
			// Only the parent menu is reshown here, and this panel stays active until CloseForm is
			// called.
			parentMenu.SetActive(true);
			if(OnUnlockedClicked != null)
			{
				OnUnlockedClicked();
			}
		}


	}

	public void OnBack_Click()
	{
		parentMenu.SetActive(true);
		if(OnBackClicked != null)
		{
			OnBackClicked();
		}
	}

	public void CloseForm()
	{
		isBackEnabled = false;
		this.gameObject.SetActive(false);
	}

	private void RefreshLockedItem()
	{
		// Hides the tile's LockImage child when it has one.
		Transform t = goSelectedItem.transform.FindChild("LockImage");
		if(t != null)
		{
			t.gameObject.SetActive(false);
		}
	}
}
