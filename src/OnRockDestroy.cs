/*
 * Scatters debris in random directions from the rock.
 */
using UnityEngine;

public class OnRockDestroy : MonoBehaviour
{
    public GameObject debris;

    public void CreateDebri()
    {
        // Random.Range with ints excludes the upper bound, so num is 5 to 7 and the loop spawns 6
        // to 8 pieces.
        int num = Random.Range(5, 8);
        for(int i = 0; i <= num; i++)
        {
            GameObject debri = Instantiate(debris, transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360))) as GameObject;
            debri.GetComponent<Rigidbody2D>().AddForce(debri.transform.right * 100);
        }
	}
	
}
