/*
 * Stretches the flame's height back and forth between 1 and 1 plus delta_scale, at a speed set by
 * time.
 */
using UnityEngine;

public class FlameAnimate : MonoBehaviour
{
    public float delta_scale;
    public float time;

    void Update()
    {
        transform.localScale = new Vector3(2, 1 + Mathf.PingPong(Time.time * time, delta_scale), 1);
    }
}
