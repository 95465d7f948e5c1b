/*
 * Spins and bobs a collectible star between its start height and 0.25 above it; on first contact
 * with the object named Boll it hides the mesh, plays its child particles and adds a star in
 * GameState.
 */
using UnityEngine;

public class Star : MonoBehaviour {

    private float   MaxY;
    private float   MinY;
    private bool    MovingUp;

    private bool    AlreadyPicked;
    // Use this for initialization
    void Start () 
    {
        MaxY        = transform.position.y + 0.25f;
        MinY        = transform.position.y;
        MovingUp    = true;
	}
	
	// Update is called once per frame
	void Update () 
    {
        transform.Rotate(Vector3.forward);

        var Pos = transform.position;
	    // The target moves 0.1 per frame and flips past either limit, but Lerp by deltaTime moves
	    // the star only that fraction of the way, about 1/60 at 60 fps.
	    if (Pos.y <= MaxY && MovingUp)
	    {
	        Pos.y += 0.1f;
	    }
        else
        {
            MovingUp = false;
        }
        
        if (Pos.y >= MinY && !MovingUp)
        {
            Pos.y -= 0.1f;
        }
        else
        {
            MovingUp = true;
        }

        transform.position = Vector3.Lerp(transform.position,Pos,Time.deltaTime);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.name == "Boll")
        {
            // Keeps a second contact from adding another star.
            if (!AlreadyPicked)
            {
                AlreadyPicked = true;
                GetComponent<MeshRenderer>().enabled = false;
                transform.GetChild(0).GetComponent<ParticleSystem>().Play();
                Camera.main.GetComponent<GameState>().AddStar();
            }
        }
    }
}
