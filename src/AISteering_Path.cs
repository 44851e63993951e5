/*
 * Holds a path as nodes in this object's local space, and converts them to world positions on
 * request. It also picks the next node index for the path type. Standard paths stop at the last
 * node, Loop paths wrap to the first, and Return paths turn back toward the start.
 */
using UnityEngine;

public enum PathTypes
{
	Standard,
	Loop,
	Return
}
[System.Serializable]
[AddComponentMenu("AISteering/Path")]
public class AISteering_Path : MonoBehaviour {
	
	public float pathRadius;

	public PathTypes pathType;
	
	public Vector3[] pathNodes = new Vector3[0];
	
	/// <summary>
	/// Node positions set in local space; pathNodes is derived from them.
	/// </summary>
	public Vector3[] localPathNodes = new Vector3[0];
	
	/// <summary>
	/// Reports the cached world array, which is only refreshed by GetPathNodeArray.
	/// </summary>
	public int GetLength() { return pathNodes.Length; }
	
	/// <summary>
	/// Rebuilds the world positions from the current transform on each call, so callers holding an
	/// older array do not see later moves.
	/// </summary>
	public Vector3[] GetPathNodeArray() {
		pathNodes = new Vector3[localPathNodes.Length];
		for (int i = 0; i < localPathNodes.Length; i++)
		{
			pathNodes[i] = transform.TransformPoint(localPathNodes[i]);
		}
		return pathNodes;
	}
	
	/// <summary>
	/// Before the last node, the index simply steps by direction, which may be -1. At or past the
	/// last node, the path type decides. The result is always clamped into the valid range: with 4
	/// nodes on a Return path, node 3 gives 2.
	/// </summary>
	public int GetNextPathNode(int currentNode, int direction) {
		int next = currentNode;
		
		if (currentNode < localPathNodes.Length - 1)
		{			
			next = currentNode + direction;
		}
		else if (currentNode >= localPathNodes.Length - 1)
		{
			if (pathType == PathTypes.Standard)
				next = localPathNodes.Length - 1; // Stay on last node
			else if (pathType == PathTypes.Loop)
				next = 0; // Go back to first node
			if (pathType == PathTypes.Return)
				next = localPathNodes.Length - 2; // Go back along the path
		}
		// A single-node Return path would give -1, so this clamp keeps it on node 0.
		if (next < 0)
			next = 0;
		else if (next > localPathNodes.Length - 1)
			return localPathNodes.Length - 1;

		return next;
	}
}
