/*
 * Controls the puck: it caps speed each physics step, plays one of three random hit sounds on
 * collisions while visible, and derives per-frame flags about position and motion for an AI
 * player. The flags are computed only after Initialise supplies the Table, whose defence line and
 * goal-post x values feed the dead-zone test. Start must run first because it loads sounds, reads
 * the collider radius and sets isActive. Reset overloads recentre the puck and push it, and
 * DisablePuc/EnablePuc hide or show it together with its first child.
 */
using UnityEngine;

public class Puc : MonoBehaviour {

	public float MaximumVelocity = 80f;
	public float pucRadius = 1f;

	public bool hasStateChanged = false;
	public bool isInAIHalf = false;
	public bool isInDeadZone = false;
	public bool isMovingAway = false;
	public bool isOnGoal = false;
	public bool isAlmostStationary = false;
	public float MaxRecordedSpeed = 0f;
	public float CurrentVelocity = 0f;

	bool isActive = false;
	AudioSource audioSource;
	AudioClip pucSound1, pucSound2, pucSound3;
	CircleCollider2D circleCollider2D;
	Renderer cachedRenderer;
	Rigidbody2D cachedRigidBody2D;
	Table table;

	bool isAIAnalyserEnabled = false;

	internal void Initialise(Table table)
	{
		this.table = table;
		isAIAnalyserEnabled = true;
	}

	/// <summary>
	/// Square of MaximumVelocity, set in Start so FixedUpdate can test sqrMagnitude without a
	/// square root; e.g. 80 gives 6400. Changing MaximumVelocity later moves the scale target but
	/// not this threshold.
	/// </summary>
	float maxVelocitySquared = 0f;

	void Awake()
	{
		cachedRenderer = GetComponent<Renderer>();
		cachedRigidBody2D = GetComponent<Rigidbody2D>();
	}

	void Start()
	{
		//audio setup
		audioSource = gameObject.AddComponent<AudioSource>();
		pucSound1 = (AudioClip)Resources.Load("AirHockey/Sound/puchit1");
		pucSound2 = (AudioClip)Resources.Load("AirHockey/Sound/puchit2");
		pucSound3 = (AudioClip)Resources.Load("AirHockey/Sound/puchit3");

		audioSource.clip = pucSound1;

		//physics properties

		circleCollider2D = gameObject.GetComponent<CircleCollider2D> ();
		pucRadius = circleCollider2D.radius;

		isActive = true;

		// cach to prevent garbage
		maxVelocitySquared = MaximumVelocity * MaximumVelocity;
	}

	void Update()
	{

		if (isActive && isAIAnalyserEnabled) {
			//determine if moving away from ai

			if (cachedRigidBody2D.velocity.y > 0) {
				isMovingAway = false;
					} else {
				isMovingAway = true;
					}
		
			//determine if before table halfway
			if (transform.position.y > 0) {
				isInAIHalf = true;
				//determine if in defensive zone
				if (this.transform.position.y > table.topDefenseY) {
					if (this.transform.position.x < table.leftGoalPostX || this.transform.position.x > table.rightGoalPostX) {
						isInDeadZone = true;
					} else {
						isInDeadZone = false;
					}
				} else {
					isInDeadZone = false;
				}

				//is the puc almost stationary?
				if (cachedRigidBody2D.velocity.magnitude < 1) {
					isAlmostStationary = true;
				}

				isOnGoal = false;
				//is the puc on course to be a goal
				if (!isMovingAway) {
					isOnGoal = WillPucHitGoal ();
					}

			} else {
				isInAIHalf = false;
				isInDeadZone = false;
				isOnGoal = false;
			}
		}
	}

	void FixedUpdate()
	{
		
		// Example: velocity (60, 80) has magnitude 100, above 80, and becomes (0.6, 0.8) * 80 =
		// (48, 64), keeping the direction and trimming the speed.
		if (cachedRigidBody2D.velocity.sqrMagnitude > maxVelocitySquared) {

			//allow the deceleration when hit by slowing object to be smooth until
			//upper boundary of velocity is reached
			cachedRigidBody2D.velocity = cachedRigidBody2D.velocity.normalized * MaximumVelocity;
		}

		//store current velocity
		CurrentVelocity = cachedRigidBody2D.velocity.magnitude;
		if (cachedRigidBody2D.velocity.magnitude > MaxRecordedSpeed) {

			MaxRecordedSpeed = cachedRigidBody2D.velocity.magnitude;
			}
	}

