using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("AISteering/Vision")]
[RequireComponent (typeof (AISteering_Vehicle))]
public class AISteering_Vision : MonoBehaviour {

	public float visionRadius = 5f;

	/// <summary>
	/// The other active vehicles within visionRadius, found anew each frame; never this vehicle.
	/// </summary>
	public List<AISteering_Vehicle> Neighbours { get; private set; } = new List<AISteering_Vehicle>();

	private AISteering_Vehicle vehicle;

	// Use this for initialization
	void Start () {
		vehicle = GetComponent<AISteering_Vehicle> ();
	}

	// Update is called once per frame
	void Update () {
		Neighbours.Clear();
		foreach (AISteering_Vehicle other in FindObjectsOfType<AISteering_Vehicle>())
		{
			if (other != vehicle && Vector3.Distance(other.GetVehiclePosition(), transform.position) <= visionRadius)
				Neighbours.Add(other);
		}
	}
}
