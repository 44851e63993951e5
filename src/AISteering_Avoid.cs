using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Avoid")]

///<summary>
///Avoid behaviour will try and move the vehicle in the opposite direction of the target
///</summary>
public class AISteering_Avoid : MonoBehaviour
{
    ///<summary>
    ///The target for this vehicle to avoid
    ///</summary>
    public Transform target;
    ///<summary>
    ///Range at which the vehicle will try and avoid the target
    ///</summary>
    public float range;

    private Vector3 targetP;
    private Vector3 position;
    private float distance;
    private Vector3 d_velocity;
    private AISteering_Vehicle vehicle;

    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    [Range(0, 1)]
    public float weighting = 1.0f;

    ///<summary>
    ///If false, the vehicle will not avoid the target until it is within its range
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

            // Outside range with infiniteRange off, no force is added this frame.
            if (infiniteRange || !(distance > range))
            {
                // Desired velocity points straight away from the target at max_force magnitude.
                d_velocity = -(targetP - position).normalized * vehicle.max_force;

                vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
            }
        }
    }
}
