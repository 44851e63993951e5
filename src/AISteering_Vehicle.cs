/*
 * Integrates the steering forces that behaviour components add during Update into a velocity. It
 * then moves and turns the object in LateUpdate and clears the normal force for the next frame. A
 * nonzero priority force replaces the normal one for that frame. The chosen force is split into a
 * turning part across the vehicle's forward direction and a thrust or braking part along it, and
 * each part has its own cap. The sum is then capped by max_force, optionally smoothed, and
 * projected onto the unlocked axes. Velocity goes to a 3D or 2D Rigidbody if there is one, or else
 * straight to the transform.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Vehicle")]
public class AISteering_Vehicle : MonoBehaviour {
		
	public float max_velocity;
	public float max_force;

	public float mass = 1.0f;
	
	public bool is2D = true;
	public bool fixZ = true;
	
	public Vector3 velocity;
	public Vector3 currentForce;
	
	public Vector3 priorityForce;

	private Vector3 steeringForce;

	public bool fixX;
	public bool fixY;
	/// <summary>
	/// Multiplied into forces and positions by behaviours to zero the locked axis. Start only sets
	/// it when is2D has a fix flag set, or to all ones in 3D.
	/// </summary>
	public Vector3 fixingVector;

	public Vector3 bodyForce;

	private Rigidbody rb3D;
	private Rigidbody2D rb2D;
	/// <summary>
	/// 0 for a 3D Rigidbody, 1 for a 2D Rigidbody, and 2 for none, in which case the transform is
	/// moved directly.
	/// </summary>
	private int rigidbodyType;

	/// <summary>
	/// Local-space axes: they are passed through TransformDirection before being compared with
	/// world forces.
	/// </summary>
	public Vector3 vehicleForward;
	public Vector3 vehicleRight;

	public float max_Thrust;
	public float max_TurningForce;
	public float max_BrakingForce;

	public bool smoothForces;
	public float accelerationSmoothing = 1.0f;

	public float currentSpeed
	{
		get {return velocity.magnitude;}
	}

	// Use this for initialization
	void Start () {
		
		// Only the first set flag counts, in the order X, Y, Z.
		if (is2D)
		{
			if (fixX)
			{
				fixingVector = new Vector3(0f, 1f, 1f);
			}
			else if (fixY)
			{
				fixingVector = new Vector3(1f, 0f, 1f);
			}
			else if (fixZ)
			{
				fixingVector = new Vector3(1f, 1f, 0f);
			}
		}
		else
		{
			fixingVector = Vector3.one;
		}

		rb3D = GetComponent<Rigidbody>();
		rb2D = GetComponent<Rigidbody2D>();
		// A Rigidbody's mass overrides the mass field.
		if (rb3D != null)
		{
			rigidbodyType = 0;
			mass = rb3D.mass;
		} 
		else if (rb2D !=  null)
		{
			rigidbodyType = 1;
			mass = rb2D.mass;
		}
		else rigidbodyType = 2;
	}

	// Update is called once per frame
	void LateUpdate () {

		Vector3 d_perpCompNorm;
		Vector3 d_paraCompNorm;

		// if the priority has been activated we want to ignore the normal forces
		if (priorityForce.magnitude < 0.001f)
		{
			// The turning part is capped on its own, so a large sideways force cannot exceed
			// max_TurningForce however big the total is.
			d_perpCompNorm = truncate (currentForce.perpendicularComponent(transform.TransformDirection(vehicleForward)), max_TurningForce);
			d_paraCompNorm = currentForce.parallelComponent(transform.TransformDirection(vehicleForward));
		}
		else
		{
			d_perpCompNorm = truncate(priorityForce.perpendicularComponent(transform.TransformDirection(vehicleForward)), max_TurningForce);
			d_paraCompNorm = priorityForce.parallelComponent(transform.TransformDirection(vehicleForward));
			// Cleared here because behaviours only add to it; the normal force is cleared at the
			// end of the method instead.
			priorityForce = Vector3.zero;
		}


		// if thrust is required towards vehicle forward
		if (Vector3.Dot(transform.TransformDirection(vehicleForward), d_paraCompNorm) > 0)
			d_paraCompNorm = truncate(d_paraCompNorm, max_Thrust);
		else 
			d_paraCompNorm = truncate(d_paraCompNorm, max_BrakingForce);

		// MoveTowards changes the force by at most deltaTime * accelerationSmoothing each frame,
		// so sudden steering changes ramp in.
		if (smoothForces)
		{
			steeringForce = Vector3.MoveTowards(steeringForce, truncate(d_perpCompNorm + d_paraCompNorm, max_force), Time.deltaTime * accelerationSmoothing);
		}
		else
		{
			steeringForce = truncate(d_perpCompNorm + d_paraCompNorm, max_force);
		}


		// Zeroes the locked axis, so the vehicle stays in its plane.
		steeringForce = Vector3.Scale(steeringForce, fixingVector);



		// Force, including any external bodyForce, is added straight to velocity, which is then
		// capped at max_velocity.
		velocity = truncate(velocity + steeringForce + bodyForce, max_velocity);

		switch (rigidbodyType)
		{
		case 0:
			rb3D.velocity = velocity;
			break;

		case 1:
			rb2D.velocity = velocity;
			break;
		case 2:
			transform.position += velocity * Time.deltaTime;
			break;
		}


		if (velocity.magnitude > 0.001)
		{
			// Turns the model so its local forward points along the velocity. It closes about a
			// tenth of the gap per 1/100 second. Velocities under 0.001 are skipped, so a stopped
			// vehicle keeps its heading.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(vehicleForward, velocity), Time.deltaTime * 10);
		}

		// reset current force to zero
		currentForce = Vector3.zero;
	}
	
	/// <summary>
	/// Shortens v to length max while keeping its direction: (3, 4, 0) with max 2 becomes (1.2,
	/// 1.6, 0).
	/// </summary>
	public Vector3 truncate (Vector3 v, float max)
	{
		if (v.magnitude > max)
			v = v.normalized * max;
		return v;
	}

	public Vector3 GetVehiclePosition()
	{
		return transform.position;
	}
}
