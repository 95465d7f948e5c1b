using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the player at a fixed offset. A swipe or left shift orbits the camera around the player.
/// </summary>
public class CameraController : MonoBehaviour {

    public GameObject       Player;

    private Vector3         Offset;

    private bool            ChangingCamera;

    private List<Vector3> touchPositions = new List<Vector3>();
    Vector3 fp; // First touch position
    Vector3 lp; // Last touch position
    float dragDistance;  // Min distance for a swipe to be registered

    // Use this for initialization
    void Start () 
    {
        // The offset from the scene's starting layout is kept, so the framing set in the editor is
        // the follow distance.
        Offset          = transform.position - Player.transform.position;

        // Integer maths: on a 1920-pixel-tall screen a swipe must move more than 384 pixels on one
        // axis.
        dragDistance = Screen.height * 20 / 100; // dragDistance is 20% height of the screen
    }
	
	void FixedUpdate () 
    {
	    
	}

    void LateUpdate()
    {
        DetectSwipe();

        if (Input.GetKeyDown("left shift"))
        {
            ChangingCamera = true;
            RRotate();
        }

        var targetPosition      = Player.transform.position;

        if (!ChangingCamera)
        {
            transform.position  = targetPosition + Offset;
        }

    }

    void DetectSwipe()
    {
        // Track a single touch as a direction control.
        foreach (Touch touch in Input.touches)
        {
            // Points from all touches go into one list. It is cleared at the end of every touch.
            if (touch.phase == TouchPhase.Moved)
                touchPositions.Add(touch.position);

            if (touch.phase == TouchPhase.Ended)
            {
                if (touchPositions.Count == 0)
                    continue;

                fp = touchPositions[0];
                lp = touchPositions[touchPositions.Count - 1];

                //Check if drag distance is greater than 20% of the screen height
                if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
                {//It's a drag
                    ChangingCamera = true;
                    //check if the drag is vertical or horizontal
                    if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                    {   //If the horizontal movement is greater than the vertical movement...
                        // All four directions call the same rotation.
                        if ((lp.x > fp.x))  //If the movement was to the right)
                        {   //Right swipe
                            Debug.Log("Right Swipe");
                            RRotate();
                        }
                        else
                        {   //Left swipe
                            Debug.Log("Left Swipe");
                            RRotate();
                        }
                    }
                    else
                    {   //the vertical movement is greater than the horizontal movement
                        if (lp.y > fp.y)  //If the movement was up
                        {   //Up swipe
                            Debug.Log($"Up Swipe = {Mathf.Abs(fp.y - lp.y)}");
                            RRotate();
                        }
                        else
                        {   //Down swipe
                            Debug.Log("Down Swipe");
                            RRotate();
                        }
                    }
                }
                touchPositions.Clear();
            }

            else
            {
                // Runs for every phase except Ended, including Moved.
                ChangingCamera = false;
                Player.GetComponent<Bowl>().ChildMove = Vector3.zero;
            }
        }
    }


    void RRotate()
    {
        ChangingCamera = false;
        // Turns about the vertical through the player by minus twice the current yaw, which
        // mirrors the heading: a yaw of 30 becomes 30 - 60 = -30 (330).
        transform.RotateAround(Player.transform.position, Vector3.up ,-transform.rotation.eulerAngles.y * 2);
        // Re-deriving the offset keeps the follow in LateUpdate from snapping back to the old
        // view.
        Offset          = transform.position - Player.transform.position;
    }
}
