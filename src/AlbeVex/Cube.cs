/*
 * Map cube that remembers its start position and material colour. CubeMove stores a curve,
 * normalised direction, duration and length, taking the cube's current position as base.
 * ChangeColor fades the colour from a dimmed tone back to base.
 */
using UnityEngine;
using System.Collections;

namespace AlbeVex
{

    public class Cube : MonoBehaviour
    {
        private float m_totleTime = 1f;
        private float m_maxLength = 1f;

        private AnimationCurve m_curve;
        private Vector3 m_dir;
        private Vector3 m_basePos;
        private Color m_baseColor;
        private float m_delay;

        // Use this for initialization
        void Start()
        {
            m_basePos = transform.position;
            // Reading .material gives this renderer its own material instance, so colour changes
            // affect only this cube.
            m_baseColor = GetComponent<MeshRenderer>().material.color;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void CubeMove(AnimationCurve movecurve, Vector3 movedir, float totime, float len)
        {
            // Resets m_delay and re-takes the base position from where the cube is now, so each
            // call starts afresh.
            m_basePos = transform.position;
            m_delay = 0;
            m_curve = movecurve;
            m_dir = movedir.normalized;
            m_totleTime = totime;
            m_maxLength = len;
        }

        public void HightLightFadeCube(ColorEffectData efdata)
        {
        }

        private IEnumerator ChangeColor(ColorEffectData efdata)
        {
            float delay = 0;
            Color color = m_baseColor;
            // Only RGB is scaled, and alpha keeps base. For example, range 0.5 turns base (0.8,
            // 0.6, 0.4) into (0.4, 0.3, 0.2).
            color.r *= efdata.range;
            color.g *= efdata.range;
            color.b *= efdata.range;
            while (delay < efdata.flashTime)
            {
                Color setcolor = new Color();
                // Interpolates from the dimmed colour back to base over flashTime seconds.
                float f = delay / efdata.flashTime;
                setcolor.a = (m_baseColor.a - color.a) * f + color.a;
                setcolor.r = (m_baseColor.r - color.r) * f + color.r;
                setcolor.g = (m_baseColor.g - color.g) * f + color.g;
                setcolor.b = (m_baseColor.b - color.b) * f + color.b;
                GetComponent<MeshRenderer>().material.color = setcolor;
                delay += Time.deltaTime;
                yield return null;
            }
            // Snaps exactly to base, since the last loop frame stops short of f reaching 1.
            GetComponent<MeshRenderer>().material.color = m_baseColor;
        }
    }
}
