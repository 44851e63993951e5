/*
 * Scores a point for this home's team when the current flag holder reaches it, then resets the
 * round.
 */
using UnityEngine;

public class Home : MonoBehaviour
{
    public CTFManager manager;
    public Teams thisTeam;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    
    void OnTriggerEnter2D(Collider2D col)
    {
        //winning condition
        if(manager.currentHolder == col.gameObject)
        {
            // The point goes to thisTeam, so each home must be set to the team whose capturers
            // CTFManager sends there.
            if(thisTeam == Teams.Red)
            {
                manager.redTeamScore++;
                manager.redTeamCounter.text = ""+ manager.redTeamScore;
            }
            else
            {
                manager.blueTeamScore++;
                manager.blueTeamCounter.text = "" + manager.blueTeamScore;
            }
            manager.Reset();
        }
    }
}
