/*
 * Boss health bar. SetBoss binds a boss, slides the bar in, starts the boss music and runs a
 * 3-second warning during which the virtual joystick is hidden. SetLiftBar reads the boss's HP and
 * life percent, updates the numbers and tweens the fill. It needs SetBoss to have set m_boss
 * first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UIBossLifeBar : MonoBehaviour
    {
        public RectTransform changeImg;
        public Text clifetext;
        public Text tlifetext;
        public Text bossname;
        public UIBossShow bossshow;
       
        [HideInInspector]
        public GameObject m_boss;

        float m_currectlife;
        float m_maxlife;

        float imageWith;
        float imagehigh;
        Vector3 basepos;

        Tweener m_tw;

        void Awake()
        {
            imageWith = changeImg.rect.width;
            imagehigh = changeImg.rect.height;
            basepos = GetComponent<RectTransform>().anchoredPosition3D;
            // Hidden until a boss appears.
            gameObject.SetActive(false);
            bossshow.gameObject.SetActive(false);
            m_tw = null;
        }

        public void SetBoss(GameObject boss)
        {
            m_boss = boss;
            gameObject.SetActive(true);
            bossshow.gameObject.SetActive(true);
            // Adding -basepos.y places the bar at anchored y 0, from which it slides back to
            // basepos over 0.6 s.
            GetComponent<RectTransform>().anchoredPosition3D = basepos + new Vector3(0,-basepos.y,0);
            GetComponent<RectTransform>().DOAnchorPos3D(basepos, 0.6f);
            bossname.text = m_boss.GetComponent<ActorBase>().actorID;
            SetLiftBar(true);
            StartCoroutine("SetBossWarning");
            GameSound.GetIns().PlayMusic(GameSound.GetIns().bossbgm);
        }

        IEnumerator SetBossWarning()
        {
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            bossshow.ShowBoss(AutoMapConfig.GetIns().GetGroup(), m_boss.GetComponent<ActorBase>().actorID);
            // WaitForSeconds uses scaled time, so the warning lasts longer while the game is
            // slowed or paused.
            yield return new WaitForSeconds(3);
            bossshow.HideBoss();
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
        }

        public void SetLiftBar(bool isBaseSet)
        {
            m_maxlife = m_boss.GetComponent<ActorBase>().GetActorAttribute(AttType.Hp, false);
            // Current life is m_lifePercent times max. Example: max 2000 and percent 0.25 give
            // 500; a negative result is clamped to 0.
            m_currectlife = m_boss.GetComponent<ActorBase>().m_lifePercent * m_maxlife;
            if (m_currectlife < 0)
            {
                m_currectlife = 0;
            }
            if (isBaseSet)
            {
                // The first set shows the bar full, whatever the percent.
                m_currectlife = m_maxlife;
            }
            clifetext.text = string.Empty + (int)m_currectlife;
            tlifetext.text = string.Empty + (int)m_maxlife;
            float tovalue = m_currectlife / m_maxlife;
            if (m_tw != null && m_tw.IsPlaying())
            {
                // A running tween is completed first, so the next one starts from the last target
                // and quick hits stay in order.
                m_tw.Complete();
            }
            m_tw = changeImg.GetComponent<Image>().DOFillAmount(tovalue, 0.1f);
        }
    }
}
