/*
 * Shows the in-game HUD: the AI opponent's portrait and intro text, a winner banner at game end,
 * and a pause button whose clicks go to subscribers of OnPauseClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIGamePanel : MonoBehaviour
{
	// Events - Handlers
	public delegate void PauseClicked();
	public event PauseClicked OnPauseClicked;

	public Image aiImage;
	public Text aiTextSpeech;
	public Image P1WinText;
	public Image P2WinText;
	public Button pauseButton;

	public void OnPause_Click()
	{
		if (OnPauseClicked != null)
			OnPauseClicked();
	}

	public void SetupAIIntro(Sprite aiSprite, string characterName)
	{
		aiImage.sprite = aiSprite;

		// Uses the description of the first character whose name matches; if none matches, the
		// speech text is left unchanged.
		for (int i = 0; i < AppManager.saveDataManager.saveData.CharacterContainer.Characters.Length; i++)
		{
			if (AppManager.saveDataManager.saveData.CharacterContainer.Characters[i].Name == characterName)
			{
				aiTextSpeech.text = AppManager.saveDataManager.saveData.CharacterContainer.Characters[i].Description;
				break;
			}
		}
	}

	internal void HideAIIntro()
	{
		// Hides the speech text's parent object, so the bubble around the text disappears as well.
		aiTextSpeech.transform.parent.gameObject.SetActive(false);
		aiImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// Works only when started as a coroutine: the winner's banner pops from zero to full scale in
	/// 0.45 s and is hidden again after 2 s.
	/// </summary>
	public IEnumerator ShowGameOverText(bool isPlayer1Winner)
	{
		if (isPlayer1Winner)
		{
			P1WinText.gameObject.SetActive(true);
			TweenScale ts = P1WinText.GetComponent<TweenScale>();
			ts.ResetToBeginning();
			ts.from = new Vector3(0.0f, 0.0f, 1.0f);
			ts.to = new Vector3(1.0f, 1.0f, 1.0f);
			ts.duration = 0.45f;
			ts.PlayForward();

			yield return new WaitForSeconds(2.0f);
			P1WinText.gameObject.SetActive(false);
		}
		else
		{
			P2WinText.gameObject.SetActive(true);
			TweenScale ts = P2WinText.GetComponent<TweenScale>();
			ts.ResetToBeginning();
			ts.from = new Vector3(0.0f, 0.0f, 1.0f);
			ts.to = new Vector3(1.0f, 1.0f, 1.0f);
			ts.duration = 0.45f;
			ts.PlayForward();

			yield return new WaitForSeconds(2.0f);
			P2WinText.gameObject.SetActive(false);
		}	
	}

	internal void EnablePause()
	{
		// Toggles interactability rather than visibility, so the button stays on screen.
		pauseButton.interactable = true;
	}
	
	internal void DisablePause()
	{
		pauseButton.interactable = false;
	}
}
