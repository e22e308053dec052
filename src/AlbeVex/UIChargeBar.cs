/*
 * Shows charge as a row of pips floating over a target. SetCharge clones one pip per started unit
 * of charge, SetChargeNumber sets each pip's fill, and FixedUpdate keeps the bar 100 units above
 * the target on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIChargeBar : MonoBehaviour
    {
        public Image boardpic;
        public float size = 20f;
        GameObject m_target;
        Vector3 m_localpos;
        List<Image> m_chargelist;

        void Awake()
        {
            // The template's position is kept before it is hidden, and each pip is placed relative
            // to it.
            m_localpos = boardpic.GetComponent<RectTransform>().anchoredPosition3D;
            boardpic.gameObject.SetActive(false);
            m_chargelist = new List<Image>();
            m_chargelist.Clear();
        }

        public void SetCharge(GameObject target, float chargenum)
        {
            m_target = target;
            // Pips are charge rounded up and centred: 2.5 gives 3 pips, at x offsets −20, 0 and 20
            // when size is 20. Each call adds pips without removing the old ones.
            int pipcount = Mathf.CeilToInt(chargenum);

            float x = -size * (pipcount - 1) / 2;
            for (int i = 0; i < pipcount; i++)
            {
                var go = Instantiate(boardpic, transform, false);
                go.gameObject.SetActive(true);
                go.GetComponent<RectTransform>().anchoredPosition3D = m_localpos + new Vector3(x + i * size, 0, 0);
                m_chargelist.Add(go);
            }
        }

        public void SetChargeNumber(float charge)
        {
            for (int i = 0; i < m_chargelist.Count; i++)
            {
                Image child = m_chargelist[i].transform.GetChild(0).GetComponent<Image>();

                // Pip i takes charge − i clamped to 0..1 as every color channel of its first
                // child. Charge 1.4 gives 1, 0.4 and 0 to three pips.
                float n = charge - i;
                if (n > 1)
                {
                    n = 1;
                }else if (n < 0 )
                {
                    n = 0;
                }
                child.color = new Color(n, n, n, n);
            }
        }
        void FixedUpdate()
        {
            UpdatePosition();
        }
        public void UpdatePosition()
        {
            // m_target has to be set by SetCharge before the first FixedUpdate. The target's world
            // position goes through the hero camera to screen space, then into the parent's local
            // space through the UI camera.
            Vector3 pos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint(m_target.transform.position);
            Vector2 uipos = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, pos, AutoGameControl.GetIns().uigame.uicamera, out uipos);
            GetComponent<RectTransform>().anchoredPosition = uipos + new Vector2(0, 100);
        }
    }
}
