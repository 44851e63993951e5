/*
 * Destroys the object and spawns an explosion once lasers drop its health to zero or below.
 */
using UnityEngine;

public class DamagableByLasers : MonoBehaviour
{
    public GameObject explosion;
    public float health;

    void Update()
    {
        if (health <= 0)
        {
            Destroy(gameObject);
            Instantiate(explosion, transform.position, transform.rotation);
        }
    }
}
