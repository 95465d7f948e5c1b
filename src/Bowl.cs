/*
 * Drives the player ball from keyboard axes or on-screen buttons, applying forces each physics
 * step and reporting wins and losses to the GameState taken from the main camera. On desktop both
 * axis forces are applied together; on mobile ChildControls moves along one axis at a time by
 * freezing the other position axis. Collision callbacks keep IsGrounded, which gates Brake, and
 * switch every object tagged HaterBoll between all-axis and initial movement around the
 * AllAxisPlatform. Hater objects read VerticalAxis and HorizontalAxis in their own FixedUpdate, so
 * these public fields are the input shared with them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bowl : MonoBehaviour {

    public  float   Speed;
    public  float   ChildSpeed;

    public bool Won;
    public bool MobileBrake;

    /// <summary>
    /// Taken from the main camera in Start and used for the platform check and for every state
    /// change.
    /// </summary>
    private GameState GS;

    public  float   VerticalAxis;
    public  float   HorizontalAxis;

    /// <summary>
    /// Set to -1, 0 or 1 by the on-screen button handlers below; any nonzero value here replaces
    /// both keyboard axes.
    /// </summary>
    public  float   MobileVerticalAxis;
    public  float   MobileHorizontalAxis;

    private Rigidbody       RB;

    /// <summary>
    /// World rotation of the first child captured at start and restored every physics step while
    /// not won, so that child keeps its orientation while the ball rolls.
    /// </summary>
    private Quaternion      InitRot;

    private string          LastAxis;

    /// <summary>
    /// True while any collision persists and cleared when any collision ends, so Brake only acts
    /// while touching something.
    /// </summary>
    private bool            IsGrounded;

    public  Vector3         ChildMove;
    
	// Use this for initialization
	void Start () 
    {
	    RB                  = GetComponent<Rigidbody>();
	    // Overrides any inspector value; an axis value of 1 then gives a force of 100 along that
	    // axis per physics step.
	    Speed               = 100.0f;
        InitRot = transform.GetChild(0).rotation; // Children tracker rotation

	    GS = Camera.main.GetComponent<GameState>();
	}
	
	void FixedUpdate ()
    {
        VerticalAxis        = Input.GetAxis("Vertical");
        HorizontalAxis      = Input.GetAxis("Horizontal");
        
        // Both axes are replaced together, e.g. Top held (vertical 1) while the keyboard gives
        // horizontal 1 results in vertical 1 and horizontal 0.
        if (MobileVerticalAxis != 0 || MobileHorizontalAxis != 0)
        {
            VerticalAxis = MobileVerticalAxis;
            HorizontalAxis = MobileHorizontalAxis;
        }

        // Only the desktop branch uses these, e.g. vertical 0.5 gives (0, 0, 50); ChildControls
        // recomputes its own.
        var VAx             = Vector3.forward * VerticalAxis * Speed;
        var HAx             = Vector3.right * HorizontalAxis * Speed;

        // Applying force to each axis
        // If executin on mobile phone, use mobile controls logic

         if(GS.IsMobile()) 
             ChildControls();
        else
        { // Desktop axis control
          RB.AddForce(VAx);
          RB.AddForce(HAx);
        }

        // Brake runs on every physics step while held, so speed decays step by step rather than
        // stopping at once.
        if (Input.GetKey("space") || MobileBrake) // Brake
        {
            Brake();
        }

         if (VerticalAxis != 0)
             LastAxis    = "Vertical";
         else if (HorizontalAxis != 0)
             LastAxis    = "Horizontal";

        if (!Won)
        {
             transform.GetChild(0).rotation = InitRot;
        }
        else
        {
            // Repeated on every physics step once the win platform sets Won, until GameState
            // pauses time and physics steps stop.
            GS.SetState("Won");
        }
    }
    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.name == "AllAxisPlatform")
        {
            // Each object with this tag must carry a Hater component.
            var haters = GameObject.FindGameObjectsWithTag("HaterBoll");
            foreach (var hater in haters)
            {
                hater.GetComponent<Hater>().TriggerAllAxis();
            }
        }
    }

    void OnCollisionStay (Collision collisionInfo) 
    {
        IsGrounded = true;
    }

    /// <summary>
    /// Leaving the AllAxisPlatform brakes first. Then leaving any collider clears IsGrounded, so
    /// Brake has no effect until the next OnCollisionStay.
    /// </summary>
    void OnCollisionExit (Collision collision)
    {
        if (collision.collider.name == "AllAxisPlatform")
        {
            Brake();
            var haters = GameObject.FindGameObjectsWithTag("HaterBoll");
            foreach (var hater in haters)
            {
                hater.GetComponent<Hater>().ResetAxis();
            }
        }
        IsGrounded = false;
    }

    void OnTriggerEnter (Collider col) // Player hits collider of gutter
    {
        if (col.name == "Gutter")
        {
            // GameState then pauses time and flashes the screen before reloading the level.
            GS.SetState("Lost");
        }
    }

    void OnTriggerExit (Collider col )
    {
        
    }

    public void     Brake()
    {
        if (IsGrounded)
        {
            // Lerp with t = deltaTime * 5: with a 0.02 s step each call keeps 90% of the velocity,
            // e.g. 10 becomes 9.
            RB.velocity = Vector3.Lerp(RB.velocity, Vector3.zero, Time.deltaTime * 5f);

            var haters = GameObject.FindGameObjectsWithTag("HaterBoll"); // Brakes haters too
            foreach (var hater in haters)
            {
                // Each hater slows only if it is itself grounded.
                hater.GetComponent<Hater>().Brake();
            }
        }
    }

    // Mobile Controls Logic
    public void     MobileAxisUp()
    {
        // Pressing shows the button at full alpha and sets the axis; the matching Lifted handler
        // dims it to 0.25 and zeroes the axis. Images are looked up by object name on each call.
        var Color = GameObject.Find("Top").GetComponent<Image>().color;
        Color.a = 1f;
        GameObject.Find("Top").GetComponent<Image>().color = Color;
        MobileVerticalAxis = 1f;
    }

    public void     MobileAxisDown()
    {
        var Color = GameObject.Find("Bottom").GetComponent<Image>().color;
        Color.a = 1f;
        GameObject.Find("Bottom").GetComponent<Image>().color = Color;
        MobileVerticalAxis = -1f;
    }

    public void     MobileAxisRight()
    {
        var Color = GameObject.Find("Right").GetComponent<Image>().color;
        Color.a = 1f;
        GameObject.Find("Right").GetComponent<Image>().color = Color;
        MobileHorizontalAxis = 1f;
    }

    public void     MobileAxisLeft()
    {
        var Color = GameObject.Find("Left").GetComponent<Image>().color;
        Color.a = 1f;
        GameObject.Find("Left").GetComponent<Image>().color = Color;
        MobileHorizontalAxis = -1f;
    }


    public void MobileAxisUpLifted()
    {
        var Color = GameObject.Find("Top").GetComponent<Image>().color;
        Color.a = 0.25f;
        GameObject.Find("Top").GetComponent<Image>().color = Color;
        MobileVerticalAxis = 0;
    }

    public void MobileAxisDownLifted()
    {
        var Color = GameObject.Find("Bottom").GetComponent<Image>().color;
        Color.a = 0.25f;
        GameObject.Find("Bottom").GetComponent<Image>().color = Color;
        MobileVerticalAxis = 0;
    }

    public void MobileAxisRightLifted()
    {
        var Color = GameObject.Find("Right").GetComponent<Image>().color;
        Color.a = 0.25f;
        GameObject.Find("Right").GetComponent<Image>().color = Color;
        MobileHorizontalAxis = 0;
    }

    public void MobileAxisLeftLifted()
    {
        var Color = GameObject.Find("Left").GetComponent<Image>().color;
        Color.a = 0.25f;
        GameObject.Find("Left").GetComponent<Image>().color = Color;
        MobileHorizontalAxis = 0;
    }

    // Controls used with Mobile Input
    private void    ChildControls()
    {
        // Vertical input takes priority, so only one axis moves the ball in a given step.
        var VAx     = Vector3.forward * VerticalAxis * Speed;
        var HAx     = Vector3.right * HorizontalAxis * Speed;

        if (VAx != Vector3.zero)
        {
            // Brakes first when the ball still moves toward positive x before pushing along z.
            if (RB.velocity.x > 0f)
                Brake();
            RB.AddForce(VAx);
            // Assigning replaces every other constraint flag, so only X position is frozen and the
            // ball moves along z alone.
            RB.constraints = RigidbodyConstraints.FreezePositionX;
        }
        else if (HAx != Vector3.zero)
        {
            if (RB.velocity.z > 0f)
                Brake();
            RB.AddForce(HAx);
            RB.constraints = RigidbodyConstraints.FreezePositionZ;
        }
        else
        { // Fix previous-frame movement
            // With no input the ball brakes and all constraints are released.
            Brake();
            RB.constraints = RigidbodyConstraints.None;
        }     
    }
}
