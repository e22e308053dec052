using UnityEngine;

/// <summary>
/// 让物体以自身的中心点开始旋转。Vfx用
/// </summary>
public class RotateXYZ : MonoBehaviour {

	public float XSpeed;
	public float YSpeed;
	public float ZSpeed;
	
	// Update is called once per frame
	void Update () 
	{
		// Speeds are degrees per second about each axis, scaled by frame time so the spin is
		// independent of frame rate.
		transform.Rotate (new Vector3 (Time.deltaTime * XSpeed, Time.deltaTime * YSpeed, Time.deltaTime * ZSpeed));
	}
}
