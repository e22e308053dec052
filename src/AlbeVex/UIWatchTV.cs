/*
 * Runs a cooldown-gated gold reward panel. Awake starts it in the waiting state, starts a ticking
 * coroutine and fixes the reward from the data config for the next player level. TimeTick compares
 * the saved watch time with now every 0.3 s, shows the remaining minutes and seconds, and unlocks
 * the button once freetime seconds have passed. WatchTV then restarts the cooldown and pays out,
 * and WatchCallBack pays out when a video reports state 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UIWatchTV : MonoBehaviour
    {
        public GameObject board;
        public Text timetext;
        public Image timeboard;
        public Text rewardtext;
        public Button btn;

        public int freetime;
        bool m_canshowvideo = false;
        int m_reward;

        private void Awake()
        {
            ResetWatch(false);
            StartCoroutine("TimeTick");
            // The reward is read once, for player level plus one, so level changes while the panel
            // is open do not change it.
            m_reward = DataConfig.GetIns().GetVideoReward(GameManager.GetGameManager().GetPlayerLevel() + 1);
            rewardtext.text = "+" + m_reward;
        }
        public void ResetWatch(bool showvideo)
        {
            if (showvideo)
            {
                m_canshowvideo = true;
                btn.GetComponent<Image>().color = Color.white;
                timeboard.gameObject.SetActive(false);
                rewardtext.gameObject.SetActive(true);
            }
            else
            {
                m_canshowvideo = false;
                btn.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                rewardtext.gameObject.SetActive(false);
                timeboard.gameObject.SetActive(true);
            }
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        public void WatchTV()
        {
            if (m_canshowvideo)
            {
                // The saved time is reset before paying, so the next tick sees the cooldown
                // running again and greys the button.
                GameManager.GetGameManager().ResetTimeByType(TimeType.WatchVIDEO);
                ResetWatch(false);
                ShowReward();
            }
        }
        public void WatchCallBack(int state)
        {
            TrackingManager.GetIns().WatchVidio("watch_tv", state);
            if (state == 1)
            {
                ShowReward();
            }
        }
        void ShowReward()
        {
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, m_reward);
            TrackingManager.GetIns().GetGold(m_reward, "WatchTv");
            StartCoroutine("PlayReward");
        }
        IEnumerator PlayReward()
        {
            // Waits one frame before refreshing the gold display and spawning the floating label.
            yield return null;
            AutoGameControl.GetIns().uigame.RefreshGold();
            // A copy of the reward text rises 200 units over 0.8 s. Its text and each child's
            // Image fade out over the last 0.4 s, and it is destroyed at 0.8 s.
            GameObject addtext = Instantiate(rewardtext, rewardtext.transform.parent, false).gameObject;
            addtext.gameObject.SetActive(true);
            Vector2 apos = addtext.GetComponent<RectTransform>().anchoredPosition;
            apos.y += 200;
            addtext.GetComponent<RectTransform>().DOAnchorPos(apos, 0.8f);
            addtext.GetComponent<Text>().DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.4f);
            for (int i = 0; i < addtext.transform.childCount; i++)
            {
                addtext.transform.GetChild(i).GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.4f).SetDelay(0.4f);
            }
            Destroy(addtext, 0.8f);
        }

        IEnumerator TimeTick()
        {
            while (true)
            {
                System.DateTime dt = GameManager.GetGameManager().GetTimeByType(TimeType.WatchVIDEO);
                // Whole seconds since the last watch. Ticks are 100 ns, so dividing by
                // TicksPerSecond truncates.
                long scd = System.DateTime.Now.Ticks - dt.Ticks;
                scd /= System.TimeSpan.TicksPerSecond;
                if (scd >= freetime)
                {
                    timetext.text = "00:00";
                    // Called on every tick after the cooldown ends, which keeps the button
                    // enabled.
                    ResetWatch(true);
                }
                else
                {
                    // With freetime 300 and 125 s elapsed, 175 s remain: 2 minutes gives "02:" and
                    // 55 seconds completes "02:55".
                    long ststamp = freetime - scd;
                    long mint = System.Convert.ToInt64(Mathf.FloorToInt(ststamp / 60f));
                    if (mint >= 10)
                    {
                        timetext.text = string.Empty + mint + ":";
                    }
                    else
                    {
                        timetext.text = "0" + mint + ":";
                    }
                    mint = ststamp % 60;
                    if (mint >= 10)
                    {
                        timetext.text = timetext.text + mint;
                    }
                    else
                    {
                        timetext.text = timetext.text + "0" + mint;
                    }

                }
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}
