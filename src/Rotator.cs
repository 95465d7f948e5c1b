using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Vector3 EAngles;

	// Use this for initialization
	void Start () 
    {
	   
    }
	
	// Update is called once per frame
	void Update () 
    {
	    // Rotates by EAngles degrees every frame, so the speed depends on frame rate.
	    transform.Rotate(EAngles);
	}
}
