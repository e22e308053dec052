/*
 * Drives one skill button: it turns elapsed time into spendable charges, shows their progress, and
 * fires the skill from touch, keyboard or gamepad. Each frame, Update adds delta time to a single
 * timer. UpdateSkillBar reads that timer as charge progress, or, after a hold-type skill fires, as
 * a draining hold bar. Aimed skills send a direction to the current hero from pointer down until
 * pointer up, then fire; click skills fire on click. SetSkillInfor must run before any input or
 * hold, because those paths read the assigned skill directly.
 */
namespace AlbeVex
{
    using DG;
    using DG.Tweening;
    using GameInput;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class UISkillCooldownBar : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public Image icon;
        public Image iconlight;
        public Image tipic;
        public Image piclight;
        public Image joy;
        public Image numImage;
        public int skillindex;
        [HideInInspector]
        public UIGamePlay uigameplay;
        private SkillBase m_skill;
        /// <summary>
        /// Seconds gathered toward the next charge, or seconds since a hold began while m_isHold is
        /// set; it is zeroed whenever all charges are full.
        /// </summary>
        private float m_currectTime;
        private float m_maxCooldownTime;
        /// <summary>
        /// Progress of the current charge as a 0 to 1 fraction; SetSkillInfor multiplies it by the
        /// new cooldown, so switching skills keeps the bar's relative progress.
        /// </summary>
        private float m_coolDownFilm = 1f;
        /// <summary>
        /// Charges ready to spend, clamped to the skill's MaxNum.
        /// </summary>
        private int m_currectNum;
        /// <summary>
        /// True between an accepted pointer down and its pointer up, for aimed skills only.
        /// </summary>
        private bool m_ispress;
        /// <summary>
        /// True during a HoldTime-step skill's hold; the timer then measures the hold, and charge
        /// recovery waits until the hold ends.
        /// </summary>
        private bool m_isHold;
        /// <summary>
        /// Charge pips cloned from numImage; once built, it holds MaxNum - 1 entries.
        /// </summary>
        private List<Image> m_maxNumImageList;
        private bool m_istutorial;
        public bool isDebug = true;
        public string keyname = "Jump";

        private void Awake()
        {
            this.m_istutorial = false;
            this.m_maxNumImageList = new List<Image>();
            this.m_maxNumImageList.Clear();
            this.m_currectTime = 15f;
            // A full progress fraction means the first skill assigned starts with its current
            // charge complete.
            this.m_coolDownFilm = 1f;
            this.m_maxCooldownTime = 15f;
            this.joy.gameObject.SetActive(false);
            this.m_ispress = false;
            this.m_isHold = false;
            this.iconlight.fillAmount = 0f;
            // numImage is the template for the pips and stays hidden; only its clones appear.
            this.numImage.gameObject.SetActive(false);
        }

        public void SetSkillInfor(SkillBase skill, int coolnum = 0)
        {
            this.m_skill = skill;
            this.icon.sprite = skill.icon;
            this.iconlight.sprite = skill.icon;
            this.m_maxCooldownTime = skill.Cooldown;
            // Clamped to 0.1 s, so the divisions by it stay finite and each pass of the charge
            // loop subtracts a positive amount.
            if (this.m_maxCooldownTime <= 0.1)
            {
                this.m_maxCooldownTime = 0.1f;
            }
            // Example: a fraction of 0.5 from the previous skill and a cooldown of 8 give 4 s. A
            // fraction of 1 puts the timer exactly at the cooldown; the charge loop needs strictly
            // more, so that charge lands on the next Update.
            this.m_currectTime = this.m_coolDownFilm * this.m_maxCooldownTime;
            // coolnum replaces the charge count outright; the default 0 starts the skill with no
            // charges.
            this.m_currectNum = coolnum;
            this.piclight.color = new Color(1f, 1f, 1f, 0.7f);
            this.icon.color = Color.white;
            this.iconlight.color = Color.white;
            this.m_ispress = false;
            this.m_isHold = false;
            this.iconlight.fillAmount = 0f;
            // Refreshes at once so the icon, pips and fill match the new skill before the next
            // frame.
            this.UpdateSkillBar();
        }

        private void ResetNumImageList()
        {
            // Rebuilds only when the pip count no longer equals MaxNum - 1, so the per-frame calls
            // do nothing once the pips exist. MaxNum 3 gives two pips; MaxNum 1 gives none.
            if (this.m_skill.MaxNum != (this.m_maxNumImageList.Count + 1))
            {
                for (int i = 0; i < this.m_maxNumImageList.Count; i++)
                {
                    UnityEngine.Object.Destroy(this.m_maxNumImageList[i].gameObject);
                }
                this.m_maxNumImageList.Clear();
                if (this.m_skill.MaxNum > 1)
                {
                    for (int j = 1; j < this.m_skill.MaxNum; j++)
                    {
                        // worldPositionStays true keeps the template's world placement; the
                        // anchored position is then set from the template plus a row offset.
                        Image item = UnityEngine.Object.Instantiate<Image>(this.numImage, this.numImage.transform.parent, true);
                        item.gameObject.SetActive(true);
                        // Each pip steps right by the template width plus 5; with a width of 20
                        // the offsets are 0 and 25.
                        float pipOffset = (this.numImage.GetComponent<RectTransform>().sizeDelta.x + 5f) * (j - 1);
                        item.GetComponent<RectTransform>().anchoredPosition = this.numImage.GetComponent<RectTransform>().anchoredPosition + new Vector2(pipOffset, 0f);
                        this.m_maxNumImageList.Add(item);
                    }
                }
            }
        }

