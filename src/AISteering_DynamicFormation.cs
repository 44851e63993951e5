/*
 * Builds a formation of slots around a leader vehicle and hands each follower an index into those
 * slots. EnterFormation and LeaveFormation change the follower count and rebuild the slot array.
 * GetFormationPoint turns the local slot for an index into a world position. Slots are laid out
 * along the vehicle's own forward and right axes, which are captured once in Start. They are
 * offset by localOffset and spaced by distanceBetweenAgents, in the shape chosen by formationType.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("AISteering/Dynamic Formation")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_DynamicFormation : MonoBehaviour {
    
	public enum FormationTypes
	{
		Line,
		Box,
		Triangle,
		Arrow,
		InvertedArrow,
		Circle
	};

	public FormationTypes formationType;

	public int rowSize;

	private int numberAgents;

	public float distanceBetweenAgents = 1f;

	private Vector3 [] localFormationPoints;

	private Vector3 forward;
	private Vector3 right;
	private Vector3 up;

	public Vector3 localOffset;

	public List<AISteering_FollowDynamicFormation> formationFollowers;


	private AISteering_Vehicle vehicle;
	// Use this for initialization
	void Start () {
		formationFollowers = new List<AISteering_FollowDynamicFormation>();
		vehicle = GetComponent<AISteering_Vehicle> ();
		forward = vehicle.vehicleForward;
		right = vehicle.vehicleRight;
		// The axis perpendicular to both right and forward; the Circle layout turns forward about
		// it.
		up = Vector3.Cross(right, forward);
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The returned index is the follower's slot, for example 2 for the third follower to join. It
	/// stays valid only until a lower index leaves and RecalculateFormationIndices shifts it down.
	/// </summary>
	public int EnterFormation(AISteering_FollowDynamicFormation follower)
	{
		formationFollowers.Add (follower);
		numberAgents++;
		RecalculateFormationPoints ();
		return numberAgents-1;
	}

	public Vector3 GetFormationPoint(int formationIndex)
	{
		return transform.TransformPoint (localFormationPoints [formationIndex]);
	}

	public void LeaveFormation(AISteering_FollowDynamicFormation follower)
	{
		// Renumbers the followers before the removal and before the count drops, while the leaving
		// follower's index is still known.
		RecalculateFormationIndices(follower.formationIndex);
		formationFollowers.Remove (follower);
		numberAgents--;
		// With no followers left, the slot array is not rebuilt, and its old contents stay in
		// place.
		if (numberAgents > 0)
		RecalculateFormationPoints ();
	}

	/// <summary>
	/// Walks the followers in list order and moves each one whose index is the next one above the
	/// gap down by one. For example, removing index 1 moves index 2 to 1, and then index 3 to 2, so
	/// the indices stay contiguous when the list order matches join order.
	/// </summary>
	void RecalculateFormationIndices(int removedIndex)
	{
		foreach(AISteering_FollowDynamicFormation f in formationFollowers)
		{
			if (f.formationIndex == removedIndex + 1)
			{
				f.formationIndex--;
				removedIndex++;
			}
		}
	}

	public void RecalculateFormationPoints()
	{
		localFormationPoints = new Vector3[numberAgents];
		switch (formationType)
		{
		case FormationTypes.Line:
			// Centres the line on localOffset: with 3 agents 1 apart, dist is 1, so the slots fall
			// at -1, 0 and 1 along right.
			float dist = 0.5f * (numberAgents-1) * distanceBetweenAgents;
			localFormationPoints = new Vector3[numberAgents];
			for (int i = 0; i < localFormationPoints.Length; i++)
			{
				localFormationPoints[i] = localOffset + right * (-dist + distanceBetweenAgents * i);
			}
			break;
		case FormationTypes.Box:
			float distH = 0.5f * (rowSize-1) * distanceBetweenAgents;
			// Row count rounded up: 7 agents in rows of 3 gives (7+2)/3 = 3 rows. distV centres
			// those rows along forward.
			int rowNumber = (numberAgents+rowSize-1)/rowSize;
			float distV = 0.5f * (rowNumber-1) *distanceBetweenAgents;
			localFormationPoints = new Vector3[numberAgents];
			for (int i = 0; i < localFormationPoints.Length; i++)
			{
				// Integer division gives the row of slot i, and i - z*rowSize gives its column.
				// With rowSize 3, slot 4 is row 1, column 1.
				int z = (i+rowSize)/rowSize-1; // current row
				localFormationPoints[i] = localOffset + right * (-distH + distanceBetweenAgents * (i - z * rowSize)) + forward * (distV - z * distanceBetweenAgents);
			}
			break;
		case FormationTypes.Triangle:
			// Smallest row index whose triangle (row r holds r+1 slots) can hold every agent. For
			// 6 agents, sqrt(41) is about 6.4, so maxRow is 2 and rows 0 to 2 hold exactly 6
			// slots. For 4 agents, maxRow is also 2, and the last row is left partly empty.
			int maxRow = (int)(0.5f * (Mathf.Pow(8*numberAgents-7, 0.5f)-1));
			localFormationPoints = new Vector3[numberAgents];
			int nr = 0;
			for (int i = 0; i <= maxRow; i++)
			{
				for (int j = 0; j <= i; j++)
				{
					// Stops filling once every agent has a slot. Later rows then break at once,
					// because nr stays equal to numberAgents.
					if (nr == numberAgents)
					{
						break;
					}
					float distT = 0.5f * i * distanceBetweenAgents;
					localFormationPoints[nr] = localOffset + right * (-distT + distanceBetweenAgents * j) + forward * ((0.5f*maxRow-i)*distanceBetweenAgents);
					nr++;
				}
			}
			break;
		case FormationTypes.Arrow:
			float distA = 0.5f * (numberAgents-1) * distanceBetweenAgents;
			for (int i = 0; i < localFormationPoints.Length; i++)
			{
				// numberAgents/2 is integer division, so the middle slot sits furthest forward.
				// With 5 agents 1 apart, distA is 2: slot 2 is at forward 1 and slots 0 and 4 are
				// at forward -1.
				localFormationPoints[i] = localOffset + forward * ((0.5f*distA)-Mathf.Abs(i-numberAgents/2)*distanceBetweenAgents) + right * (-distA + distanceBetweenAgents * i);
			}
			break;
		case FormationTypes.InvertedArrow:
			float distI = 0.5f * (numberAgents-1) * distanceBetweenAgents;
			for (int i = 0; i < localFormationPoints.Length; i++)
			{
				// Same layout as Arrow with the forward offsets negated, so the middle slot sits
				// furthest back.
				localFormationPoints[i] = localOffset + forward * (-(0.5f*distI)+Mathf.Abs(i-numberAgents/2)*distanceBetweenAgents) + right * (-distI + distanceBetweenAgents * i);
			}
			break;
		case FormationTypes.Circle:
			if (numberAgents>1)
			{
				// Spreads the slots evenly around a ring of radius distanceBetweenAgents. With 4
				// agents, each slot is turned 90 degrees further about the up axis.
				float angle = 360f/numberAgents;
				for (int i = 0; i < localFormationPoints.Length; i++)
				{
					localFormationPoints[i] = localOffset + Quaternion.Euler(up*angle*i) * forward * distanceBetweenAgents;
				}
			}
			else
			{
				// A lone agent gets the leader's own origin, without localOffset.
				localFormationPoints[0] = Vector3.zero;
			}
			break;
		}
	}
}
