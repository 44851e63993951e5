using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Follow Leader")]

///<summary>
///Follows a master gameobject
///<para>
///Best uses include small groups of guards following around an enemy
///</para>
///</summary>
public class AISteering_FollowLeader : MonoBehaviour
{
    ///<summary>
    ///The agent that this script will try and follow
    ///</summary>
    public GameObject leader;
    AISteering_Vehicle leaderAgent;
    Vector3 d_velocity;
    AISteering_Vehicle vehicle;
    ///<summary>
    ///How much will be added to the priority force, should be 1 for use with flocking
    ///</summary>
    [Range(0f, 1f)]
    public float weighting = 1.0f;
    ///<summary>
    ///How far the vehicle will fall behind the leader before catching back up
    ///</summary>
    public float followDistance = 5f;
    ///<summary>
    ///how far the vehicles can be in front of the leader before they try and move out of the way by blocking the leaders path
    ///</summary>
    public float evadeAhead = 5f;
    ///<summary>
    ///Distance from the target position before velocity is decreased, helps stop vehicles from overshooting the target
    ///</summary>
    public float slowingDistance = 2f;

    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
        if (leader != null)
        {
            leaderAgent = leader.GetComponent<AISteering_Vehicle>();
            if (leaderAgent == null)
            {
                Debug.LogError("Leader object does not have AISteering_Vehicle script");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (leaderAgent != null)
        {
            // The follow point sits followDistance behind the leader along its velocity direction.
            Vector3 target = leader.transform.position + leaderAgent.velocity.normalized * -followDistance;
            // The point followDistance ahead of the leader marks its path, which followers leave.
            Vector3 ahead = leader.transform.position + leaderAgent.velocity.normalized * followDistance;

            Vector3 fromAheadToSelf = ahead - transform.position;

            float distance = fromAheadToSelf.magnitude;

            // While within evadeAhead of the point ahead, the vehicle flees it and skips following
            // this frame.
            if (distance < evadeAhead)
            {
                d_velocity = -fromAheadToSelf.normalized * vehicle.max_velocity;
                vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
                return;
            }

            Vector3 toTarget = target - transform.position;

            distance = toTarget.magnitude;
            d_velocity = toTarget.normalized * vehicle.max_velocity;
            // Inside slowingDistance speed scales down, e.g. distance 1 with slowingDistance 2
            // gives half max_velocity.
            if (distance < slowingDistance)
            {
                d_velocity = d_velocity * (distance / slowingDistance);
            }

            vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
        }
    }

    ///<summary>
    ///Sets the leader as the passed parameter
    ///</summary>
    public void SetLeader(GameObject newleader)
    {
        leader = newleader;
        // Update follows only while leaderAgent is set, so a leader without AISteering_Vehicle is
        // never followed.
        leaderAgent = leader.GetComponent<AISteering_Vehicle>();
        if (leaderAgent == null)
        {
            Debug.LogError("Leader object does not have AISteering_Vehicle script");
        }
    }

    ///<summary>
    ///Removes the leader target from the vehicle
    ///</summary>
    public void RemoveLeader()
    {
        // Clearing leaderAgent stops the follow force in Update.
        leader = null;
        leaderAgent = null;
    }
}
