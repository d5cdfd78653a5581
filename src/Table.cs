/*
 * Derives table geometry from the renderer bounds in Start for other scripts, such as Puc, which
 * reads topDefenseY and the goal-post x values. It also swaps the table texture by skin name and
 * plays the goal sound.
 */
using UnityEngine;

public class Table : MonoBehaviour {


	public GameObject playergoal1, playergoal2;
	AudioSource audioSource;
	AudioClip pucGoalSound1;
	
	public float leftSideX = 0f;
	public float leftGoalPostX = 0f;
	public float halfwayY = 0f;
	public float rightSideX = 1f;
	public float rightGoalPostX = 1f;
	public float topDefenseY = 5f;
	public float bottomDefenseY = -5f;

	// Use this for initialization
	void Start () {

		audioSource = gameObject.AddComponent<AudioSource>();
		pucGoalSound1 = (AudioClip)Resources.Load ("AirHockey/Sound/goal");
	
		// halfwayY is taken from the transform's z coordinate.
		halfwayY = transform.position.z;
		float halfWidth = gameObject.GetComponent<Renderer>().bounds.size.x / 2;
		leftSideX = -halfWidth;
		rightSideX = halfWidth;
		// Values are measured from 0 rather than from the table's position. Example: a width of 8
		// gives sides at ±4 and goal posts at ±2, and a height of 12 gives defence lines at ±3.
		float quarterWidth = gameObject.GetComponent<Renderer>().bounds.size.x / 4;
		leftGoalPostX = -quarterWidth;
		rightGoalPostX = quarterWidth;

		topDefenseY = gameObject.GetComponent<Renderer>().bounds.size.y / 4;
		bottomDefenseY = -gameObject.GetComponent<Renderer>().bounds.size.y / 4;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateSkin(string skinText){


		string newTextureName = "Table_"+ skinText;
		

		// A missing texture falls back to Table_Basic, and only the first material is changed.
		if(gameObject.GetComponent<Renderer>() && newTextureName != string.Empty)
		{
			Texture newTexture = Resources.Load ("AirHockey/RunTimeTextures/" + newTextureName) as Texture;

			Renderer rend = gameObject.GetComponent<Renderer>();
			if (newTexture == null) {
				rend.materials[0].SetTexture ("_MainTex", Resources.Load ("AirHockey/RunTimeTextures/Table_Basic") as Texture);
			
			}else{
				rend.materials[0].SetTexture ("_MainTex", newTexture);
			}
		

		}
	}

	public void PlayGoalSound(){

		audioSource.clip = pucGoalSound1;
		audioSource.Play ();

	}
	

}
