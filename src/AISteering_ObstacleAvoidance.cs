/*
 * Steers a vehicle away from obstacles on the chosen layer by casting rays each frame. The rays
 * are a forward ray plus feelers around it, all scaled by the vehicle's current speed. The chosen
 * hit vector is reduced to its part across the vehicle's forward direction. That part is scaled up
 * for nearer hits and added to a running avoidance force, which is capped and fades by half on
 * frames with no hit. The result is projected by the vehicle's fixingVector. It is then added to
 * either the vehicle's normal force or its priority force, and the vehicle resolves that force in
 * its LateUpdate.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Obstacle Avoidance")]
[RequireComponent(typeof (AISteering_Vehicle))]
public class AISteering_ObstacleAvoidance : MonoBehaviour {
	
	/// <summary>
	/// Base ray length, multiplied by the vehicle's current speed, so a stopped vehicle casts
	/// zero-length rays.
	/// </summary>
	public float agentVisionDistance;
	public float forwardFeelerAngle = 8.0f;
	/// <summary>
	/// Feeler lengths are fractions of the forward ray: with vision 10 and speed 2, the forward ray
	/// reaches 20 and a forward feeler reaches 16.
	/// </summary>
	public float forwardFeelerLength = 0.8f;
	public float sideFeelerAngle = 45.0f;
	public float sideFeelerLength = 0.2f;
	
	public float avoidanceForce;
	
	public float maxAvoidanceForce;
	
	/// <summary>
	/// Chooses between Physics2D raycasts against 2D colliders and Physics raycasts against 3D
	/// colliders.
	/// </summary>
	public bool use2DPhysics;
	
	/// <summary>
	/// When set, the force goes into priorityForce, which the vehicle uses in place of all normal
	/// forces for that frame.
	/// </summary>
	public bool priority;
	
	private Vector3 vehicleRight;
	private Vector3 vehicleForward;
	private Vector3 vehicleUp;
	
	/// <summary>
	/// Carried across frames, so the avoidance builds up while obstacles stay in view and fades
	/// once they are gone.
	/// </summary>
	private Vector3 avoidance = Vector3.zero;
	
	public LayerMask layer;

	private AISteering_Vehicle vehicle;

	[Range(0f,1f)]
	public float weighting = 1f;
	
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();
	}
	
	void Update () {
		
		// Ends up holding the last hit found, and the loop below then swaps in any shorter nonzero
		// vector.
		Vector3 strongestAvoidance = Vector3.zero;
		Vector3 [] avoidances;

		// Use different physics raycasting methods depending if in 2D or not:
		if (use2DPhysics)
		{
			// Physics2D.Raycast takes world directions, so the vehicle's local axes are converted
			// before the rays are built.
			vehicleRight = transform.TransformDirection(vehicle.vehicleRight);
			vehicleForward = transform.TransformDirection(vehicle.vehicleForward);
			vehicleUp = Vector3.Cross(vehicleRight, vehicleForward);
			
			// Slot 0 is the forward ray, 1 and 2 the forward feelers, and 3 and 4 the side
			// feelers. Slots without a hit stay zero.
			avoidances = new Vector3[5];
			
			// Going forward raycast
			RaycastHit2D fwdHit = Physics2D.Raycast(transform.position, vehicleForward, agentVisionDistance * vehicle.currentSpeed, layer);
			
			// Next are the feelers which are offshoots of going forward raycast
			RaycastHit2D feelerRightHit = Physics2D.Raycast(transform.position, Quaternion.Euler(vehicleUp * forwardFeelerAngle) * vehicleForward, agentVisionDistance * forwardFeelerLength * vehicle.currentSpeed, layer);
			RaycastHit2D feelerLeftHit = Physics2D.Raycast(transform.position, Quaternion.Euler(vehicleUp * -forwardFeelerAngle) * vehicleForward, agentVisionDistance * forwardFeelerLength * vehicle.currentSpeed, layer);
			RaycastHit2D sideFeelerRightHit = Physics2D.Raycast(transform.position, Quaternion.Euler(vehicleUp * (90f - sideFeelerAngle)) * vehicleForward, agentVisionDistance * sideFeelerLength * vehicle.currentSpeed, layer);
			RaycastHit2D sideFeelerLeftHit = Physics2D.Raycast(transform.position, Quaternion.Euler(vehicleUp * (-90f + sideFeelerAngle)) * vehicleForward, agentVisionDistance * sideFeelerLength * vehicle.currentSpeed, layer);
			
			if (fwdHit.collider != null)
			{
				strongestAvoidance = -fwdHit.transform.position + (Vector3)fwdHit.point;
				avoidances[0] = strongestAvoidance;
			}
			
			if (feelerRightHit.collider != null)
			{
				strongestAvoidance = transform.position - (Vector3)feelerRightHit.point;
				avoidances[1] = strongestAvoidance;
			}
			
			if (feelerLeftHit.collider != null)
			{
				strongestAvoidance = transform.position - (Vector3)feelerLeftHit.point;
				avoidances[2] = strongestAvoidance;
			}
			
			if (sideFeelerRightHit.collider != null)
			{
				strongestAvoidance = transform.position - (Vector3)sideFeelerRightHit.point;
				avoidances[3] = strongestAvoidance;
			}
			
			if (sideFeelerLeftHit.collider != null)
			{
				strongestAvoidance = transform.position - (Vector3)sideFeelerLeftHit.point;
				avoidances[4] = strongestAvoidance;
			}
			
		}
		else
		{
			vehicleRight = vehicle.vehicleRight;
			vehicleForward = vehicle.vehicleForward;
			vehicleUp = Vector3.Cross(vehicleRight, vehicleForward);
			
			// Slot 0 is the forward ray, slots 1 to 8 the forward feelers and 9 to 16 the side
			// feelers.
			avoidances = new Vector3[8*2+1];
			RaycastHit hit;

			// Going forward raycast
			if (Physics.Raycast(transform.position, transform.TransformDirection(vehicleForward), out hit, agentVisionDistance * vehicle.currentSpeed, layer))
			{
				strongestAvoidance = -hit.transform.position + hit.point;
				avoidances[0] = strongestAvoidance;
			}

			// Each pass rolls the two feeler directions another 45 degrees about forward, so eight
			// passes ring the vehicle with feelers.
			for (int i = 1; i <= 8; i++)
			{
				// Built from the local axes and then moved into world space.
				Vector3 feelerVector = transform.TransformDirection(Quaternion.Euler (vehicleForward * 45 * i) * (Quaternion.Euler (vehicleUp * forwardFeelerAngle) * vehicleForward));
				Vector3 sideFeelerVector = transform.TransformDirection(Quaternion.Euler (vehicleForward * 45 * i) * (Quaternion.Euler (vehicleUp * (90f - sideFeelerAngle)) * vehicleForward));

				// Next are the feelers which are offshoots of going forward raycast
				if (Physics.Raycast(transform.position, feelerVector , out hit, agentVisionDistance * forwardFeelerLength * vehicle.currentSpeed, layer))
				{
					strongestAvoidance = transform.position - hit.point;
					avoidances[i] = strongestAvoidance;
				}

				if (Physics.Raycast(transform.position, sideFeelerVector , out hit, agentVisionDistance * sideFeelerLength * vehicle.currentSpeed, layer))
				{
					strongestAvoidance = transform.position - hit.point;
					avoidances[8+i] = strongestAvoidance;
				}
			}
			// The hits are in world space, so forward is turned to world space for the force below.
			vehicleForward = transform.TransformDirection(vehicleForward);
		}

		// The forward ray counts as well, so a close obstacle ahead is not lost to a later feeler hit.
		for (int i = 0; i < avoidances.Length; i++)
		{
			// A zero vector marks a slot with no hit, so it never wins as the shortest.
			if (avoidances[i].magnitude != 0 && strongestAvoidance.magnitude > avoidances[i].magnitude)
			{
				strongestAvoidance = avoidances[i];
			}
		}


			// Below this threshold there is taken to be no obstacle, and the avoidance is left to
			// fade.
			if (strongestAvoidance.magnitude > 0.001f)
			{
				// Only the part across forward is used, so avoidance turns the vehicle rather than
				// slowing it. The push falls with the square root of distance: a hit 4 units away
				// adds avoidanceForce / 2.
				avoidance += strongestAvoidance.perpendicularComponent(vehicleForward).normalized * avoidanceForce / Mathf.Pow(strongestAvoidance.magnitude, 0.5f);
				// Strips any forward part left over from earlier frames and caps the total at
				// maxAvoidanceForce.
				avoidance = vehicle.truncate (avoidance.perpendicularComponent(vehicleForward), maxAvoidanceForce);
			}
			else
			{
				// Halves each frame with no hit, so the sideways push dies away over a few frames
				// instead of stopping at once.
				avoidance = avoidance * 0.5f;
			}

			if (!priority)
			{
				// Scaling by fixingVector zeroes the vehicle's locked axis before the force is
				// added.
				vehicle.currentForce += Vector3.Scale(avoidance, vehicle.fixingVector) * weighting;
			}
			else
			{
				vehicle.priorityForce += Vector3.Scale(avoidance, vehicle.fixingVector) * weighting;
			}
	}
}
