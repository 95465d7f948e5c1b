/*
 * Moves a cloud 0.01 units toward negative x each physics step until x passes -10, then stops its
 * particle system.
 */
using UnityEngine;

public class CloudFly : MonoBehaviour 
{
    private float MinX;
	
	// Use this for initialization
	void Start ()
	{
	    MinX = -10f;
	}
	
	private void FixedUpdate() 
    {
	    var Pos = transform.position;
	    if (Pos.x >= MinX)
	    {
	        Pos.x -= 0.01f;
	        transform.position = Pos;
	    }
        else
        {
            GetComponent<ParticleSystem>().Stop();
        }
	}
}
