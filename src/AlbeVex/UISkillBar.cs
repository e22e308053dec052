/*
 * Shows a skill's charge as energy filling a bar. tipic's fillAmount is 1 minus current/max, so
 * the image covers the unfilled part and reaches 0 when the bar is full. AddEnergy turns a full
 * bar into a lit charge and animates the fill, and a click or the Jump button spends that charge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

namespace AlbeVex
{
    public class UISkillBar : MonoBehaviour, IPointerClickHandler
    {
        public Image icon;
        public Image tipic;
        public int skillindex;

        [HideInInspector]
        public UIGamePlay uigameplay;
        public bool isDebug = true;

        int m_size;

        int m_currectEnergy; //当前能量
        int m_maxEnergy;     //最大能量
        int m_lightNum;      //亮灯数目
        /// <summary>
        /// Energy the bar currently displays; it lags m_currectEnergy until the fill tween
        /// finishes.
        /// </summary>
        int m_showEnergy;

        Tweener m_energyT;

        void Awake()
        {
            m_showEnergy = 0;
            m_lightNum = 0;
            m_currectEnergy = 0;
            m_maxEnergy = 100;
            m_size = 1;
            SetSkillInfor(m_currectEnergy, m_maxEnergy, 0, 3);
        }

        /// <summary>
        /// 设置技能信息
        /// </summary>
        public void SetSkillInfor(int cnergy, int menergy, int light, int size)
        {
            m_lightNum = light;
            // Charges are capped at one, so the 3 passed from Awake becomes 1; menergy must be
            // non-zero for the fill ratio below.
            m_size = size;

            if (m_size > 1)
            {
                m_size = 1;
            }

            m_showEnergy = cnergy;
            m_currectEnergy = cnergy;
            m_maxEnergy = menergy;

            tipic.fillAmount = 1 - ((float)cnergy / menergy);
        }


        /// <summary>
        /// 添加能量 
        /// </summary>
        public void AddEnergy(int addenergy)
        {

            m_currectEnergy = m_currectEnergy + addenergy;

            // Example with max 100, one charge slot, no lit charge and 80 energy: adding 50 gives
            // 130, which lights the charge and clamps energy to 100. The next pass finds the slot
            // full and breaks, so the bar ends full.
            while (m_currectEnergy >= m_maxEnergy)
            {
                if (m_lightNum < m_size)
                {
                    m_lightNum++;
                    if (m_lightNum < m_size)
                    {
                        m_currectEnergy = m_currectEnergy - m_maxEnergy;
                    }
                    else
                    {
                        m_currectEnergy = m_maxEnergy;
                    }
                }
                else
                {
                    m_currectEnergy = m_maxEnergy;
                    break;
                }
            }
            // If energy fell below what is displayed, the cover is cleared to 0 first, so the
            // tween starts from a full-looking bar.
            if (m_currectEnergy < m_showEnergy)
            {
                tipic.fillAmount = 0;
                m_showEnergy = 0;
            }
            // An unfinished tween is killed without completing, so its OnAddEnd does not run and
            // only the new tween drives the fill.
            if (m_energyT != null)
            {
                m_energyT.Kill(false);
            }
            m_energyT = tipic.DOFillAmount(1 - (float)m_currectEnergy / m_maxEnergy, 0.5f).OnComplete(OnAddEnd);
        }

        public void OnAddEnd()
        {
            m_showEnergy = m_currectEnergy;
            m_energyT = null;
        }

        void Update()
        {
            // The Jump button runs the same handler as a click, passing null event data, which the
            // handler never reads.
            if (Input.GetButtonDown("Jump"))
            {
                this.OnPointerClick(null);
            }
        }

        /// <summary>
        /// 技能图标点击触发
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_lightNum > 0)
            {
                m_lightNum--;

                // The spent charge empties the bar, so energy fills it again from 0.
                if (m_lightNum == 0)
                {
                    if (m_energyT != null)
                    {
                        m_energyT.Kill(false);
                    }
                    SetSkillInfor(0, m_maxEnergy, 0, m_size);
                }

            }
            else
            {
                if (isDebug)
                {

                }
            }
        }
    }
}
