/*
 * Detects the puck entering this goal's trigger and reports one score for PlayerNum to the game
 * manager, then ignores further entries until EnableScoring rearms it.
 */
using UnityEngine;

public class Goal : MonoBehaviour {

	public GameObject gameManagerGO;
	GamePlayManager gameManager;
	public int PlayerNum = 1;
	bool scoringEnabled = true;

	// Use this for initialization
	void Start () {
		gameManager = gameManagerGO.GetComponent<GamePlayManager> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void EnableScoring()
	{
		scoringEnabled = true;
	}

	void OnTriggerEnter2D(Collider2D collision) {

		if (collision.GetComponent<Rigidbody2D>()) {

			if(collision.gameObject.name.StartsWith("puc"))
			{
				if(gameManager != null && scoringEnabled)
				{
					scoringEnabled = false;
					gameManager.ScoredGoal(PlayerNum);
				}
			}
		}
	}
}
