/*
 * Shows a life bar for one GameObject, sliding it in from 200 units below its laid-out spot and
 * scaling an inner image to the life fraction. Once hero is set, Update reads its ActorBase life
 * fraction each frame and redraws. The slide uses real time, so Time.timeScale does not affect it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UILifeBar : MonoBehaviour
    {
        public RectTransform changeImg;
        public Text clifetext;
        public Text tlifetext;
        float maxLife = 100;
        float currectLife = 100;
        [HideInInspector]
        public GameObject hero;
        float imageWith;
        Vector3 m_baseApos;
        float realdelay;
        float lasttime;

        private void Awake()
        {
            m_baseApos = GetComponent<RectTransform>().anchoredPosition3D;
            imageWith = changeImg.rect.width;
            // Starts 200 units below the base so ShowLifeBar slides it up into place.
            GetComponent<RectTransform>().anchoredPosition3D += new Vector3(0, -200, 0);
        }

        private void Start()
        {
            lasttime = Time.realtimeSinceStartup;
            realdelay = 0;
        }

        private void Update()
        {
            //get realtime delay
            realdelay = Time.realtimeSinceStartup - lasttime;
            lasttime = Time.realtimeSinceStartup;

            if (hero != null)
            {
                // While hero is set, this overrides any value from SetLifeBar each frame.
                currectLife = hero.GetComponent<ActorBase>().m_lifePercent * maxLife;
                UpdateLifeBar();
            }
        }

        public void ShowLifeBar()
        {
             StartCoroutine("MoveLifeBar", m_baseApos);
        }

        public void HideLifeBar()
        {
            StartCoroutine("MoveLifeBar", m_baseApos + new Vector3(0, -200, 0));
        }

        public void SetLifeBar(float maxlife, float currectlife)
        {
            maxLife = maxlife;
            currectLife = currectlife;
            Debug.Log("life bar maxlife=" + maxlife + "  clife=" + currectlife);
            UpdateLifeBar();
        }

        public void UpdateLifeBar()
        {
            float per = currectLife / maxLife;
            // Example: 50 of 100 life on a 300-wide image gives 150.
            float value = per * imageWith;
            changeImg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
            clifetext.text = string.Empty + currectLife;
            tlifetext.text = string.Empty + maxLife;
        }
        

        System.Collections.IEnumerator MoveLifeBar(Vector3 movetoApos)
        {
            float delay = 0;
            Vector3 currectApos = GetComponent<RectTransform>().anchoredPosition3D;
            Vector3 vp = movetoApos - currectApos;
            // Moves one full offset per second of real time, then takes back the last frame's
            // overshoot: at delay 1.02 it has moved 1.02 offsets, so 0.02 is subtracted.
            while (delay < 1)
            {
                GetComponent<RectTransform>().anchoredPosition3D += vp * realdelay;
                delay += realdelay;
                yield return null;
            }
            GetComponent<RectTransform>().anchoredPosition3D -= vp * (delay - 1);
        }
    }

}
