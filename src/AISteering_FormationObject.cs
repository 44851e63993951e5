using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("AISteering/Formation Objects")]
public class AISteering_FormationObject : MonoBehaviour {

	public List<Transform> formationPoints;

	public List<AISteering_FollowFormationObject> formationFollowers;

	void Start () {
		// The lists are reset at start, so slots or followers set in the inspector are replaced.
		formationPoints = new List<Transform>();
		formationFollowers = new List<AISteering_FollowFormationObject>();
		Transform [] t = GetComponentsInChildren<Transform>();
		for (int i = 0; i < t.Length; i++)
		{
			// don't want to count the parent formation object
			if (t[i] != transform)
				formationPoints.Add(t[i]);
		}
	}

	public Transform EnterFormation(AISteering_FollowFormationObject follower)
	{
		// number of followers is the index for the formation
		int i = formationFollowers.Count;
		// Slots go by follower count, so the follower count can never exceed the number of child
		// points.
		if (i < formationPoints.Count)
		{
			formationFollowers.Add(follower);
			// simply finding the transform child of this parent
			return formationPoints[i];
		}
		else
		{
			Debug.LogError("All formation points assigned to " + gameObject.name);
			return null;
		}
	}

	public void LeaveFormation(AISteering_FollowFormationObject followerToBeRemoved)
	{
		if (formationFollowers.Contains(followerToBeRemoved))
		{
			// get the index of the removed follower
			int i = formationFollowers.IndexOf(followerToBeRemoved);
			// remove the follower from the list so the count is correct
			formationFollowers.RemoveAt(i);
			
			// Everyone after the leaver moves up one slot so the slots stay filled from the front.
			for (int j = i; j < formationFollowers.Count; j++)
			{
				formationFollowers[j].ResetFormationPosition(formationPoints[j]);
			}
		}
		else
		{
			Debug.LogError(followerToBeRemoved.gameObject.name + " tried to leave formation: " + gameObject.name + "but the agent \ndoes not belong to this formation");
		}
	}
}
