using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Evade")]
[RequireComponent(typeof(AISteering_Vehicle))]


///<summary>
///Evade will try and move the vehicle in the opposite direction of the target
///</summary>
public class AISteering_Evade : MonoBehaviour
{
    public Transform target;

    public float range;
    ///<summary>
    ///The number of frames it will try to predict ahead, higher numbers means a better prediction
    ///</summary>
    public float predictionFrames;

    private Vector3 previousTargetPosition;
    private Vector3 targetP;
    private Vector3 position;
    private float distance;
    private Vector3 d_velocity;
    private AISteering_Vehicle vehicle;
    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    [Range(0f, 1f)]
    public float weighting = 1.0f;
    ///<summary>
    ///If false, the vehicle will not try to evade until it is within its range
    ///</summary>
    public bool infiniteRange = true;


    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            targetP = Vector3.Scale(target.position, vehicle.fixingVector);
            position = Vector3.Scale(transform.position, vehicle.fixingVector);


            distance = Vector3.Distance(targetP, position);

            // Prediction grows with distance, so far targets are led further ahead.
            float prediction = distance * predictionFrames;

            //check if the vehicle is heading towards the target, if it is no prediction should be used
            if (Vector3.Dot(targetP - position, targetP * (1 + prediction) - previousTargetPosition * prediction - position) < 0)
                prediction = 0;

            if (infiniteRange || !(distance > range))
            {
                // Extrapolates the target linearly from its last position, then flees from that
                // point at max_velocity.
                d_velocity = -(targetP * (1 + prediction) - previousTargetPosition * prediction - position).normalized * vehicle.max_velocity;
            }
            else
            {
                d_velocity = Vector3.zero;
            }

            // Stored every frame, even out of range, so the next prediction uses a one-frame
            // difference.
            previousTargetPosition = targetP;

            // While the target is out of range d_velocity is zero and no force is applied.
            if (d_velocity != Vector3.zero)
            {
                vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
            }
        }
    }
}
