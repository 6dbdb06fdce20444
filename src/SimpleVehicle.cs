using UnityEngine;
using System.Collections;

/// <summary>
/// Class for simple vehicle.
/// Extends MonoBehaviour.
/// This class is the simple implementation of AI.
/// </summary>
public class SimpleVehicle : MonoBehaviour {

    /// <summary>
    /// Mass divides the steering force in ApplySteeringForce, so it must stay non-zero. Init sets
    /// it to 1.
    /// </summary>
    public float fMass_;
    public float fRadius_;
    public float fSpeed_;
    public float fMaxForce_;
    public float fMaxSpeed_;
    public float fSpeedMulti_ = 1.0f;
    public float fCurrSpeedMulti_ = 1.0f;
    public float fSpeedMultiTime_ = 0.0f;
    public float fCurrSpeedMultiTime_ = 0.0f;
    public Vector3 fForward_;
    public Vector3 fRight_;
    public Vector3 fUp_;

    /// <summary>
    /// Cached in Awake, Start and Init, so the steering code can use the transform without looking
    /// it up each call.
    /// </summary>
    protected Transform pTransform_;
    public ArrayList oNeighborhoods_ = null;


    //=========================================================================
    // Initialize
    //=========================================================================
    void Awake()
    {
        // Runs before any Start, so the cached transform exists even if another component calls a
        // steering method first.
        pTransform_ = transform;
        // This component draws no IMGUI, so turning layout off skips Unity's per-frame layout pass
        // for it.
        useGUILayout = false;
    }

    //Useless with Awake
    void Start()
    {
        pTransform_ = transform;
    }

    /// <summary>
    /// This method initializes member variables.
    /// </summary>
    public void Init()
    {
        // Overwrites every value set in the Inspector with fixed defaults. Call it only when those
        // defaults are wanted.
        pTransform_ = transform;
        fMass_ = 1.0f;
        fSpeed_ = 12.0f;
        fMaxForce_ = 36.0f;
        fMaxSpeed_ = 36.0f;
        fRadius_ = 0.5f;
        fSpeedMulti_ = 1.0f;
        fCurrSpeedMulti_ = 1.0f;
        fSpeedMultiTime_ = 0.0f;

        
        // Seeds the direction vectors from the current pose, so the first vVelocity_ points the
        // way the object already faces.
        fForward_ = pTransform_.forward;
        fRight_ = pTransform_.right;
        fUp_ = pTransform_.up;
    }

    //=========================================================================
    // Update functions
    //=========================================================================
	
	/// <summary>
	/// This method calculates seek force for a target position.
	/// </summary>
	public Vector3 SteerForSeek(Vector3 vTarget)
	{
		// The raw offset is capped at fMaxSpeed_. A target 100 units away with fMaxSpeed_ 36 gives
		// a desired velocity of length 36 toward it.
		Vector3 vDesiredVelocity = vTarget - pTransform_.position;
		Vector3 vSteering = SSUtil.TruncateLength(vDesiredVelocity, fMaxSpeed_);
		// Subtracting the current velocity gives the change needed, not the velocity itself. A
		// vehicle already moving at the desired velocity gets zero force.
		return vSteering - vVelocity_;
	}

    //For peck setting
    public Vector3 SteerForPeck(Vector3 vTarget)
    {
        Vector3 vDesiredVelocity = vTarget - pTransform_.position;
        // Not truncated, so the result grows with distance. An offset of 0.5 with fMaxSpeed_ 36
        // gives a length of 18.
        Vector3 vSteering = vDesiredVelocity * fMaxSpeed_;
        return vSteering;
    }
	
	/// <summary>
	/// This method calculates flee force for a target position.
	/// </summary>
	public Vector3 SteerForFlee(Vector3 vTarget)
	{
		// The same as seek with the offset reversed, so the desired velocity points away from the
		// target.
		Vector3 vDesiredVelocity = pTransform_.position - vTarget;
		Vector3 vSteering = SSUtil.TruncateLength(vDesiredVelocity, fMaxSpeed_);
		return vSteering - vVelocity_;
	}

