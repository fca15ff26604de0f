using UnityEngine;

/// <summary>
/// Empty behaviour that only marks the help canvas object.
/// </summary>
public class helpCanvas : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
