using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Containment")]

///<summary>
///Containment will make sure that a vehicle stays within a box area specified by the user
///</summary>
public class AISteering_Containment : MonoBehaviour
{
    public AISteering_ContainmentArea area;
    public float containmentForce;
    public float predictionTime;
    AISteering_Vehicle vehicle;
    Vector3 localSpaceFuturePosition;
    Vector3 force;
    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    [Range(0, 1)]
    public float weighting = 1.0f;

    /// <summary>
    /// Determines whether the containment force is added to the priority force or current force
    /// </summary>
    public bool priority = true;

    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();

    }

    // Update is called once per frame
    void Update()
    {
        // The position predicted predictionTime seconds ahead is tested in the area's local space,
        // so a rotated or scaled area still works.
        localSpaceFuturePosition = area.transform.InverseTransformPoint(transform.position + vehicle.velocity * predictionTime);

        Vector3 calQ = Vector3.zero;

        //check on x axis
        if (localSpaceFuturePosition.x > area.localSpace_top_right_front.x)
        {
            // Each axis outside the box adds a unit push back inward; inside on all axes calQ
            // stays zero and no force results.
            calQ += new Vector3(-1, 0, 0);
        }
        else if (localSpaceFuturePosition.x < area.localSpace_bottom_left_back.x)
        {
            calQ += new Vector3(1, 0, 0);
        }

        //check one y axis
        if (localSpaceFuturePosition.y > area.localSpace_top_right_front.y)
        {
            calQ += new Vector3(0, -1, 0);
        }
        else if (localSpaceFuturePosition.y < area.localSpace_bottom_left_back.y)
        {
            calQ += new Vector3(0, 1, 0);
        }

        //check on z axis
        if (localSpaceFuturePosition.z > area.localSpace_top_right_front.z)
        {
            calQ += new Vector3(0, 0, -1);
        }
        else if (localSpaceFuturePosition.z < area.localSpace_bottom_left_back.z)
        {
            calQ += new Vector3(0, 0, 1);
        }

        // priority selects priorityForce instead of currentForce for the push.
        if (priority)
            vehicle.priorityForce += calQ.normalized * containmentForce * weighting;

        else
            vehicle.currentForce += calQ.normalized * containmentForce * weighting;

    }
}
