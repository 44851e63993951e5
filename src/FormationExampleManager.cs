/*
 * Spawns a follower at the formation object each time Space is pressed and joins it to that
 * object's dynamic formation.
 */
using UnityEngine;

public class FormationExampleManager : MonoBehaviour
{
    public GameObject followers;
    public GameObject formationObject;
    public AISteering_DynamicFormation formation;

    // Use this for initialization
    void Start ()
    {
        formation = formationObject.GetComponent<AISteering_DynamicFormation>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Space))
        {
            GameObject obj = Instantiate(followers, formationObject.transform.position, formationObject.transform.rotation)as GameObject;
            // The GameObject overload looks up AISteering_DynamicFormation on the object and logs
            // an error if it is absent.
            obj.GetComponent<AISteering_FollowDynamicFormation>().SetFormationLeader(formationObject);

        }
	}
}
