/*
 * Gives the vehicle a drifting force by nudging a persistent random vector each frame, projecting
 * it onto the unlocked axes and capping its length.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Wander")]
[RequireComponent (typeof (AISteering_Vehicle))]
public class AISteering_Wander : MonoBehaviour {
	
	public float circleDistance;
	public float maxWanderAmount;
	private Vector3 wanderForce;

	public float wanderChangeAmount;
	
	private AISteering_Vehicle vehicle;

	[Range(0f,1f)]
	public float weighting = 1f;
	
	// Use this for initialization
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();
	}
	
	// Update is called once per frame
	void Update () {

		// Random-walk step: the change per frame is at most wanderChangeAmount in any direction.
		wanderForce += Random.insideUnitSphere * wanderChangeAmount;
		// Projects before capping, so the locked axis never takes up any of the maxWanderAmount.
		wanderForce = vehicle.truncate(Vector3.Scale(wanderForce, vehicle.fixingVector), maxWanderAmount);
		vehicle.currentForce += wanderForce * weighting;
	}
	
	private Vector3 truncate (Vector3 v, float max)
	{
		if (v.magnitude > max)
			v = v.normalized * max;
		return v;
	}
}
