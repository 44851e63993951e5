/*
 * Each frame, glides the object toward the mouse cursor's world position at a fixed speed.
 */
using UnityEngine;

public class MouseInput : MonoBehaviour {
	
	public float speed = 10.0f;
    private void Start()
    {
        Application.targetFrameRate = 30;
    }
    // Update is called once per frame
    void Update () {
		// A z of 10 places the cursor point 10 units in front of the camera before conversion.
		Vector3 mousePos = new Vector3
		(Input.mousePosition.x,Input.mousePosition.y,10.0f);
		
		// Storing it in a Vector2 drops z, so the target's z becomes 0.
		Vector2 objPos = Camera.main.ScreenToWorldPoint(mousePos);
		
		// At speed 10 and 30 fps, each step is about 0.33 units, and it stops at the target
		// without overshooting.
		transform.position = Vector3.MoveTowards
		(transform.position,objPos,Time.deltaTime * speed);
		
	}
}
