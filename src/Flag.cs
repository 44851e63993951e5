using UnityEngine;

public class Flag : MonoBehaviour
{
    bool captured;
    string currentTeam;
    GameObject capturer;
    public CTFManager manager;

    /// <summary>
    /// Clears ownership before moving, so Update stops snapping the flag to the old capturer.
    /// </summary>
    public void Reset()
    {
        captured = false;
        currentTeam = null;
        capturer = null;
        //random nudge
        transform.position = Random.insideUnitCircle * 10;
    }
    
    void Update()
    {
        //if captured, constantly follow the capturer
        if (captured)
        {
            transform.position = capturer.transform.position;
        }
    }
    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            //if currently flags held & held by someone other than our team, we lost it
            if (capturer != null && currentTeam != col.name)
            {
                // Runs before the capture below so the losing team is retargeted before the
                // winning team takes over.
                manager.FlagStolen(GetTeamFromString(currentTeam));
            }
            //if its not held or held by someone on opposite team, capture it          
            if ((captured && col.name != currentTeam) || !captured)
            {
                captured = true;
                currentTeam = col.name;
                capturer = col.gameObject;
                manager.CapturedFlag(col.gameObject, GetTeamFromString(currentTeam));
            }
        }
    }

    /// <summary>
    /// Any name other than "Red" maps to Blue, including null.
    /// </summary>
    Teams GetTeamFromString(string teamName)
    {
        if (teamName == "Red")
            return Teams.Red;
        else
            return Teams.Blue;
    }
}
