/*
 * Splits a vector into its parts along and across another vector's direction, whatever that
 * vector's length.
 */
using UnityEngine;

public static class AISteeringExtensions
{	
	public static Vector3 perpendicularComponent(this Vector3 v, Vector3 u)
	{
		return v - (Vector3.Dot(v, u.normalized) * u.normalized);
	}
	
	public static Vector3 parallelComponent(this Vector3 v, Vector3 u)
	{
		return Vector3.Dot(v, u.normalized) * u.normalized;
	}
}
