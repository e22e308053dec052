/*
 * Draws a regular polygon with pointnum corners and radius radio in the local XZ plane using the
 * LineRenderer, rebuilding it every frame so inspector changes show at once.
 */
using UnityEngine;
/// <summary>
/// 用linereader画多变行平面的脚本
/// </summary>
public class PolygonPlane : MonoBehaviour {

	[Range(2,50)]
	public int pointnum;
	public float radio;
	public float width = 0.3f;
	private LineRenderer m_linerender;

	void Awake()
	{
		m_linerender = GetComponent<LineRenderer>();
	}

	// Use this for initialization
	void Start () {
		PolygonUpdate ();
	}

	void Update () {
		PolygonUpdate ();
	}

	void PolygonUpdate()
	{
		// Two points make a single segment, so looping stays off; from three points up, the last
		// point joins back to the first.
		if (pointnum < 3)
		{
			m_linerender.loop = false;
		}
		else
		{
			m_linerender.loop = true;
		}
		m_linerender.widthMultiplier = width;
		m_linerender.useWorldSpace = false;
		m_linerender.positionCount = pointnum;
		// Corners are evenly spaced; for example, pointnum 4 gives 90° steps, with corners at
		// (r,0,0), (0,0,r), (-r,0,0) and (0,0,-r).
		float per = 360f / pointnum * Mathf.Deg2Rad;
		for (int i = 0; i < pointnum; i++)
		{
			Vector3 point = new Vector3();
			float rad = per * i;
			point.x = radio * Mathf.Cos(rad);
			point.z = radio * Mathf.Sin(rad);
			point.y = 0f;
			m_linerender.SetPosition(i, point);
		}
	}
}
