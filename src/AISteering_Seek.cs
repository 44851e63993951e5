/*
 * Steers the vehicle straight toward a target Transform at full speed. It can be limited to a
 * range, and can ease off linearly inside an arrival distance. Positions are projected by
 * fixingVector first. The force added is the desired velocity minus the current one.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Seek")]
[RequireComponent (typeof (AISteering_Vehicle))]
public class AISteering_Seek : MonoBehaviour {

	public Transform target;
	public float range;
	public bool arrivalBehaviour;
	public float arrivalDistance;

	private AISteering_Vehicle vehicle;

	[Range(0f,1f)]
	public float weighting = 1f;

	public bool infiniteRange = true;
	
	// Use this for initialization
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();
	}

	private Vector3 targetP;
	private Vector3 position;
	private float distance;
	private Vector3 d_velocity;

	// Update is called once per frame
	void Update () {

		if (target != null)
		{
			targetP = Vector3.Scale(target.position, vehicle.fixingVector);
			position = Vector3.Scale(transform.position, vehicle.fixingVector);
			// Distance is measured after projection, so a locked axis does not count toward range
			// or arrival.
			distance = Vector3.Distance(targetP, position);

			if (infiniteRange || distance <= range)
				d_velocity = ((targetP)- position).normalized * vehicle.max_velocity;

			// Scales speed by distance: 1 unit away with an arrivalDistance of 2 gives half of max
			// speed.
			if ( arrivalBehaviour && distance < arrivalDistance)
				d_velocity = d_velocity * distance / arrivalDistance;

			// d_velocity is only recomputed while the target is in range.
			vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
		}
	}
}