	void OnCollisionEnter2D(Collision2D collision) {

		//is the puck visible = in play
		if (cachedRenderer.enabled) {
					//play sounds
			int randomSoundPlay = Random.Range (1, 4);

			if (randomSoundPlay == 1) {
						audioSource.clip = pucSound1;
			} else if (randomSoundPlay == 2) {
					audioSource.clip = pucSound2;
			} else {
					audioSource.clip = pucSound3;
			}

			

			audioSource.Play ();
					
				
						//analyse AI collision for information
				if (isAIAnalyserEnabled && collision.collider.gameObject.tag == "batton_p2") {

					AIHockeyPlayer aiplayer = collision.collider.gameObject.GetComponent<AIHockeyPlayer> ();
					aiplayer.HasStruckPuc();
						
					}


					}
				}


	/// <summary>
	/// Zeroes velocity, places the puck at the centre at z 1.2, then pushes it with integer force
	/// components from -10 to 9.
	/// </summary>
	internal void Reset()
	{
		transform.GetComponent<Rigidbody2D> ().velocity = new Vector2();
		transform.position = new Vector3 (0f, 0f, 1.2f);
		cachedRigidBody2D.AddForce (new Vector2 (Random.Range (-10, 10),Random.Range (-10, 10)));
	}

	/// <summary>
	/// Keeps the current z and velocity and adds a random push with components from -15 to 14.
	/// </summary>
	internal void Reset(int PlayerNum){

		this.transform.position = new Vector3 (0f, 0f, this.transform.position.z);

		cachedRigidBody2D.AddForce (new Vector2 (Random.Range (-15, 15), Random.Range (-15, 15)));
	}

	/// <summary>
	/// EnablePuc does not restore velocity, so the puck stays still until something such as a Reset
	/// pushes it.
	/// </summary>
	public void DisablePuc()
	{
		circleCollider2D.enabled = false;
		cachedRenderer.enabled = false;
		cachedRigidBody2D.velocity = Vector2.zero;
		this.gameObject.transform.GetChild (0).GetComponent<Renderer> ().enabled = false;
	}

	public void EnablePuc()
	{
		cachedRenderer.enabled = true;
		circleCollider2D.enabled = true;
		this.gameObject.transform.GetChild (0).GetComponent<Renderer> ().enabled = true;
	}

	internal void SetActive (bool isActive)
	{
		this.isActive = isActive;
		cachedRenderer.enabled = isActive;
	}


	/// <summary>
	/// Loads a texture named "Puc_" plus the skin text; if no such texture is found, Table_Basic is
	/// applied instead.
	/// </summary>
	public void UpdateSkin(string skinText){
		
		string newTextureName = "Puc_"+ skinText;
		
		if(newTextureName != string.Empty)
		{
			
			Texture newTexture = Resources.Load ("AirHockey/RunTimeTextures/" + newTextureName) as Texture;
			
			if (newTexture == null) {

				cachedRenderer.material.SetTexture ("_MainTex", Resources.Load ("AirHockey/RunTimeTextures/Table_Basic") as Texture);
				
			}else{
				cachedRenderer.material.SetTexture ("_MainTex", newTexture);
			}
			
			
		}
	}

	/// <summary>
	/// Casts 10 units along the current velocity from the puck's top edge (pucRadius above its
	/// centre). The result is true only when the first collider hit is named GoalBlockTop.
	/// </summary>
	bool WillPucHitGoal()
	{
		Vector3 top = new Vector3 (transform.position.x, transform.position.y + pucRadius, transform.position.z);

		RaycastHit2D hit = Physics2D.Raycast (top, cachedRigidBody2D.velocity, 10f);

		if (hit != null && hit.transform != null && hit.transform.GetComponent<Collider2D>().name == "GoalBlockTop") {
				return true; 
				}
	
		return false;
	}

}
