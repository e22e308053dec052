/*
 * Logs Mathf.Atan2 in degrees for twelve points around the origin, the eight at (±2,±1) and
 * (±1,±2) plus the four axis directions, to show the angle's sign and range in each quadrant.
 */
using UnityEngine;

public class TestAtan2 : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Atan2 takes y first, so each label lists x then y; results lie in (-180, 180], so (2,1)
		// gives about 26.57 and (-1,0) gives 180.
		float test = Mathf.Atan2(1,2) * Mathf.Rad2Deg;
		Debug.Log("vector 2,1 = " + test);
		test = Mathf.Atan2(2,1) * Mathf.Rad2Deg;
		Debug.Log("vector 1,2 = " + test);
		test = Mathf.Atan2(2,-1) * Mathf.Rad2Deg; 
		Debug.Log("vector -1,2 = " + test);
		test = Mathf.Atan2(1,-2) * Mathf.Rad2Deg; 
		Debug.Log("vector -2,1 = " + test);
		// Below the x axis the angles turn negative, so (-2,-1) gives about -153.43 rather than
		// 206.57.
		test = Mathf.Atan2(-1,-2) * Mathf.Rad2Deg; 
		Debug.Log("vector -2,-1 = " + test);
		test = Mathf.Atan2(-2,-1) * Mathf.Rad2Deg; 
		Debug.Log("vector -1,-2 = " + test);
		test = Mathf.Atan2(-2,1) * Mathf.Rad2Deg; 
		Debug.Log("vector 1,-2 = " + test);
		test = Mathf.Atan2(-1,2) * Mathf.Rad2Deg;
		Debug.Log("vector 2,-1 = " + test);
		test = Mathf.Atan2(0,1) * Mathf.Rad2Deg; 
		Debug.Log("vector 1,0 = " + test);
		test = Mathf.Atan2(1,0) * Mathf.Rad2Deg; 
		Debug.Log("vector 0,1 = " + test);
		test = Mathf.Atan2(0,-1) * Mathf.Rad2Deg; 
		Debug.Log("vector -1,0 = " + test);
		test = Mathf.Atan2(-1,0) * Mathf.Rad2Deg; 
		Debug.Log("vector 0,-1 = " + test);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
