/*
 * Turns mouse or touch input into control of two paddles through their BattonController
 * components. Initialise must run first, because it caches both controllers and sets isActive;
 * until then Update does nothing. A new touch is resolved with a 2D ray cast: hitting a paddle or
 * a half of the table binds that finger id to a paddle, and later phases move or release whichever
 * paddle holds that id. In SinglePlayer the second paddle is never picked up, moved or dropped
 * from here.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	GameObject goP1, goP2, goTable;
	BattonController batton1, batton2;
	bool isActive = false;
	PlayState playState;

	Touch[] lastTouches = new Touch[] {};
	Touch[] currentTouches = new Touch[]{};
	
	// Use this for initialization
	public void Initialise (GameObject p1Batton, GameObject p2Batton, GameObject goTable, PlayState state) {
		goP1 = p1Batton;
		goP2 = p2Batton;

		this.goTable = goTable;
		playState = state;
	
		batton1 = goP1.GetComponent<BattonController>();
		batton2 = goP2.GetComponent<BattonController>();


		isActive = true;
	}
	
	void Start () {

	}

	void Update () {
		if(isActive)
		{
			//touch or mouse?
			UpdateMultitouch();
		}
	}

	void UpdateMultitouch()
	{
		// With no touches, the mouse acts as touch id 0: button down picks up, button up drops,
		// and otherwise any active paddle follows the pointer through its stored touch id.
		if (Input.touchCount == 0) {
			if (Input.GetMouseButtonDown (0)) {
				PickUpBatton (0, Input.mousePosition);

			} else if (Input.GetMouseButtonUp (0)) {
				DropBatton (0);
			} else {
			
				if (batton1.GetIsActive ()) {
					MoveBatton (batton1.GetTouchId (), Input.mousePosition);
				}
			
				if (batton2.GetIsActive ()) {
					MoveBatton (batton2.GetTouchId (), Input.mousePosition);
				}
			}
		} else {

			currentTouches = Input.touches;
			// This compares array references, not the touches they contain.
			if(currentTouches != lastTouches)
			{

				for(int i=0; i<currentTouches.Length; i++)
				{
					Touch currentTouch = currentTouches[i];

					// Began picks a paddle up; Ended and Canceled drop it. Every other phase is
					// treated as a move.
					if(currentTouch.phase == TouchPhase.Began)
					{

						PickUpBatton(currentTouch.fingerId, currentTouch.position);

					}else if(currentTouch.phase == TouchPhase.Ended || currentTouch.phase == TouchPhase.Canceled)
					{

						DropBatton(currentTouch.fingerId);
	
					}else{
	
						MoveBatton(currentTouch.fingerId, currentTouch.position);

					}
				}
				lastTouches = currentTouches;
			}
		}
	}



	void PickUpBatton(int touchid, Vector3 position)
	{
		GameObject hitObject = GetHitObject (position);

		if (hitObject != null)
		 {

			// Hitting a paddle grabs it where it is, while hitting the table grabs the paddle for
			// that half and snaps it to the touch.
			if (hitObject == goP1)
			{

				if (!batton1.GetIsActive())
					 {
					batton1.ActivateTouch(touchid);
					// Zeroing the velocity stops the paddle from carrying earlier momentum once it
					// is held.
					batton1.GetComponent<Rigidbody2D>().velocity = Vector3.zero;

				}

			} else if (hitObject == goP2 && playState != PlayState.SinglePlayer)
			 {
				
				if(!batton2.GetIsActive()){
					batton2.ActivateTouch(touchid);
					batton2.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
				}

			} else if(hitObject == goTable)
			{
				RaycastHit2D hit = GetHit(position);
				
				if (hit != null)
				 {
					
					Vector2 touchPoint=hit.point;
					
					// Negative y is paddle 1's half. In SinglePlayer a touch on the other half
					// binds nothing.
					if(touchPoint.y < 0)
					 {
						
						if (!batton1.GetIsActive())
						 {
							batton1.ActivateTouch(touchid);
							batton1.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
							MoveBatton(touchid, position);
						}
						
					} else if(playState != PlayState.SinglePlayer && !batton2.GetIsActive())
					{
						
						batton2.ActivateTouch(touchid);
						batton2.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
						MoveBatton(touchid, position);
					}
				}
			}
		}
	}

	void DropBatton(int touchid)
	{

		if (touchid == batton1.GetTouchId ()) {
			batton1.DeactivateTouch();
			}else if (touchid == batton2.GetTouchId () && playState != PlayState.SinglePlayer) {
				batton2.DeactivateTouch();
				}

	}

	void MoveBatton(int touchid, Vector2 position)
	{
			
		// The coroutine runs the paddle's UpdatePosition enumerator, but it is started on and
		// owned by this InputManager rather than by the paddle.
		if (touchid == batton1.GetTouchId ()) {
						StartCoroutine(batton1.UpdatePosition (position));
				} else if (touchid == batton2.GetTouchId () && playState != PlayState.SinglePlayer) {
				StartCoroutine(batton2.UpdatePosition (position));
				}
	}
	

	GameObject GetHitObject(Vector3 pos){
		
		RaycastHit2D hit;
		Ray ray;
				
		ray = Camera.main.ScreenPointToRay(pos);
		
		if (hit = Physics2D.GetRayIntersection(ray))
		{
			
			return hit.transform.gameObject;
			
		}
		
		return null;
		
	}

	RaycastHit2D GetHit(Vector3 pos){
		
		RaycastHit2D hit;
		Ray ray;
		
		ray = Camera.main.ScreenPointToRay(pos);
		
		hit = Physics2D.GetRayIntersection(ray);
		
		return hit;
		
	}

	internal void SetActive (bool isActive)
	{
		this.isActive = isActive;
	}

	internal void SetSinglePlayer (PlayState state)
	{
		playState = state;
	}
}