    //For zigzag move
    public Vector3 SteerInCase(Vector3 vPosition, Vector3 vStart, Vector3 vEnd)
    {
        Vector3 vSub1 = vPosition - vStart;
        Vector3 vSub2 = vPosition - vEnd;
        Vector3 vSum = vSub1 + vSub2;
        // Each axis is weighted by the inverse square of the summed offsets. The force is large
        // near the midpoint between start and end and falls off quickly away from it.
        Vector3 vSteering = new Vector3(vSum.x * vSum.x != 0.0f ? 1.0f / (vSum.x * vSum.x) : 0.0f, vSum.y * vSum.y != 0.0f ? 1.0f / (vSum.y * vSum.y) : 0.0f, vSum.z * vSum.z != 0.0f ? 1.0f / (vSum.z * vSum.z) : 0.0f);
        vSteering *= fSpeed_ * 5.0f;

        return vSteering;
    }

	/// <summary>
	/// This method calculates separation force for any boids.
	/// </summary>
	public Vector3 SteerForSeparation(float fMaxDistance, float fMaxCosAngle, GameObject pLeader)
	{
		Vector3 vSteering = Vector3.zero;
		int iNeighborountCnt = 1;
		{
		if (SSUtil.IsNeighborhood(this, pLeader, fRadius_ * 3.0f, fMaxDistance, fMaxCosAngle))
		{
			Vector3 vDistance = pLeader.transform.position - pTransform_.position;
			// Dividing by the negative squared distance points the vector away from the leader
			// with length 1/d. At distance 2 the push is 0.5.
			vSteering += vDistance / (-vDistance.sqrMagnitude);
		}
		}
		
		vSteering /= iNeighborountCnt;
		// Normalizing keeps only the direction, so the weights in SteerToFlock decide the
		// magnitude. A zero vector stays zero when the leader is not a neighbour.
		vSteering.Normalize();
		
		return vSteering;
	}

	/// <summary>
	/// This method calculates alignment force for any boids.
	/// </summary>
	public Vector3 SteerForAlignment(float fMaxDistance, float fMaxCosAngle, GameObject pLeader)
	{
		Vector3 vSteering = Vector3.zero;
		int iNeighborountCnt = 0;
		{
		if (SSUtil.IsNeighborhood(this, pLeader, fRadius_ * 3.0f, fMaxDistance, fMaxCosAngle))
		{
            // The leader must carry a FishMove component. Its fForward_ is read as the heading to
            // match.
            FishMove fish = (FishMove)pLeader.GetComponent("FishMove");

			vSteering += fish.fForward_;
			iNeighborountCnt++;
		}
		}
		
		// The average heading is relative to this vehicle's own forward. When both face the same
		// way, the result is zero.
		if (iNeighborountCnt > 0)
			vSteering = (vSteering / iNeighborountCnt) - fForward_;
		vSteering.Normalize();
		
		return vSteering;
	}

	/// <summary>
	/// This method calculates cohesion force for any boids.
	/// </summary>
	public Vector3 SteerForCohesion(float fMaxDistance, float fMaxCosAngle, GameObject pLeader)
	{
		Vector3 vSteering = Vector3.zero;
		int iNeighborountCnt = 0;
		{
		if (SSUtil.IsNeighborhood(this, pLeader, fRadius_ * 3.0f, fMaxDistance, fMaxCosAngle))
		{
			// Accumulates the leader's position. After averaging, the vehicle steers toward the
			// centre of the group.
			vSteering += pLeader.transform.position;
			iNeighborountCnt++;
		}
		}
		
		// A single neighbour at (4,0,0) averages to (4,0,0) before
		// the vehicle's own position is subtracted.
		if (iNeighborountCnt > 0)
			vSteering = (vSteering / iNeighborountCnt) - pTransform_.position;
		vSteering.Normalize();
		
		return vSteering;
	}
	
