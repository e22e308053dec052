/*
 * Grows a trigger collider along curve and sends a highlight message to floor cubes on the
 * Map_floor layer at the chosen contact phase, with a strength read from colorcurve at the current
 * progress. Start adds the collider, and Update resizes it every frame. When the elapsed time
 * reaches speed seconds, the collider is rebuilt and the cycle restarts if isRepeat is set;
 * otherwise the whole object is destroyed half a second later.
 */
using UnityEngine;
using AlbeVex;

/// <summary>
/// 地板变色特效，通常用在关卡场景的地板上
/// 1.可以选择触发范围和范围变化 sphere or box
/// 2.可以选择开始动作到激活触发
/// </summary>
public class MapCubeColorEffect : MonoBehaviour {

	public enum ColliderType
	{ 
	    Sphere = 1,
		Box = 2,
	}

	public enum TriggerPoint
	{
		Begin = 1,
		Update = 2,
		End = 3,
	}

	public AnimationCurve curve;
	public Vector3 maxSize;
	public float speed;
	public TriggerPoint triggerPoint = TriggerPoint.Begin;
	public ColliderType colliderType;
	public AnimationCurve colorcurve;

	public bool isRepeat;
	public float flashTime = 1.0f;
	/// <summary>
	/// Elapsed time in the current cycle, running from 0 to speed seconds.
	/// </summary>
	private float m_delay;
	// Use this for initialization
	void Start () 
	{
		m_delay = 0;
		AddColliderByType();
		transform.position = transform.position + new Vector3(0,0.1f,0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// speed is the cycle length in seconds, so m_delay / speed runs from 0 to 1; clamping here
		// keeps the last frame reading the curve at exactly 1.
		if (m_delay >= speed)
		{
			m_delay = speed;
			if (isRepeat)
			{
				// Swapping in a fresh collider sized at curve(0) restarts the growth from the
				// beginning.
				RemoveColliderByType();
				m_delay = 0;
				AddColliderByType();
			}
			else
			{
				// Until the delayed destroy, each frame clamps again, requests the destroy again
				// and holds the collider at its curve(1) size.
				Destroy(this.gameObject,0.5f);
			}
		}
		// For example, speed 2 and m_delay 0.5 read the curve at 0.25; speed 0 makes the ratio
		// 0/0, a NaN.
		float p = curve.Evaluate(m_delay / speed);
		if (colliderType == ColliderType.Sphere)
		{
			SphereCollider collider = GetComponent<SphereCollider>();
			// A sphere uses only maxSize.x as its full radius, while a box scales all three axes.
			collider.radius = p * maxSize.x;
		}
		else if (colliderType == ColliderType.Box)
		{
			BoxCollider collider = GetComponent<BoxCollider>();
			collider.size = maxSize * p;
		}
		// Time is added after sizing, so the first frame of a cycle uses progress 0.
		m_delay += Time.deltaTime;
	}

	/// <summary>
	/// Adds the collider by type.
	/// </summary>
	void AddColliderByType()
	{
		if (colliderType == ColliderType.Sphere)
		{
			SphereCollider collider = this.gameObject.AddComponent<SphereCollider>();
			// Starting at curve(0) matches the size that Update applies on its first frame.
			collider.radius = curve.Evaluate(0) * maxSize.x;
			collider.isTrigger = true;
		}
		else if (colliderType == ColliderType.Box)
		{
			BoxCollider collider = this.gameObject.AddComponent<BoxCollider>();
			collider.size = curve.Evaluate(0) * maxSize;
			collider.isTrigger = true;
		}
	}

	/// <summary>
	/// Removes the collider by type.
	/// </summary>
	void RemoveColliderByType()
	{
		if (colliderType == ColliderType.Sphere)
		{
			// The check skips Destroy when the collider is already gone.
			if (gameObject.GetComponent<SphereCollider>())
			{
				Destroy(gameObject.GetComponent<SphereCollider>());
			}
		}
		else if (colliderType == ColliderType.Box)
		{
			if (gameObject.GetComponent<BoxCollider>())
			{
				Destroy(gameObject.GetComponent<BoxCollider>());
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Only the handler that matches triggerPoint acts: Begin on enter, Update on every physics
		// step while overlapping, and End on exit.
		if (triggerPoint == TriggerPoint.Begin)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Map_floor"))
			{
				// Cubes reached later in the cycle get later colorcurve values, and
				// DontRequireReceiver lets cubes without a HightLightFadeCube handler ignore the
				// message.
				var data = new ColorEffectData(flashTime, colorcurve.Evaluate(m_delay / speed));
				other.gameObject.SendMessage("HightLightFadeCube", data, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (triggerPoint == TriggerPoint.Update)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Map_floor"))
			{
				var data = new ColorEffectData(flashTime, colorcurve.Evaluate(m_delay / speed));
				other.gameObject.SendMessage("HightLightFadeCube", data, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (triggerPoint == TriggerPoint.End)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Map_floor"))
			{
				var data = new ColorEffectData(flashTime, colorcurve.Evaluate(m_delay / speed));
				other.gameObject.SendMessage("HightLightFadeCube", data, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
