/*
 * Turns a turret toward the player and fires a pursuing missile when a raycast along its up axis
 * hits the player, then waits delay seconds.
 */
using UnityEngine;

public class TurrentManager : MonoBehaviour
{
    public GameObject player;
    public GameObject missile;
    public float range = 10.0f;
    public float turnSpeed = 1.0f;
    private float delayTimer = 0.0f;
    public float delay = 5.0f;
    public float missleAIPrediciton = 5.0f;

    void Update()
    {
        // FromToRotation from up makes the turret's up axis face the player; Slerp eases toward it
        // at a rate set by turnSpeed.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(Vector2.up, player.transform.position - transform.position), Time.deltaTime * turnSpeed);
        RaycastHit2D cast = Physics2D.Raycast(transform.position, transform.up, range);
        if( cast.collider != null && cast.collider.tag == "Player" && delayTimer<=0)
        {
            GameObject obj = Instantiate(missile, transform.position, transform.rotation) as GameObject;
            // Each missile must carry AISteering_Pursuit, whose target is set to the player.
            obj.GetComponent<AISteering_Pursuit>().target = player.transform;
            delayTimer = delay;
        }
        if (delayTimer > 0.0f)
            delayTimer -= Time.deltaTime;
    }
}