	/// <summary>
	/// This method calculates flocking behavior by using separation, alignment and cohesion.
	/// </summary>
	public Vector3 SteerToFlock(GameObject pLeader)
	{
		// The cosine limits set the view cone for each behaviour. -0.707 accepts neighbours up to
		// about 135 degrees off forward, and 0.7 only about 45 degrees.
		float fMaxSeparationDist = 1.0f, fMaxSeparationCosAngle = -0.707f, fSeparationWeight = 4.0f;
		float fMaxAlignmentDist = 2.5f, fMaxAlignmentCosAngle = 0.7f, fAlignmentWeight = 1.0f;
		float fMaxCohesionDist = 2.0f, fMaxCohesionCosAngle = -0.15f, fCohesionWeight = 2.0f;
		
		// Separation is weighted 4, against 2 for cohesion and 1 for alignment, so avoiding the
		// leader wins over following it.
		Vector3 vSeparation = SteerForSeparation(fMaxSeparationDist, fMaxSeparationCosAngle, pLeader) * fSeparationWeight;
		Vector3 vAlignment = SteerForAlignment(fMaxAlignmentDist, fMaxAlignmentCosAngle, pLeader) * fAlignmentWeight;
		Vector3 vCohesion = SteerForCohesion(fMaxCohesionDist, fMaxCohesionCosAngle, pLeader) * fCohesionWeight;
		
		return (vSeparation + vAlignment + vCohesion);
	}
	
	/// <summary>
	/// This method applies a steering force to a simple vehicle.
	/// </summary>
	public void ApplySteeringForce(Vector3 vForce, float fElapsedTime)
	{
		// The force is capped before dividing by mass. With mass 1, fMaxForce_ 36 and a step of
		// 0.1, velocity changes by at most 3.6.
		Vector3 vSteeringForce = SSUtil.TruncateLength(vForce, fMaxForce_);
		Vector3 vAcceleration = vSteeringForce / fMass_;
		Vector3 vNewVelocity = vVelocity_ + vAcceleration * fElapsedTime;
		// The capped velocity is stored only through fSpeed_ and fForward_. vVelocity_ is rebuilt
		// from those two values.
		vNewVelocity = SSUtil.TruncateLength(vNewVelocity, fMaxSpeed_);
		fSpeed_ = vNewVelocity.magnitude;
		pTransform_.position = pTransform_.position + vNewVelocity * fElapsedTime;
		fForward_ = vNewVelocity.normalized;
		// Right is recomputed from the transform's current up, not from fUp_, which is left
		// unchanged on this path.
		fRight_ = Vector3.Cross(pTransform_.up, fForward_);
		
		// A zero velocity normalizes to zero, and LookRotation cannot use that. The axes are reset
		// to world defaults instead.
		if (fForward_ != Vector3.zero)
		{
			Quaternion quat = Quaternion.LookRotation(fForward_);
            // The turn rate uses Time.deltaTime, not fElapsedTime, and grows with speed. A fast
            // vehicle snaps toward its heading, a slow one turns gently.
            pTransform_.rotation = Quaternion.Slerp(pTransform_.rotation, quat, Time.deltaTime * fSpeed_);
		}
		else
		{
			fForward_ = Vector3.forward;
			fRight_ = Vector3.right;
			fUp_ = Vector3.up;
			
			Quaternion quat = Quaternion.LookRotation(fForward_);
            pTransform_.rotation = Quaternion.Slerp(pTransform_.rotation, quat, Time.deltaTime * fSpeed_);
		}
	}


    //For peck
    public void ApplySteeringForceForPecking(Vector3 vForce, float fElapsedTime)
    {
        // The force is applied directly as velocity, with no mass, force cap or speed cap. Heading
        // and rotation are left unchanged.
        fSpeed_ = vForce.magnitude;
        pTransform_.position = pTransform_.position + vForce * fElapsedTime;
    }

    /// <summary>
    /// Current velocity of the vehicle.
    /// </summary>
    public Vector3 vVelocity_
    {
        get
        {
            // Derived, not stored. Changing fForward_ or fSpeed_ changes the velocity that seek,
            // flee and ApplySteeringForce start from.
            return fForward_ * fSpeed_;
        }
    }
}
