/*
 * Takes 10 health from any DamagableByLasers object it touches and disappears; other colliders are
 * ignored.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.GetComponent<DamagableByLasers>() != null )
        {
            col.gameObject.GetComponent<DamagableByLasers>().health -= 10.0f;
            Destroy(gameObject);
        }
        
    }
}
