using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Group/Cohesion")]
[RequireComponent(typeof(AISteering_Vision))]

///<summary>
///Cohesion will try and pull the vehicle towards the centre of all of its neighbours
///</summary>
public class AISteering_Cohesion : MonoBehaviour
{
    AISteering_Vehicle vehicle;
    AISteering_Vision vision;
    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    [Range(0f, 1f)]
    public float weighting = 1.0f;
    ///<summary>
    ///The amount of force to be applied to the current force
    ///</summary>
    public float cohesionForce = 1.0f;


    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
        vision = GetComponent<AISteering_Vision>();
    }

    // Update is called once per frame
    void Update()
    {
        // Skipped with no neighbours, since Cohesion divides by the neighbour count.
        if (vision.Neighbours.Count > 0)
        {
            vehicle.currentForce += Vector3.Scale(Cohesion(), vehicle.fixingVector).normalized * cohesionForce * weighting;
        }
    }

    Vector3 Cohesion()
    {
        Vector3 centre = Vector2.zero;
        foreach (AISteering_Vehicle avoid in vision.Neighbours)
        {
            centre += avoid.GetVehiclePosition();
        }

        centre /= vision.Neighbours.Count;

        // Neighbour positions from GetVehiclePosition are compared with the raw transform
        // position, not a masked one.
        return (centre - transform.position).normalized;
    }
}
