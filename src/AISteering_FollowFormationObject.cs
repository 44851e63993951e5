using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Group/Follow Formation Object")]
[RequireComponent(typeof(AISteering_Vehicle))]

///<summary>
///Used to move a GameObject's position to a position around an AISteering_FormationObject leader designated by offset.
///This behaviour is best suited for vehicles tieing up/flanking if they take a child gameObject as a formation
///<para>
///Use AISteering_DynamicFormation for vehicles that are flocking around a single point, rather than being anchored to a specific object.</para>
///</summary>
public class AISteering_FollowFormationObject : MonoBehaviour
{
    ///<summary>
    ///The formation that the vehicle will join
    ///</summary>
    public AISteering_FormationObject formation;
    private Transform formationPoint;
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
    ///How close the vehicle will get to the target before fully slowing down
    ///</summary>
    public float slowingDistance = 0.5f;

    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
        if (formation != null)
        {
            // The formation hands back the Transform this vehicle should track.
            formationPoint = formation.EnterFormation(this);
        }
        else
        {

            Debug.LogError(gameObject.name + " tried to enter formation without having\n a formation to join\nTry setting variable 'formation' first");
        }


    }

    // Update is called once per frame
    void Update()
    {
        // With no formation point assigned the vehicle adds no force.
        if (formationPoint != null)
        {
            Vector3 targetPosFixed = Vector3.Scale(formationPoint.position, vehicle.fixingVector);


            position = Vector3.Scale(transform.position, vehicle.fixingVector);
            distance = Vector3.Distance(targetPosFixed, position);

            d_velocity = (targetPosFixed - position).normalized * vehicle.max_velocity;

            // Inside slowingDistance speed scales down linearly toward zero at the point.
            if (distance < slowingDistance)
            {
                d_velocity = d_velocity * distance / slowingDistance;
            }

            vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
        }
    }

    ///<summary>
    ///Gets this vehicle to enter the formation
    ///<para>Must set the 'formation' variable first</para>
    ///</summary>
    public void EnterFormation()
    {
        if (formation != null)
        {
            formationPoint = formation.EnterFormation(this);
        }
        else
        {
            Debug.LogError(gameObject.name + " tried to enter formation without having\n a formation to join\nTry setting variable 'formation' first");
        }
    }

    ///<summary>
    ///Removes this vehicle from the formation
    ///<para>Formation is set to null</para>
    ///</summary>
    private void LeaveFormation()
    {
        if (formation != null)
        {
            formation.LeaveFormation(this);
            formation = null;
            formationPoint = null;
        }
        else
        {
            Debug.LogError(gameObject.name + " tried to leave formation without having\n a formation to leave\nTry setting variable 'formation' first");
        }
    }

    ///<summary>
    ///Removes this vehicle from the formation position
    ///<para>Formation is not set to null</para>
    ///</summary>
    void LeaveFormationPoint()
    {
        if (formation != null)
        {
            formation.LeaveFormation(this);
            formationPoint = null;
        }
        else
        {
            Debug.LogError(gameObject.name + " tried to leave formation without having\n a formation to leave\nTry setting variable 'formation' first");
        }
    }

    ///<summary>
    ///Sets this vehicle to enter the formation at the passed transform, regardless of where the 'formationPoint' variable is pointed to
    ///</summary>
    public void ResetFormationPosition(Transform newFormationPoint)
    {
        // Only the tracked point changes; the formation's own assignment is not updated.
        formationPoint = newFormationPoint;
    }
}
