/*
 * A modal yes/cancel prompt: Initialise shows it with the given question and turns on the Android
 * back key, which acts as Cancel. Yes and Cancel only raise their events; a subscriber must call
 * CloseForm to hide the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmationDialog : MonoBehaviour
{
    public delegate void YesClicked();
    public event YesClicked OnYesClicked;

    public delegate void CancelClicked();
    public event CancelClicked OnCancelClicked;

    public GameObject descriptionLabel;

    private bool isBackEnabled;

	void Start ()
    {
	
	}

    void Update()
    {
        if (isBackEnabled)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnCancel_Click();
                    return;
                }
            }
        }   
    }
    public void Initialise(string qtext)
    {
        this.gameObject.SetActive(true);
        descriptionLabel.GetComponent<Text>().text = qtext;

        isBackEnabled = true;
    }

    /// <summary>
    /// With no subscribers the tap does nothing and the dialog stays open.
    /// </summary>
    public void OnYes_Click()
    {
        if (OnYesClicked != null)
            OnYesClicked();
    }

    public void OnCancel_Click()
    {
        if (OnCancelClicked != null)
            OnCancelClicked();
    }

    public void CloseForm()
    {
        isBackEnabled = false;
        this.gameObject.SetActive(false);
    }

}
