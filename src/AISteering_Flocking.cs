using UnityEngine;


[AddComponentMenu("AISteering/Behaviours/Group/Flocking")]
[RequireComponent(typeof(AISteering_Vision))]
[RequireComponent(typeof(AISteering_Vehicle))]

///<summary>
///Flocking will create a flocking effect, similar to a flock of birds
///<para>
///Flocking is using Seperation, Cohesion, and Alignment
///</para>
///<para>(see AISteering_Alignment, AISteering_Cohesion and AISteering_Seperation)</para>
///</summary>
public class AISteering_Flocking : MonoBehaviour
{
    AISteering_Vehicle vehicle;
    AISteering_Vision vision;
    ///<summary>
    ///How much will be added to the priority force
    ///</summary>
    [Range(0f, 1f)]
    public float weighting = 1.0f;
    ///<summary>
    ///Amount of force to be added to the priority force 
    ///</summary>
    public float flockingForce = 1.0f;
    ///<summary>
    ///How much weighting will be put on the seperation force within the flocking force
    ///</summary>
    [Range(0, 1)]
    public float separationWeighting = 1.0f;
    ///<summary>
    ///How close the vehicles will keep together
    ///</summary>
    public float separationDistance = 1.0f;
    ///<summary>
    ///How much weighting will be put on the cohesion force within the flocking force
    ///</summary>
    [Range(0, 1)]
    public float cohesionWeighting = 1.0f;
    ///<summary>
    ///How much weighting will be put on the alignment force within the flocking force
    ///</summary>
    [Range(0, 1)]
    public float alignmentWeighing = 1.0f;


    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
        vision = GetComponent<AISteering_Vision>();
    }

    // Update is called once per frame
    void Update()
    {
        // Skipped with no neighbours, since all three parts divide by the neighbour count.
        if (vision.Neighbours.Count > 0)
        {
            vehicle.currentForce += Vector3.Scale(Separation() * separationWeighting + Cohesion() * cohesionWeighting + Alignment() * alignmentWeighing, vehicle.fixingVector).normalized * flockingForce * weighting;
        }
    }

    ///<summary>
    ///Calculates the seperation force
    ///</summary>
    Vector3 Separation()
    {
        Vector3 cum = Vector2.zero;

        foreach (AISteering_Vehicle avoid in vision.Neighbours)
        {
            Vector3 difference = avoid.GetVehiclePosition() - transform.position;
            float dist = difference.sqrMagnitude;

            // Only neighbours closer than separationDistance count; comparing squared lengths
            // avoids a square root, and zero distance is skipped to avoid dividing by zero.
            if (dist > 0 && dist < separationDistance * separationDistance)
            {
                cum += difference / (difference.magnitude);
            }
        }

        // Negated so the summed unit vectors push away from close neighbours.
        Vector3 result = (-1 * cum / vision.Neighbours.Count);

        return result.normalized;
    }

    ///<summary>
    ///Calculates the cohesion force
    ///</summary>
    Vector3 Cohesion()
    {
        Vector3 centre = Vector2.zero;

        foreach (AISteering_Vehicle avoid in vision.Neighbours)
        {
            centre += avoid.GetVehiclePosition();
        }

        centre /= vision.Neighbours.Count;

        return (centre - transform.position).normalized;
    }

    ///<summary>
    ///Calculates the alignment force
    ///</summary>
    Vector3 Alignment()
    {
        Vector3 cum = Vector2.zero;

        foreach (AISteering_Vehicle avoid in vision.Neighbours)
        {
            cum += avoid.velocity;
        }

        cum /= vision.Neighbours.Count;

        Vector3 result = cum - vehicle.velocity;

        return result.normalized;
    }
}
