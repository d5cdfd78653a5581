/*
 * Drives a player's paddle toward a target point on its half of the table, set from screen
 * positions or directly as a world point. Initialise must run first: it caches the Rigidbody2D and
 * Renderer and derives the paddle's bounding box from its rendered height and the table's goals
 * and sides. While a touch is active, FixedUpdate clamps the target into that box and sets
 * velocity toward it, and on every step it also clamps the paddle itself. ActivateTouch and
 * DeactivateTouch switch the active state, drag, highlight and cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BattonController : MonoBehaviour
{
    public Image Highlight;
    Rigidbody2D rigidbody2DCache;
    Renderer rendererCache;

    /// <summary>
    /// Bounds for the paddle's centre, set only in Initialise; player 1 stays below y = -radius and
    /// player 2 above y = radius.
    /// </summary>
    float minX, maxX, minY, maxY;
    public bool isAIController = false;
    public int playerNum = 1;
    /// <summary>
    /// -1 means no touch owns this paddle.
    /// </summary>
    private int touchid = -1;
    private TouchPhase touchphase = TouchPhase.Ended;
    private Vector3 newPosition = Vector3.zero;
    public float maxMoveSpeed = 1f;
    private float actualRadius = 1f;
    
	public void Initialise(int playerNum, Table table, bool isAI){
		this.playerNum = playerNum;
		this.isAIController = isAI;
		rigidbody2DCache = GetComponent<Rigidbody2D>();
		rendererCache = gameObject.GetComponent<Renderer> ();
		gameObject.tag = "batton_p"+playerNum;
		// Half the rendered height serves as the paddle's radius for every bound.
		actualRadius = rendererCache.bounds.size.y/2;
		if (playerNum == 1) {
			maxY = -actualRadius;
			minY = (actualRadius+table.playergoal1.transform.position.y);		
		} else {
			minY = (actualRadius);
			maxY =(table.playergoal2.transform.position.y - actualRadius);
		}
		// X bounds are inset from each side by a full diameter.
		minX = table.leftSideX + (2.0f*actualRadius);
		maxX = table.rightSideX - (2.0f*actualRadius);

		if (!isAI) {
			// Human paddles get speed 35; AI paddles keep their current value.
			maxMoveSpeed = 35f;
		}

	}

    void FixedUpdate()
    {   
        //live update of newposition if change of distance when moving
        if (touchphase != TouchPhase.Ended)
        {
            if(playerNum == 1)
            {
                if (newPosition.y > maxY)
                    newPosition = new Vector3(newPosition.x, maxY, newPosition.z);
                else if (newPosition.y < minY)
                    newPosition = new Vector3(newPosition.x, minY, newPosition.z);

            }
            else 
            {
                if (newPosition.y < minY)
                    newPosition = new Vector3(newPosition.x, minY, newPosition.z);
                else if (newPosition.y > maxY)
                    newPosition = new Vector3(newPosition.x, maxY, newPosition.z);
            }

            // A target past a side bound is placed 1 unit inside it rather than on it.
            if (newPosition.x > maxX)
                newPosition = new Vector3(maxX-1f, newPosition.y, newPosition.z);
            else if (newPosition.x < minX)
                newPosition = new Vector3(minX+1f, newPosition.y, newPosition.z);



            Vector3 direction = newPosition - transform.position;
            // Near the target the raw offset is used so the paddle eases in: 0.4 units away gives
            // 0.4 units/s, while 2 units away at speed 35 gives 70.
            if (direction.magnitude < .5f)
                rigidbody2DCache.velocity = direction;
            else
                rigidbody2DCache.velocity = direction * maxMoveSpeed;
        }

        // Runs even without a touch, so a paddle pushed by collisions is still held inside its
        // box.
        if (playerNum == 1)
        {
            if (transform.position.y > maxY)
                transform.position = new Vector3(transform.position.x, maxY, transform.position.z);
            else if (transform.position.y < minY)
                transform.position = new Vector3(transform.position.x, minY, transform.position.z);

        }
        else
        {
            if (transform.position.y < minY)
                transform.position = new Vector3(transform.position.x, minY, transform.position.z);
            else if (transform.position.y > maxY)
                transform.position = new Vector3(transform.position.x, maxY, transform.position.z);
        }

        if (transform.position.x > maxX)
        {
            transform.position = new Vector3(maxX-1f, transform.position.y, transform.position.z);
            // Resetting the target stops an active touch from pulling the paddle back past the
            // side.
            newPosition = transform.position;
        }
        else if (transform.position.x < minX)
        {
            transform.position = new Vector3(minX+1f, transform.position.y, transform.position.z);
            newPosition = transform.position;
        }

    }
    
    internal void ActivateTouch(int touchid)
    {

        // Low drag while held; DeactivateTouch raises it to 5 so a released paddle slows down.
        rigidbody2DCache.drag = .05f;
        this.touchid = touchid;
        touchphase = TouchPhase.Began;
        // Starting from the current position keeps the paddle still until a new target arrives.
        newPosition = transform.position;
        if (Highlight)
            Highlight.enabled = true;
        if (playerNum == 1)
            Cursor.visible = false;
    }

    internal int GetTouchId()
    {
        return touchid;
    }


    internal bool GetIsActive()
    {
        return touchphase != TouchPhase.Ended;
    }

    internal void DeactivateTouch()
    {
        if (rigidbody2DCache)
            rigidbody2DCache.drag = 5f;
        touchphase = TouchPhase.Ended;
        touchid = -1;
        if (Highlight)
            Highlight.enabled = false;
        if (playerNum == 1)
            Cursor.visible = true;
    }
    /// <summary>
    /// As an iterator, the body runs only when enumerated, for example through StartCoroutine; the
    /// target is set before its single yield.
    /// </summary>
    public IEnumerator UpdatePosition(Vector2 position)
    {
        Vector3 positionVector3 = new Vector3(position.x, position.y, Camera.main.transform.position.z - 1);
        newPosition = Camera.main.ScreenToWorldPoint(positionVector3);

        if (playerNum == 1  )
        {
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
				// Outside portrait, player 1's offset grows with where the paddle sits in its
				// range: halfway (0.5) gives half a height plus half a height, one full height.
				float relativePosition = (transform.localPosition.y-minY)/(maxY-minY);
				float relativeY =rendererCache.bounds.size.y * relativePosition;
				float yOffset = (rendererCache.bounds.size.y/2.0f) + relativeY;
				newPosition.y += yOffset;
            }
            else {
				newPosition.y += (actualRadius);
			}

        }
        else if (playerNum == 2)
        {
            if(Screen.orientation == ScreenOrientation.Portrait) 
                newPosition.y -= actualRadius;
        }
        yield return 0;
    }

    public void UpdatePosition(Vector3 position)
    {
        newPosition = position;
    }

    internal void SetActive(bool isActive)
    {
        if (isActive)
            rendererCache.enabled = true;
        else
        {
            // Hiding only ends the touch phase; touch id, drag and highlight are left as they
            // were.
            touchphase = TouchPhase.Ended;
            rendererCache.enabled = false;
        }
    }

    internal void SetMaxMoveSpeed(float speed)
    {
        maxMoveSpeed = speed;
    }

    internal float GetMaxMoveSpeed() {
        return maxMoveSpeed;
    }
}
