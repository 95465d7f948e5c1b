/*
 * Moves an enemy ball along with the player by copying Bowl's axis values each physics step and
 * mapping them through two direction vectors, VerticalCopy and HorizontalCopy, whose inspector
 * values decide which way it goes for each player axis. Bowl calls TriggerAllAxis and ResetAxis to
 * switch these vectors to plain forward and right and back again. With OnTrigger set, the hater
 * stays still until the player enters its trigger. Children 4 to 7 are particle systems that show
 * the active axes and have their rotations held fixed.
 */
using UnityEngine;

public class Hater : MonoBehaviour {

    public bool OnTrigger;
    /// <summary>
    /// Latches true the first time Boll enters the trigger and is never cleared here.
    /// </summary>
    public bool Triggered;

    /// <summary>
    /// When set, movement freezes the perpendicular position axis as Bowl's mobile controls do.
    /// </summary>
    public bool AutoConstraints;

    public Vector3 VerticalCopy;
    public Vector3 HorizontalCopy;

    /// <summary>
    /// Captured at start so ResetAxis can restore the inspector vectors.
    /// </summary>
    private Vector3 InitialVerticalCopy;
    private Vector3 InitialHorizontalCopy;

    private RigidbodyConstraints InitialRBConstrains;

    private Bowl    Bowl;

    private Quaternion[] AxisParticlesInitRotations;

    private float   VerticalAxis;
    private float   HorizontalAxis;

    public  float   Speed;

    private Rigidbody       RB;

    private bool            IsGrounded;
    // Use this for initialization
    void Start () 
    {
        RB                  = GetComponent<Rigidbody>();
	    // Requires an object named Boll carrying Bowl.
	    Bowl                = GameObject.Find("Boll").GetComponent<Bowl>();
        // Based on transform, but can be changed
        InitialVerticalCopy     = VerticalCopy;
        InitialHorizontalCopy   = HorizontalCopy;

        InitialRBConstrains     = RB.constraints;
        // Save axis particles Init Rotation
        AxisParticlesInitRotations = new Quaternion[4];
        // Requires at least eight children; children 4 to 7 are the axis particle systems.
        AxisParticlesInitRotations[0] = transform.GetChild(4).rotation;
        AxisParticlesInitRotations[1] = transform.GetChild(5).rotation;
        AxisParticlesInitRotations[2] = transform.GetChild(6).rotation;
        AxisParticlesInitRotations[3] = transform.GetChild(7).rotation;

        // Speed 0 means 1000, ten times the force per unit of axis that the player gets.
        if (Speed == 0)
            Speed = 1000f;
    }
	
	// Follow Bowl
	void FixedUpdate () 
    {
        VerticalAxis = Bowl.VerticalAxis;
        HorizontalAxis = Bowl.HorizontalAxis;

        // E.g. VerticalCopy (0, 0, -1), axis 1 and Speed 1000 give (0, 0, -1000), opposite the
        // player's push.
        var VAx = VerticalCopy * VerticalAxis * Speed;
        var HAx = HorizontalCopy * HorizontalAxis * Speed;

        if (OnTrigger && !Triggered)
        {
            VAx = Vector3.zero;
            HAx = Vector3.zero;
        }

        // Applying force to each axis
        if (VAx != Vector3.zero) 
        {
            // Vertical input wins, so only one force is applied per step.
            RB.AddForce(VAx);
            if (AutoConstraints)
                RB.constraints = RigidbodyConstraints.FreezePositionX;
        }
        else if (HAx != Vector3.zero)
        {
            RB.AddForce(HAx);
            if(AutoConstraints)
                RB.constraints = RigidbodyConstraints.FreezePositionZ;
        }
        else
        { // Fix previous-frame movement
            if (AutoConstraints)
                RB.constraints = RigidbodyConstraints.None;
        }

        // Child i + 4 pairs with saved rotation i, undoing rotation inherited from the rolling
        // body.
        for (int i = 0; i < AxisParticlesInitRotations.Length; i ++ )
        {
            transform.GetChild(i + 4).rotation = AxisParticlesInitRotations[i];
        }
    }

    public void ResetAxis()
    {
        VerticalCopy = InitialVerticalCopy;
        HorizontalCopy = InitialHorizontalCopy;

        // Restores the constraints saved in Start, dropping any that movement or TriggerAllAxis
        // set.
        RB.constraints = InitialRBConstrains;
    }

    public void TriggerAllAxis()
    {
        VerticalCopy = Vector3.forward;
        HorizontalCopy = Vector3.right;
        RB.constraints = RigidbodyConstraints.None;

        DisplayAxis();
    }

    public void DisplayAxis()
    {
        // Absolute values make a reversed copy such as (0, 0, -1) match forward.
        var VerticalCopyPos = VerticalCopy;
        VerticalCopyPos.x = Mathf.Abs(VerticalCopy.x);
        VerticalCopyPos.y = Mathf.Abs(VerticalCopy.y);
        VerticalCopyPos.z = Mathf.Abs(VerticalCopy.z);

        var HorizontalCopyPos = HorizontalCopy;
        HorizontalCopyPos.x = Mathf.Abs(HorizontalCopy.x);
        HorizontalCopyPos.y = Mathf.Abs(HorizontalCopy.y);
        HorizontalCopyPos.z = Mathf.Abs(HorizontalCopy.z);

        // Children 4 and 5 show when horizontal maps onto a single world axis; 6 and 7 do the same
        // for vertical.
        if (HorizontalCopyPos == Vector3.forward || HorizontalCopyPos == Vector3.right)
        {
            transform.GetChild(4).GetComponent<ParticleSystem>().Play();
            transform.GetChild(5).GetComponent<ParticleSystem>().Play();
        }

        if (VerticalCopyPos == Vector3.forward || VerticalCopyPos == Vector3.right)
        {
            transform.GetChild(6).GetComponent<ParticleSystem>().Play();
            transform.GetChild(7).GetComponent<ParticleSystem>().Play();
        }

        // Copies with nonzero x and z on both vectors light all four.
        if (VerticalCopyPos.x != 0 && VerticalCopyPos.z != 0 && HorizontalCopyPos.x != 0 && HorizontalCopyPos.z != 0)
        {
            transform.GetChild(4).GetComponent<ParticleSystem>().Play();
            transform.GetChild(5).GetComponent<ParticleSystem>().Play();
            transform.GetChild(6).GetComponent<ParticleSystem>().Play();
            transform.GetChild(7).GetComponent<ParticleSystem>().Play();
        }

    }

    void OnTriggerEnter (Collider col)
    {
        if (OnTrigger)
        {
            if (!Triggered)
            {
                if (col.name == "Boll")
                    Triggered = true;
            }
        }
    }

    void OnCollisionStay (Collision collisionInfo) 
    {
        IsGrounded = true;
    }

    void OnCollisionExit (Collision collision)
    {
        IsGrounded = false;
    }

    public void Brake()
    {
        if (IsGrounded)
        {
            // Same decay as Bowl's Brake, 10% of velocity per call with a 0.02 s step.
            RB.velocity = Vector3.Lerp(RB.velocity, Vector3.zero, Time.deltaTime * 5f);
        }
    }
}
