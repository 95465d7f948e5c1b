/*
 * Once the object named Boll enters its trigger, the platform marks the player as won and rises
 * 0.1 units per physics step, keeping the ball centred over it in x and z, freezing its rotation
 * and holding it at a fixed orientation.
 */
using UnityEngine;

public class WinPlatform : MonoBehaviour {

    private     bool    MovingUp;

    private     GameObject  Boll;

	// Use this for initialization
	void Start () 
    {
	    Boll        = GameObject.Find("Boll");
	}
	
	void FixedUpdate () 
    {
	    if (MovingUp)
	    {
	        var Pos = transform.position;
	        Pos.y += 0.1f;
	        transform.position = Pos;
            Boll.transform.position = new Vector3(transform.position.x, Boll.transform.position.y, transform.position.z);
            // Assigning FreezeRotation drops any position freeze set by mobile controls.
            Boll.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

	        var Rotation = Boll.transform.rotation;
	        Rotation.eulerAngles = new Vector3(-89.98f, 222f, 0f);
	        Boll.transform.rotation = Rotation;
	    }
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.name == "Boll")
        {
            if (!MovingUp)
            {
                MovingUp = true;
                Boll.GetComponent<Bowl>().Won = true;
            }
        }
    }
}
