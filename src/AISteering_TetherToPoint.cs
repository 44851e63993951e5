/*
 * Pulls the vehicle back toward a fixed world point whenever it strays beyond an allowed radius,
 * with a force sized from its max velocity.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Tether to Point")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_TetherToPoint : MonoBehaviour {

	/// <summary>
	/// Compared with transform.position, so this point is in world space.
	/// </summary>
	public Vector3 tetherPoint;
	public float allowedRadius;
	
	private AISteering_Vehicle vehicle;
	
	[Range(0f,1f)]
	public float weighting = 1f;

	/// <summary>
	/// On by default, so a tethered vehicle ignores all normal forces on the frames when it is
	/// pulled back.
	/// </summary>
	public bool priority = true;
	
	// Use this for initialization
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 leehway = Vector3.Scale(tetherPoint, vehicle.fixingVector) - Vector3.Scale(transform.position, vehicle.fixingVector);
		// Inside the radius no force is added, so the vehicle moves freely there.
		if (leehway.magnitude > allowedRadius)
		{
			if (priority)
				vehicle.priorityForce += leehway.normalized * vehicle.max_velocity * weighting;
			else
				vehicle.currentForce += leehway.normalized * vehicle.max_velocity * weighting;
		}
	}
}
