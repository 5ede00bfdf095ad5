using UnityEngine;

/// <summary>
/// Sample script for resetting the 
/// Plane so it can move infinitely backwards
/// </summary>
public class ResetPlane : MonoBehaviour {

    /// <summary>
    /// Our Plane Container 1
    /// </summary>
    public GameObject plane1;

    /// <summary>
    /// Our Plane Container 2
    /// </summary>
    public GameObject plane2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Names must match the scene objects exactly, "Posion" spelling included; any other collider
    /// is only logged.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.name);

        //if object's name equal to plane1EndPosion
        if (other.gameObject.name == "plane1EndPosion")
        {
            // Plane1 goes 10 units below plane2 on local x and keeps plane2's y and z, so plane2
            // at x=5 puts plane1 at x=-5.
            Debug.Log("plane1 triggered");
            //move the position of plane 1 to plane 2 x position -10
            plane1.transform.localPosition = new Vector3(plane2.transform.localPosition.x - 10, plane2.transform.localPosition.y, plane2.transform.localPosition.z);
        }
        else if (other.gameObject.name == "plane2EndPosion")
        {
            // Plane2 goes 10 units below plane1 the same way.
            Debug.Log("plane2 triggered");
            plane2.transform.localPosition = new Vector3(plane1.transform.localPosition.x - 10, plane1.transform.localPosition.y, plane1.transform.localPosition.z);
        }
    }
}
