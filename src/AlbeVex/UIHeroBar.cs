/*
 * Drives the hero's HUD panel: portrait, name image, a two-layer life bar and the shared player
 * level and experience readout. SetHero binds a Hero and sizes both life masks at once. After
 * that, RefreshLifeBar animates changes: the green mask jumps to the new life, the red mask trails
 * behind it on a delayed tween, and a flash image fades out. AddExp writes level and experience
 * back through GameManager, and RefreshExpLevel redraws from those stored values.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIHeroBar : MonoBehaviour
    {
        public Image namepic;
        public Image icon;
        public Image lightpic;
        public RectTransform redmask;
        public RectTransform greenmask;
        public Image expBar;
        public Text level;
        public Text expvalue;
        public Text life;
        [HideInInspector]
        public Hero hero;

        /// <summary>
        /// Full width of the red mask as laid out, read in Awake; every mask width is a life
        /// fraction times this.
        /// </summary>
        float lifebarw;
        /// <summary>
        /// Running red-mask tween, kept so a new life change can kill it before starting another.
        /// </summary>
        Tweener m_currectw = null;
        Tweener m_flashtw = null;
        /// <summary>
        /// Life value the bar currently shows; RefreshLifeBar compares against it to skip unchanged
        /// updates.
        /// </summary>
        float m_showLife;
        public GameObject charaterui;

        private void Awake()
        {
            lifebarw = redmask.sizeDelta.x;
            m_currectw = null;
            m_flashtw = null;
            lightpic.color = new Color(1, 1, 1, 0);
        }

        public void SetHero(Hero nh)
        {
            hero = nh;
            namepic.sprite = ActorConfig.GetIns().GetActorLifeBarNamePic(hero.actorID);
            icon.sprite = hero.icon;
            float maxlife = hero.GetActorAttribute(AttType.Hp, false);
            // Example: m_lifePercent 0.6 and max Hp 200 give 120, so on a 300-wide bar both masks
            // become 180 wide with no animation; the RefreshLifeBar call below then finds no
            // change and only writes the text.
            m_showLife = hero.m_lifePercent * maxlife;
            redmask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_showLife / maxlife * lifebarw);
            greenmask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_showLife / maxlife * lifebarw);
            RefreshExpLevel();
            RefreshLifeBar();
        }

        public void RefreshExpLevel()
        {
            level.text = string.Empty + GameManager.GetGameManager().GetPlayerLevel();
            expvalue.text = string.Empty + GameManager.GetGameManager().GetPlayerExp() + "/" + ActorAttributeConfig.GetIns().GetPlayerExp();
            // The float cast avoids integer division: 30 of 100 gives a fill of 0.3.
            float per = (float)GameManager.GetGameManager().GetPlayerExp() / ActorAttributeConfig.GetIns().GetPlayerExp();
            expBar.fillAmount = per;
        }

        public void AddExp(int exp)
        {
            //get current showed exp
            int sexp = GameManager.GetGameManager().GetPlayerExp() + exp;
            bool isLevelChaged = false;
            // Example: 80 of a 100 threshold plus 50 gives 130, so one pass leaves 30 and adds a
            // level; a total exactly equal to the threshold stays at this level. The threshold is
            // read again on each pass.
            while (sexp > ActorAttributeConfig.GetIns().GetPlayerExp())
            {
                sexp -= ActorAttributeConfig.GetIns().GetPlayerExp();
                GameManager.GetGameManager().SetPlayerLevel(GameManager.GetGameManager().GetPlayerLevel() + 1);
                isLevelChaged = true;
            }
            GameManager.GetGameManager().SetPlayerExp(sexp);
            // LevelUp runs once however many levels were gained.
            if (isLevelChaged)
            {
                hero.LevelUp();
            }
            RefreshExpLevel();
        }

        public void RefreshLifeBar()
        {
            if (hero == null)
                return;
            float maxlife = hero.GetActorAttribute(AttType.Hp, false);
            float newlife = hero.m_lifePercent * maxlife;
            if (newlife < 0)
                newlife = 0;
            life.text = string.Empty + (int)newlife +"/"+(int)maxlife;
            if (m_showLife == newlife)
                return;
            if (m_currectw != null)
                m_currectw.Kill();
            //change current show life
            m_showLife = newlife;
            //change image mask
            greenmask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_showLife / maxlife * lifebarw);
            float targetp = newlife / maxlife;
            if (targetp < 0)
                targetp = 0;
            // The red mask waits 0.5 s and then resizes over 0.5 s, so a hit first shows as a red
            // strip between the two masks.
            m_currectw = redmask.DOSizeDelta(new Vector2(targetp * lifebarw, redmask.sizeDelta.y), 0.5f).SetDelay(0.5f);

            if (m_flashtw != null)
                m_flashtw.Kill();
            // The flash restarts fully opaque and fades to transparent; the old fade is killed
            // first so rapid hits restart it cleanly.
            lightpic.color = new Color(1, 1, 1, 1);
            m_flashtw = lightpic.DOColor(new Color(1, 1, 1, 0), 0.5f);
        }

        public void OnHeadPhotoOnClick()
        {
            AutoGameControl.GetIns().uigame.PushUI(charaterui);
        }
    }
}
