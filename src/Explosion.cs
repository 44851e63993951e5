/*
 * Grows and fades an explosion sprite over timeToDestroy seconds, then destroys it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float timeToDestroy;
    float time ;
    public float initialScale = 1;
    
    void Update ()
    {
        time += Time.deltaTime;
        // With timeToDestroy 2, at one second the scale is initialScale plus 0.5 and the alpha is
        // 0.5.
        transform.localScale = new Vector3(initialScale + time / timeToDestroy, initialScale + time / timeToDestroy, initialScale + time / timeToDestroy);
        GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1-time/timeToDestroy);
        if (time > timeToDestroy)
            Destroy(gameObject);
	}

}
