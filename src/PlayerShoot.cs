/*
 * Fires lasers on Fire1 and sets the ship's speed through the vehicle's max_velocity, raising it
 * while Space is held and lowering it otherwise.
 */
using UnityEngine;

public class PlayerShoot : MonoBehaviour
{
    public GameObject laser;
    public float LaserSpeed;
    public AISteering_Vehicle vehicle;
    public float currentSpeed;
    public float acceleration = 100;
    public float decceleration = 10f;
    public float maxSpeed = 10f;

    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            // The laser spawns one unit ahead along the ship's up axis, the same direction the
            // force pushes it.
            GameObject obj = Instantiate(laser, transform.position + transform.up * 1, transform.localRotation) as GameObject;
            obj.GetComponent<Rigidbody2D>().AddForce(transform.up * LaserSpeed);
        }
        if (Input.GetKey(KeyCode.Space))
        {
            // With acceleration 100 at 60 frames per second, each frame adds about 1.67, reaching
            // the default cap of 10 in six frames.
            vehicle.max_velocity += acceleration * Time.deltaTime;
            if (vehicle.max_velocity > maxSpeed)
                vehicle.max_velocity = maxSpeed;
        }
        else
        {
            if(vehicle.max_velocity>0)
                vehicle.max_velocity -= decceleration * Time.deltaTime;
        }
	}
}
