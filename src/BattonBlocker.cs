using UnityEngine;

public class BattonBlocker : MonoBehaviour {
    public int PlayerNum = 1; // additional protection to old version

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Puc Will Bounce After collision...
    /// </summary>
    /// <param name="collision"></param>
    void OnTriggerEnter(Collider collision) {
        // Only 3D trigger contacts with a Rigidbody are handled; Rigidbody2D pucks never reach
        // this.
        if (collision.GetComponent<Rigidbody>()) {
            // PlayerNum 0 knocks back any body; otherwise only objects tagged for that player.
            if ((PlayerNum == 0) || (collision.gameObject.tag == "batton_p" + PlayerNum)) {
                Debug.Log("Collision");
                // A velocity change of -2.1 times the velocity reverses the body and speeds it up
                // by 10%.
                collision.GetComponent<Rigidbody>().AddForce(-2.1f * collision.GetComponent<Rigidbody>().velocity, ForceMode.VelocityChange);
            }
        }
    }
}
