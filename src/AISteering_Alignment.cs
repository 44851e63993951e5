using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[RequireComponent(typeof(AISteering_Vision))]
[AddComponentMenu("AISteering/Behaviours/Group/Alignment")]

///<summary>
///Alignment will try and match the heading of neighbouring GameObjects
///</summary>
public class AISteering_Alignment : MonoBehaviour
{
    AISteering_Vehicle vehicle;
    AISteering_Vision vision;
    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    [Range(0f, 1f)]
    public float weighting = 1.0f;
    ///<summary>
    ///The amount of force to be added to the current force
    ///</summary>
    public float aligntmentForce = 1.0f;


    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
        vision = GetComponent<AISteering_Vision>();
    }

    // Update is called once per frame
    void Update()
    {
        // Skipped with no neighbours, since Alignment divides by the neighbour count.
        if (vision.Neighbours.Count > 0)
        {
            // fixingVector masks out axes before normalizing, so the force stays in the vehicle's
            // allowed plane.
            vehicle.currentForce += Vector3.Scale(Alignment(), vehicle.fixingVector).normalized * aligntmentForce * weighting;
        }
    }

    Vector3 Alignment()
    {
        Vector3 cum = Vector2.zero;
        foreach (AISteering_Vehicle avoid in vision.Neighbours)
        {
            cum += avoid.velocity;
        }

        // Average neighbour velocity; the steering is the difference from this vehicle's own
        // velocity.
        cum /= vision.Neighbours.Count;

        Vector3 result = cum - vehicle.velocity;
        return result.normalized;
    }

}
