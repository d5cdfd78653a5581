/*
 * Help screen controller that returns to the main menu when its back button is clicked or, on
 * Android, when Escape is released.
 */
using UnityEngine;

public class UIHelpManager : MonoBehaviour {

	bool isBackEnabled = false;

	private AppManager appManager;

	// Use this for initialization
	void Start ()
	{
		appManager = GameObject.Find("appManager").GetComponent<AppManager>();
		// Enabled only once appManager is set, so Update can't load a level without it.
		isBackEnabled = true;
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
				this.OnBack_Clicked();
				return;
			}
		}
	}

	public void OnBack_Clicked()
	{
		StartCoroutine(appManager.LoadLevel("MainMenu"));
	}
}
