using UnityEngine;


[AddComponentMenu("AISteering/Behaviours/Group/Follow Dynamic Formation")]
[RequireComponent(typeof(AISteering_Vehicle))]


///<summary>
///Used to move a GameObject's position to a position around an AISteering_DynamicFormation leaders GameObject/designated location.
///This behaviour is best suited for vehicles flocking around a single object, e.g. enemies flocking around the player.
///</summary>
public class AISteering_FollowDynamicFormation : MonoBehaviour
{

    ///<summary>
    ///The formation that the vehicle will join
    ///</summary>
    public AISteering_DynamicFormation formation;

    private Vector3 targetP;
    private Vector3 position;
    private float distance;
    private Vector3 d_velocity;
    private AISteering_Vehicle vehicle;
    [Range(0f, 1f)]
    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    public float weighting = 1.0f;
    ///<summary>
    ///How close the vehicle will get to the target before fully slowing down
    ///</summary>
    public float arrivalDistance = 0.2f;

    /// <summary>
    /// -1 means the vehicle holds no formation slot.
    /// </summary>
    [HideInInspector]
    public int formationIndex = -1;

    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
    }

    // Update is called once per frame
    void Update()
    {
        if (formation != null)
        {
            targetP = formation.GetFormationPoint(formationIndex);
            position = Vector3.Scale(transform.position, vehicle.fixingVector);

            distance = Vector3.Distance(targetP, position);

            d_velocity = (targetP - position).normalized * vehicle.max_velocity;

            // Inside arrivalDistance speed scales down linearly, e.g. distance 0.1 with
            // arrivalDistance 0.2 gives half of max_velocity.
            if (distance < arrivalDistance)
            {
                d_velocity = d_velocity * distance / arrivalDistance;
            }

            vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
        }
    }

    ///<summary>
    ///Forces the vehicle to leave the current formation if it has one
    ///</summary>
    public void LeaveFormation()
    {
        // Both checks keep a vehicle without a slot from releasing one.
        if (formationIndex != -1 && formation != null)
        {
            formation.LeaveFormation(this);
            formationIndex = -1;
            formation = null;
        }
    }

    ///<summary>
    ///Sets the leader of the formation using the GameObject's AISteering_DynamicFormation script attached
    ///<para>The GameObject must have an AISteering_DynamicFormation script attached</para>
    ///</summary>
    ///<param name="leader">GameObject that contains an AISteering_DynamicFormation script</param>
    public void SetFormationLeader(GameObject leader)
    {
        LeaveFormation();
        formation = null;
        formation = leader.GetComponent<AISteering_DynamicFormation>();
        if (formation == null)
        {
            Debug.LogError("The GameObject passed to " + gameObject.name + " as a formation does not have the" + "AISteering_DynamicFormation.cs script attached");
            return;
        }
        formationIndex = formation.EnterFormation(this);

    }

    ///<summary>
    ///Sets this vehicles formation using an AISteering_DynamicFormation script
    ///</summary>
    ///<param name="newFormation">The formation that the vehicle wants to join</param>
    public void SetFormationLeader(AISteering_DynamicFormation newFormation)
    {
        LeaveFormation();
        formation = newFormation;
        formationIndex = formation.EnterFormation(this);
    }

    void OnDestroy()
    {
        // Frees the slot when the follower is destroyed so the formation does not keep a dead
        // member.
        if (formationIndex != -1 && formation != null)
        {
            formation.LeaveFormation(this);
        }
    }

}
