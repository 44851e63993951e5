/*
 * Snaps the camera to the followed object's position plus a fixed offset every frame, with no
 * smoothing.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform objectToFollow;
    public Vector3 offset;

    void Update ()
    {
		transform.position = new Vector3(objectToFollow.position.x + offset.x ,objectToFollow.position.y + offset.y,objectToFollow.position.z + offset.z);
	}
}
