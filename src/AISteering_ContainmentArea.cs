/*
 * Marks out a box-shaped area in this object's local space with two opposite corners, read and set
 * in world space. Each setter converts a world point into local space and clamps it to its own
 * side of the local origin, so the object's origin always lies inside the box. For example,
 * setting Bottom_Left_Back to a point that is local (2, -1, -3) stores (0, -1, -3).
 */
using UnityEngine;

[AddComponentMenu("AISteering/Containment Area")]
public class AISteering_ContainmentArea : MonoBehaviour {

	// Local space points on this object representing the cube shaped boundary of the enclosed area.
	public Vector3 localSpace_bottom_left_back;
	public Vector3 localSpace_top_right_front;

    public Vector3 Bottom_Left_Back
    {
        get
        {
            return transform.TransformPoint(localSpace_bottom_left_back);
        }
        set
        {
            // Converts to local space first, so the clamps below act on the object's own axes
            // rather than world axes.
            value = transform.InverseTransformPoint(value);

            if (value.x > 0)
                value = new Vector3(0, value.y, value.z);

            if (value.y > 0)
                value = new Vector3(value.x, 0, value.z);

            if (value.z > 0)
                value = new Vector3(value.x, value.y, 0);

            localSpace_bottom_left_back = value;
        }
    }

    public Vector3 Top_Right_Front
    {
        get
        {
            return transform.TransformPoint(localSpace_top_right_front);
        }
        set
        {
            value = transform.InverseTransformPoint(value);

            // Mirrors the bottom-left-back setter: any negative local component becomes zero, so
            // this corner never crosses to the minimum side of the origin.
            if (value.x < 0)
                value = new Vector3(0, value.y, value.z);

            if (value.y < 0)
                value = new Vector3(value.x, 0, value.z);

            if (value.z < 0)
                value = new Vector3(value.x, value.y, 0);

            localSpace_top_right_front = value;
        }
    }
}
