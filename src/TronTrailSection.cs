/*
 * Plain record of one trail sample holding a position, an up direction and a time; the
 * two-argument constructor leaves upDir at zero.
 */
using UnityEngine;

class TronTrailSection
{
	public Vector3 point; //当前帧刷下来的point点
	public Vector3 upDir;
	public float time;
	public TronTrailSection(Vector3 p, float t)
	{
		point = p;
		time = t ;
	}

	public TronTrailSection()
	{
	}
}