        private void UpdateCoolDownBar()
        {
            if (this.m_skill != null)
            {
                // Turns whole cooldown periods into charges and keeps the remainder. Example:
                // cooldown 5, timer 5.2 and one of three charges leave 0.2 and two charges after
                // one pass. A long frame can award several charges at once.
                while (this.m_currectTime > this.m_maxCooldownTime)
                {
                    this.m_currectTime -= this.m_maxCooldownTime;
                    this.m_currectNum++;
                    this.piclight.color = Color.white;
                    // DOKill stops any running fade, so the glow restarts at full white and fades
                    // to 70% alpha over 1.5 s.
                    this.piclight.DOKill(false);
                    this.piclight.DOColor(new Color(1f, 1f, 1f, 0.7f), 1.5f);
                    this.icon.color = Color.white;
                    this.iconlight.color = Color.white;
                    // Stops at the cap; any leftover time is dropped below, when the full state
                    // zeroes the timer.
                    if (this.m_currectNum >= this.m_skill.MaxNum)
                    {
                        break;
                    }
                }
                this.ResetNumImageList();
                // Pip i shows its first child when more than i charges are ready; with two pips,
                // one charge lights pip 0 and two or more light both.
                for (int i = 0; i < this.m_maxNumImageList.Count; i++)
                {
                    if (this.m_currectNum > i)
                    {
                        this.m_maxNumImageList[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        this.m_maxNumImageList[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                // When full, the timer is zeroed and the fill pinned at 1, so no time banks up;
                // after a charge is spent, recovery starts from zero.
                if (this.m_currectNum >= this.m_skill.MaxNum)
                {
                    this.m_currectNum = this.m_skill.MaxNum;
                    this.tipic.fillAmount = 1f;
                    this.m_coolDownFilm = 1f;
                    this.m_currectTime = 0f;
                }
                else
                {
                    this.piclight.color = new Color(1f, 1f, 1f, 0f);
                    // Example: a timer of 0.2 against a 5 s cooldown gives a fill of 0.04.
                    this.tipic.fillAmount = this.m_currectTime / this.m_maxCooldownTime;
                    this.m_coolDownFilm = this.m_currectTime / this.m_maxCooldownTime;
                    // The icon turns grey only when no charge is left to spend.
                    if (this.m_currectNum > 0)
                    {
                        this.icon.color = Color.white;
                    }
                    else
                    {
                        this.icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    }
                }
            }
        }

        private void UpdateHoldBar()
        {
            // Ending the hold subtracts HoldTime, so time past the hold carries into the cooldown
            // instead of being lost.
            if (this.m_currectTime > this.m_skill.HoldTime)
            {
                this.m_isHold = false;
                this.m_currectTime -= this.m_skill.HoldTime;
                this.iconlight.fillAmount = 0f;
                this.m_coolDownFilm = this.m_currectTime / this.m_maxCooldownTime;
            }
            else
            {
                // The fraction stays 0 during a hold, so a skill switch at this point restarts
                // recovery from zero.
                this.m_coolDownFilm = 0f;
                // Both bars drain from 1 to 0 over the hold; HoldTime 2 and a timer of 0.5 give
                // 0.75.
                this.tipic.fillAmount = 1f - (this.m_currectTime / this.m_skill.HoldTime);
                this.iconlight.fillAmount = 1f - (this.m_currectTime / this.m_skill.HoldTime);
            }
        }

        private void Update()
        {
            // The timer always advances; UpdateSkillBar decides whether the time counts toward a
            // charge or toward a hold.
            this.m_currectTime += UnityEngine.Time.deltaTime;
            this.UpdateSkillBar();
            // Keyboard or gamepad button fires the same paths as touch: a click for ClickButton
            // skills, a press and release for aimed ones.
            if ((this.keyname != string.Empty) && UnityEngine.Input.GetButtonDown(this.keyname))
            {
                if (this.m_skill.explorType == ExplorSkillType.ClickButton)
                {
                    this.OnPointerClick(null);
                }
                else
                {
                    // For aimed skills, down and up in the same frame take the direction from the
                    // stick or the auto-target at that moment, and the skill fires at once if a
                    // charge is ready.
                    this.OnPointerDown(null);
                    this.OnPointerUp(null);
                }
            }
            this.UpdateSkillRange();
        }

        public void UpdateSkillRange()
        {
            // While an aimed press is held, the current direction is re-sent every frame with
            // SkillEnter true, so the hero's aim follows the stick or the target.
            if (this.m_ispress)
            {
                AutoGameControl.GetIns().currectHero.SkillInput = this.GetJoyToActorVector();
                AutoGameControl.GetIns().currectHero.SkillEnter = true;
                AutoGameControl.GetIns().currectHero.UseSkill = this.m_skill;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (this.m_skill.explorType != ExplorSkillType.ClickButton)
            {
                // Without a charge the press is refused, so the later pointer up neither sends
                // input nor fires.
                if (this.m_currectNum > 0)
                {
                    // A repeated down during a press is ignored.
                    if (!this.m_ispress)
                    {
                        this.joy.gameObject.SetActive(true);
                        this.m_ispress = true;
                        // Input is sent at once, so the hero has a direction on the same frame the
                        // press starts.
                        AutoGameControl.GetIns().currectHero.SkillInput = this.GetJoyToActorVector();
                        AutoGameControl.GetIns().currectHero.SkillEnter = true;
                        AutoGameControl.GetIns().currectHero.UseSkill = this.m_skill;
                    }
                }
                else
                {
                    this.m_ispress = false;
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (this.m_skill.explorType != ExplorSkillType.ClickButton)
            {
                if (this.m_ispress)
                {
                    AutoGameControl.GetIns().currectHero.SkillInput = this.GetJoyToActorVector();
                    // The final direction is sent with SkillEnter false, which closes the aim on
                    // the hero side.
                    AutoGameControl.GetIns().currectHero.SkillEnter = false;
                    AutoGameControl.GetIns().currectHero.UseSkill = this.m_skill;
                    this.joy.gameObject.SetActive(false);
                    this.m_ispress = false;
                    // The charge is checked again at release rather than taken from the press.
                    if (this.m_currectNum > 0)
                    {
                        this.UseSkill();
                    }
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.m_skill.explorType == ExplorSkillType.ClickButton)
            {
                // The hero's selected skill is set even with no charge ready; firing still needs a
                // charge.
                AutoGameControl.GetIns().currectHero.UseSkill = this.m_skill;
                if (this.m_currectNum > 0)
                {
                    this.UseSkill();
                }
            }
        }

        public void UpdateSkillBar()
        {
            if (this.m_isHold)
            {
                this.UpdateHoldBar();
            }
            else
            {
                this.UpdateCoolDownBar();
            }
        }

        public void UseSkill()
        {
            this.m_istutorial = false;
            // A charge is spent only if the hero is alive and ExplorSkill reports success, so a
            // refused cast costs nothing and is not sent to TrackingManager.
            if (!AutoGameControl.GetIns().currectHero.isDead && this.m_skill.ExplorSkill(this.uigameplay.hero, this.GetJoyToActorVector()))
            {
                this.m_currectNum--;
                // HoldTime-step skills switch the bar into hold mode, with a full light overlay
                // and a grey icon.
                if (this.m_skill.step == SkillStep.HoldTime)
                {
                    // The hold is timed from 0, whatever part of the next charge had elapsed.
                    this.m_isHold = true;
                    this.m_currectTime = 0f;
                    this.iconlight.fillAmount = 1f;
                    this.icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                }
                this.UpdateSkillBar();
                TrackingManager.GetIns().UseSkill(this.m_skill.skillName);
            }
        }

        public Vector3 GetJoyToActorVector()
        {
            // Direction priority, lowest first: the hero's facing, then the nearest target from
            // assistant aiming, then the skill stick if it is deflected.
            Vector3 forward = this.uigameplay.hero.transform.forward;
            GameObject nerlyTarget = AutoGameControl.GetIns().autoaiming.GetComponent<AssistantAiming>().GetNerlyTarget();
            if (nerlyTarget != null)
            {
                // The vector to the target is left unnormalized and keeps any height difference.
                forward = nerlyTarget.transform.position - this.uigameplay.hero.transform.position;
            }
            float x = GameInputManager.GetAxis("SkillX");
            float y = GameInputManager.GetAxis("SkillY");
            Vector2 stickDir = new Vector2(x, y);
            if (stickDir.magnitude > 0f)
            {
                // Stick x maps to world x and stick y to world z. The vector is then turned about
                // the vertical axis by minus heroCamera.yDegree; for example, stick (0, 1) with
                // yDegree 90 gives (-1, 0, 0).
                stickDir.Normalize();
                forward.x = stickDir.x;
                forward.z = stickDir.y;
                forward.y = 0f;
                float yDegree = AutoGameControl.GetIns().heroCamera.yDegree;
                forward = Quaternion.Euler(0f, -yDegree, 0f) * forward;
                forward.Normalize();
            }
            return forward;
        }

        /// <summary>
        /// Exposes m_istutorial; UseSkill clears it on each call, whether or not the cast succeeds.
        /// </summary>
        public bool Tutorial
        {
            get
            {
                return this.m_istutorial;
            }
            set
            {
                this.m_istutorial = value;
            }
        }
    }
}
