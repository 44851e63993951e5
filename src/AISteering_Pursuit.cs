using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Pursuit")]
[RequireComponent (typeof (AISteering_Vehicle))]
public class AISteering_Pursuit : MonoBehaviour {

	public Transform target;

	public float range;
	public float predictionFrames;
	
	private Vector3 previousTargetPosition;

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

			distance = Vector3.Distance(targetP,position);
			// Lead factor: at distance 5 and predictionFrames 0.1 the target is pushed half a
			// frame's move ahead.
			float predictVal = distance * predictionFrames;
			
			// If it is pursuing at a target that is moving close to the vehicle somehow it goes behind the vehicle and ignores the target. This if prevents it from happening.
			if (Vector3.Dot (targetP - position, targetP * (1f + predictVal) - previousTargetPosition * predictVal - position) < 0f)
				predictVal = 0;

			// Out of range the desired velocity is cleared, so no force is added.
			if (infiniteRange || distance <= range)
				d_velocity = ((targetP * (1f + predictVal) - previousTargetPosition * predictVal) - position).normalized * vehicle.max_velocity;
			else
				d_velocity = Vector3.zero;

			previousTargetPosition = targetP;
			
			// Zero while the target is out of range, so no force is added then.
			if (d_velocity != Vector3.zero)
				vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
		}
	}
}
