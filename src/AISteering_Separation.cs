/*
 * Pushes the vehicle away from nearby neighbours reported by AISteering_Vision. It adds one unit
 * vector per neighbour inside separationDistance and reverses the sum. The force is normalized, so
 * its size is always separationForce times weighting, whatever the number of neighbours.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Group/Separation")]
[RequireComponent (typeof (AISteering_Vehicle))]
[RequireComponent (typeof (AISteering_Vision))]
public class AISteering_Separation : MonoBehaviour {

	private AISteering_Vehicle vehicle;
	private AISteering_Vision vision;

	[Range(0f,1f)]
	public float weighting = 1f;

	public float separationForce = 1.0f;
	public float separationDistance = 1.0f;

	// Use this for initialization
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();
		vision = GetComponent<AISteering_Vision> ();
	}

	// Update is called once per frame
	void Update () {
		// Skipped with no neighbours, which also keeps Separation from dividing by a zero count.
		if (vision.Neighbours.Count > 0)
		vehicle.currentForce += Vector3.Scale(Separation(), vehicle.fixingVector).normalized * separationForce * weighting; 
	}

	Vector3 Separation()
	{
		Vector3 v = Vector2.zero;
		foreach (AISteering_Vehicle n in vision.Neighbours)
		{
			Vector3 vec = n.GetVehiclePosition() - transform.position;
			float diff = vec.sqrMagnitude;
			// Compares squared lengths to avoid a square root. A zero distance is skipped, because
			// its direction is undefined.
			if (diff > 0.0f && diff < separationDistance*separationDistance)
				v = v + vec/vec.magnitude;
		}
		// Dividing by the count does not change the direction, and normalizing leaves a zero
		// vector when no neighbour was close enough.
		return ((-1f) * v / vision.Neighbours.Count).normalized;
	}


}
