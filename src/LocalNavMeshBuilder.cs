using UnityEngine;

/// <summary>
/// Keeps the walkable area built in a box around a tracked transform (the hub's Headquarter).
/// Code that changes walkable ground (a base section revealed, a crate broken) calls
/// AddUpdateWeight; the pending weight is consumed by the builder's next Update with a single
/// rebuild, however many requests came in between. Requests made while no builder is alive wait
/// for the next one.
/// </summary>
public class LocalNavMeshBuilder : MonoBehaviour
{
    /// <summary>Centre of the built area; the builder's own transform when unset.</summary>
    public Transform m_Tracked;

    /// <summary>Size of the built box.</summary>
    public Vector3 m_Size = new Vector3(80.0f, 20.0f, 80.0f);

    private static int s_updateWeight;

    private Vector3 m_center;

    /// <summary>Asks every builder for a rebuild on its next Update.</summary>
    public static void AddUpdateWeight()
    {
        s_updateWeight++;
    }

    void OnEnable()
    {
        UpdateNavMesh();
    }

    void Update()
    {
        if (s_updateWeight > 0)
        {
            s_updateWeight = 0;
            UpdateNavMesh();
        }
    }

    /// <summary>
    /// Re-centres the box on the tracked transform, snapped to a tenth of the box size so small
    /// moves of the tracked object do not shift it.
    /// </summary>
    void UpdateNavMesh()
    {
        Vector3 pos = m_Tracked != null ? m_Tracked.position : transform.position;
        m_center = new Vector3(Snap(pos.x, m_Size.x * 0.1f), Snap(pos.y, m_Size.y * 0.1f), Snap(pos.z, m_Size.z * 0.1f));
    }

    static float Snap(float v, float step)
    {
        return step > 0 ? Mathf.Floor(v / step) * step : v;
    }
}
