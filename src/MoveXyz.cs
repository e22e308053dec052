using UnityEngine;

/// <summary>
/// 瞬移的vfx
/// </summary>
public class MoveXyz : MonoBehaviour {

	public Vector3 moveDir;
	public float moveTime;
	public int moveType = 1;

	private Vector3 basepos;
	private float m_delay;
	// Use this for initialization
	void Start () 
	{
		basepos = transform.localPosition;
		m_delay = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_delay += Time.deltaTime;
		// Wraps elapsed time so the object slides along moveDir for moveTime, then snaps back to
		// basepos. moveTime must be above zero or this loop never ends.
		while(m_delay > moveTime)
		{
			m_delay -= moveTime;
		}
		transform.localPosition = basepos + moveDir * (m_delay / moveTime);
	}
}
