/*
 * Makes a projectile destroy itself and whatever it hits, ignoring objects named turret;
 * Player-tagged targets are only deactivated.
 */
using UnityEngine;

public class DestroyOnCollision : MonoBehaviour
{

    public GameObject explosion;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name != "turret")
        {
            Destroy(gameObject);

            // Rocks scatter debris from their position before they are removed below.
            if (col.gameObject.name == "Rock")
            {
                col.gameObject.GetComponent<OnRockDestroy>().CreateDebri();
            }
            
            if(col.gameObject.tag != "Player")
            {
                Destroy(col.gameObject);
            }
            else
            {
                col.gameObject.SetActive(false);
            }
            Instantiate(explosion, transform.position, transform.rotation);
        }

    }
}
