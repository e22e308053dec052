/*
 * Sets the Line renderer's end point and widens its far end by an angle that shrinks from
 * maxdegreen to zero over scaledelay seconds, leaving a fixed 0.06 width.
 */
using UnityEngine;

/// <summary>
/// 根据距离等比例缩放的单个或成组的瞄准线
/// 根据距离不同缩放线的width
/// </summary>
public class ScaleAimingLine : MonoBehaviour {

	public float maxdegreen = 15;
	public float maxLen = 100f;
	public float scaledelay = 1.0f;
	public GameObject Line;

	private float m_delay;

	void Start()
	{
		m_delay = scaledelay;
	}

	void Update ()
	{
		Vector3 endPoint = new Vector3 (0, 0, maxLen);
		float len = (endPoint - transform.position).magnitude;
		m_delay -= Time.deltaTime;
		if (m_delay < 0)
			m_delay = 0;
		// The width is the opposite side of the current angle at distance len; for example, len
		// 100 at 15° adds about 26.8, which drops to 0 when m_delay reaches 0.
		float width = len * Mathf.Tan(maxdegreen * (m_delay / scaledelay) * Mathf.Deg2Rad);
		Line.GetComponent<LineRenderer>().startWidth = 0.06f;
		Line.GetComponent<LineRenderer>().endWidth = 0.06f + width;
		Line.GetComponent<LineRenderer>().SetPosition(1, endPoint);
	}
}
