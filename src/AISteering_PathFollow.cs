/*
 * Drives a vehicle along an AISteering_Path by seeking one node at a time at full speed. It moves
 * on to the next node once within the path's radius. World node positions are cached when a path
 * is set, and both they and the vehicle's position are projected by fixingVector before the
 * desired velocity is found. On Return paths the walking direction flips at either end. On
 * Standard paths with arrival enabled, the vehicle slows as it nears the final node.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Path Following")]
[RequireComponent (typeof (AISteering_Vehicle))]
public class AISteering_PathFollow : MonoBehaviour {
	
	public AISteering_Path path;

	private int currentNode;
	private int direction = 1;
	
	public bool arrivalBehaviour;
	public float arrivalDistance;
	
	private Vector3 targetNode;

	/// <summary>
	/// World positions cached in Start or SetNewPath; moving the path object later does not update
	/// them.
	/// </summary>
	private Vector3 [] pathNodes;

	private AISteering_Vehicle vehicle;
	
	[Range(0f,1f)]
	public float weighting = 1f;
	

	// Use this for initialization
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();

		if (path != null)
			pathNodes = path.GetPathNodeArray();
	}

	private Vector3 position;
	private float dist;
	private Vector3 d_velocity;

	// Update is called once per frame
	void Update () {
		
		if (path != null)
		{
			position = Vector3.Scale(transform.position, vehicle.fixingVector);
			targetNode = Vector3.Scale(pathNodes[currentNode], vehicle.fixingVector);
			
			d_velocity = (targetNode-position).normalized * vehicle.max_velocity;
			
			// Flips direction at either end, so GetNextPathNode steps back down the path after the
			// last node, and up again after the first.
			if (path.pathType == PathTypes.Return)
			{
				if (currentNode == 0 && direction == -1)
					direction = 1;
				if (currentNode == pathNodes.Length-1 && direction == 1)
					direction = -1;
			}
			
			// On the final node of a Standard path with arrival on, the node is never advanced,
			// and the speed ramps down instead.
			if (arrivalBehaviour && path.pathType == PathTypes.Standard && currentNode == pathNodes.Length-1)
			{
				dist = Vector3.Distance(targetNode, position);
				if ( dist < arrivalDistance)
				{					
					// Linear slowdown: 1 unit away with an arrivalDistance of 4 gives a quarter of
					// max speed.
					d_velocity = d_velocity * dist / arrivalDistance;
				}
			}
			else if (Vector3.Distance(targetNode, position) <= path.pathRadius)
			{
				currentNode = path.GetNextPathNode(currentNode, direction);
			}
				
			// Desired velocity minus current velocity is the steering force that the vehicle
			// resolves in LateUpdate.
			vehicle.currentForce += (d_velocity - vehicle.velocity) * weighting;
		}
	}

	/// <summary>
	/// Restarts at the first node going forward, and caches the new path's world nodes at once.
	/// </summary>
	public void SetNewPath(AISteering_Path newPath)
	{
		path = newPath;
		currentNode = 0;
		direction = 1;
		pathNodes = path.GetPathNodeArray();
	}
}
