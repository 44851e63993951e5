/*
 * Keeps capture-the-flag state and retargets each team member's Seek and FollowLeader behaviours
 * as the flag is reset, captured or taken. Every object in both team lists needs both components,
 * since each method fetches them without a null check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CTFManager : MonoBehaviour
{
    public List<GameObject> redTeam;
    public List<GameObject> blueTeam;
    public GameObject currentHolder;
    public Teams currentTeam;
    public GameObject RedHome;
    public GameObject BlueHome;
    public GameObject Flag;
    public Text blueTeamCounter;
    public int blueTeamScore = 0;
    public Text redTeamCounter;
    public int redTeamScore = 0;

    /// <summary>
    /// Called after a score: every player on both teams goes back to seeking the flag and stops
    /// following any leader.
    /// </summary>
    public void Reset()
    {
        Flag.GetComponent<Flag>().Reset();
        currentHolder = null;
        foreach(GameObject obj in blueTeam)
        {
            obj.GetComponent<AISteering_Seek>().target = Flag.transform;
            obj.GetComponent<AISteering_FollowLeader>().RemoveLeader();
        }
        foreach (GameObject obj in redTeam)
        {
            obj.GetComponent<AISteering_Seek>().target = Flag.transform;
            obj.GetComponent<AISteering_FollowLeader>().RemoveLeader();
        }
    }

    /// <summary>
    /// The capturer heads for its own team's home while its teammates fall in behind it through
    /// SetLeader.
    /// </summary>
    public void CapturedFlag(GameObject capturer, Teams t)
    {
        currentHolder = capturer;
        if (t == Teams.Blue)
        {
            capturer.GetComponent<AISteering_Seek>().target = BlueHome.transform;
            SetLeader(capturer, blueTeam);
        }
        else
        {
            capturer.GetComponent<AISteering_Seek>().target = RedHome.transform;
            SetLeader(capturer, redTeam);
        }
    }

    /// <summary>
    /// Only the team that lost the flag is retargeted, and their Seek goes back to the flag, which
    /// moves with its new holder.
    /// </summary>
    public void FlagStolen(Teams oldTeam)
    {
        if (oldTeam == Teams.Blue)
        {
            foreach (GameObject obj in blueTeam)
                obj.GetComponent<AISteering_Seek>().target = Flag.transform;
        }
        else
        {
            foreach (GameObject obj in redTeam)
                obj.GetComponent<AISteering_Seek>().target = Flag.transform;
        }
    }
    
    void SetLeader(GameObject Leader, List<GameObject> team)
    {
        foreach(GameObject obj in team)
        {
            // Skips the leader so it does not follow itself.
            if(Leader!=obj)
                obj.GetComponent<AISteering_FollowLeader>().SetLeader(Leader);
        }
    }
}
