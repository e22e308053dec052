/*
 * Runs the player hero: it moves the Rigidbody from the public input fields, turns the body toward
 * the move direction while a separate look direction swings toward an auto-aim target, and runs a
 * per-frame shooting state machine. Update moves, picks this frame's shootState, adjusts the
 * movement-slow buff, applies buffs and aims; LateUpdate then makes the mounted guns hold, fire or
 * close fire according to that state. Equipped guns from GunManager become PlayerWeapon entries
 * with their own skill instances, and the selected one is cloned into hand or backpack anchors,
 * where every lookup finds it by the child name "weapon". The round counter m_currectClipNumber is
 * shared by the firing calls and the reload path. Two counters, m_weaponShowFlag and m_virualFlag,
 * let weapon hiding and the Vir_hero layer change nest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.AI;
using UnityEngine.UI;

namespace AlbeVex
{
    public class Hero : ActorBase
    {
        public int heronameid;

        public Sprite icon;
        public Sprite slashIcon;
        public Sprite slashPic;
        /// <summary>
        /// Template skill; Start hands skillBar1 a fresh Instantiate copy of it, paired with the
        /// template's MaxNum.
        /// </summary>
        public SkillBase skill;
        public AfterImageEffects aftereff;
        public HeroCanvas heroCanvas;
        public float moveAddSpeed;
        /// <summary>
        /// When true, a gun whose gunSize is Small is also cloned into its secondAnchor, giving two
        /// GunShootBase entries that fire in turn.
        /// </summary>
        public bool canDoubleGun = true;
        public int lootGunNumber = 2;
        public int[] passiveSkills;

        /// <summary>
        /// 挂点信息
        /// </summary>
        public Transform[] leftGunIK;
        /// <summary>
        /// Indexed by gunType in ShakeGun, so each array needs an entry for every gunHoldType value
        /// in use; this one serves handindex 1, leftGunIK serves handindex 2.
        /// </summary>
        public Transform[] rightGunIK;
        public Transform m_leftHand;
        public Transform m_rightHand;

        /// <summary>
        /// Backpack anchor; with the two hand anchors, one of the three parents searched, in the
        /// order right, left, backpack, by every lookup for a child named "weapon".
        /// </summary>
        public Transform m_shold;


        [HideInInspector]
        UIGamePlay uigameplay;

        [HideInInspector]
        public ShootState shootState;
        [HideInInspector]
        public Vector3 m_lookdir;
        [HideInInspector]
        public Vector3 m_targetDir;

        [HideInInspector]
        public Vector3 m_moveDir;
        [HideInInspector]
        public Vector3 MoveInput;
        [HideInInspector]
        public Vector3 ShootInput;
        [HideInInspector]
        public bool ShootEnter;

        [HideInInspector]
        public Vector3 SkillInput;
        [HideInInspector]
        public bool SkillEnter;
        [HideInInspector]
        public SkillBase UseSkill;
        /// <summary>
        /// Index into GetEquepWeapon's list of the gun to act next; advanced after each shot so
        /// paired guns alternate, and reset to 0 whenever it is past the list's end.
        /// </summary>
        int m_shootIndex = 0;

        /// <summary>
        /// Rounds left across all mounted guns; OnReloadGun sets it to the summed CurrectClips,
        /// each shot lowers it by one, and at zero or below a reload is started.
        /// </summary>
        int m_currectClipNumber;

        int m_gunType;
        /// <summary>
        /// The setter also writes the animator's gunType float; ShootUpdate rewrites that float
        /// every frame as well.
        /// </summary>
        public int gunType
        {
            get { return m_gunType; }
            set
            {
                m_gunType = value;
                m_animator.SetFloat("gunType", m_gunType);
            }
        }

        /// <summary>
        /// Skills of the current weapon, rebuilt by ChangeSkill; the objects belong to entries of
        /// m_weaponList and are destroyed in ReLoadWeapon.
        /// </summary>
        List<SkillBase> m_skillList = new List<SkillBase>();
        /// <summary>
        /// One PlayerWeapon per equipped gun, each holding its gun prefab and its own instantiated
        /// skills; m_gunIndex selects the active one.
        /// </summary>
        List<PlayerWeapon> m_weaponList = new List<PlayerWeapon>();

        /// <summary>
        /// Nesting count of hide requests: SetWeaponShow(false) raises it, SetWeaponShow(true)
        /// lowers it, and guns show and may start aiming only at zero or below. Example: hide,
        /// hide, show leaves 1, still hidden.
        /// </summary>
        int m_weaponShowFlag = 0;

        /// <summary>
        /// Target duration and elapsed accumulator shared by the Amining and ShootEndStay states;
        /// each entry into those states resets the accumulator to 0.
        /// </summary>
        float m_waittime = 0;
        float m_waitdelay = 0;

        /// <summary>
        /// Recoil time left, set by ShakeGun to 1.3 times the shake length and counted down in
        /// ShootEndToHold, which waits for it to reach zero.
        /// </summary>
        float m_shaketime = 0;

        /// <summary>
        /// A single MoveSpeed buff, added on the first ShootMoveUpdate and afterwards only edited
        /// in place.
        /// </summary>
        ActorBuff m_shootMoveBuff;

        /// <summary>
        /// Builds weapons and attributes before any Start runs: ResetAttribute reads the current
        /// weapon, so ReLoadWeapon must come first. The NavMeshAgent speed is read from attributes
        /// as they stand after InitData, before the ResetAttribute below.
        /// </summary>
        private void Awake()
        {
            m_skillList.Clear();
            m_virualFlag = 0;
            m_shootIndex = 0;
            shootState = ShootState.Hold;
            isDead = false;
            InitData();
            GetComponent<NavMeshAgent>().speed = GetActorAttribute(AttType.MoveSpeed, false);

            ReLoadWeapon();
            ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
            // Look and target start equal to facing so RotateTowards in ShootUpdate begins from a
            // real direction.
            m_targetDir = transform.forward;
            m_lookdir = m_targetDir;
            ShootEnter = false;
        }


        // Use this for initialization
        void Start()
        {
            // Runs after every Awake; ReloadGun below starts a reload at once, so shootState is
            // Reload and shooting waits until OnReloadGun returns it to Hold.
            uigameplay = AutoGameControl.GetIns().uigame;
            aftereff._OpenAfterImage = false;

            RefreshClipsUI();
            ReloadGun();
            if (uigameplay != null)
            {
                uigameplay.skillBar1.SetSkillInfor(Instantiate<SkillBase>(skill), skill.MaxNum);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Order matters: move, pick the shooting state, set the slow buff before buffs are
            // applied, then aim and turn; weapon calls follow in LateUpdate with this frame's
            // state.
            Move(MoveInput, Time.deltaTime);

            ShootStateUpdate();
            ShootMoveUpdate();
            UpdateActorBuff();
            ShootUpdate();

        }

        /// <summary>
        /// Adds wp as a new equipped weapon and selects it only while below the equip limit; at the
        /// limit wp is not added and the current weapon is just rebuilt.
        /// </summary>
        public void TestChangeWeapon(GunData wp)
        {
            if (m_weaponList.Count < GameManager.GetGameManager().GetPlayerEquepMaxNumber())
            {
                AddEquipWeapon(wp);
                m_gunIndex = m_weaponList.Count - 1;
            }
            ResetWeapon();

            AutoGameControl.GetIns().uigame.SwapBtnShowCheck();
            ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
            RefreshClipsUI();
            ReloadGun();
        }

        /// <summary>
        /// Selects a weapon by index, wrapping any index past the end to 0; refused while the
        /// reloadAim animator float is nonzero. Unlike the no-argument overload it starts no
        /// reload, and it resets the swap button icon.
        /// </summary>
        public void SwapWeapon(int index)
        {
            if (m_animator.GetFloat("reloadAim") != 0)
            {
                return;
            }
            m_gunIndex = index;
            if (m_gunIndex >= m_weaponList.Count)
            {
                m_gunIndex = 0;
            }
            GunManager.GetIns().SetEquipChooseIndex(m_gunIndex);
            ChangeWeapon(m_weaponList[m_gunIndex]);
            // Skill bars receive 0 here, while ResetWeapon passes 1.
            ChangeSkill(m_weaponList[m_gunIndex], 0);
            ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
            RefreshClipsUI();

            TrackingManager.GetIns().SwapGun(m_weaponList[m_gunIndex].gundata.gunid.ToString(),
                m_weaponList[m_gunIndex].gundata.gunBaseLevel,
                m_weaponList[m_gunIndex].gundata.gunStarsLevel,
                "" + m_weaponList[m_gunIndex].gundata.gunPlusLevel
                );
            uigameplay.swapBtn.ResetIcon();
        }

        /// <summary>
        /// 切换武器
        /// </summary>
        public void SwapWeapon()
        {
            if (m_animator.GetFloat("reloadAim") != 0)
            {
                return;
            }
            m_gunIndex++;
            if (m_gunIndex >= m_weaponList.Count)
            {
                m_gunIndex = 0;
            }
            GunManager.GetIns().SetEquipChooseIndex(m_gunIndex);
            ChangeWeapon(m_weaponList[m_gunIndex]);
            ChangeSkill(m_weaponList[m_gunIndex], 0);
            ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
            RefreshClipsUI();
            // Starts a reload of the newly mounted guns unless one is already running.
            ReloadGun();
            uigameplay.gunMiniInfor.SetInforColor();
            TrackingManager.GetIns().SwapGun(m_weaponList[m_gunIndex].gundata.gunid.ToString(),
                m_weaponList[m_gunIndex].gundata.gunBaseLevel,
                m_weaponList[m_gunIndex].gundata.gunStarsLevel,
                "" + m_weaponList[m_gunIndex].gundata.gunPlusLevel
                );
        }

        /// <summary>
        /// Rebuilds m_weaponList from GunManager: destroys every skill GameObject of the old
        /// entries, creates one PlayerWeapon per equipped GunData with a fresh skill instance per
        /// id, then mounts the weapon at GunManager's chosen index.
        /// </summary>
        public void ReLoadWeapon()
        {
            // Read before the list is rebuilt; ResetWeapon indexes the new list with it, so it
            // must be in range of that list.
            m_gunIndex = GunManager.GetIns().GetEquipChooseIndex();
            //clear 
            for (int i = 0; i < m_weaponList.Count; i++)
            {
                for (int j = 0; j < m_weaponList[i].skillList.Count; j++)
                {
                    Destroy(m_weaponList[i].skillList[j].gameObject);
                }
            }
            m_weaponList.Clear();


            List<GunData> equipGuns = GunManager.GetIns().GetEquipGunList();
            for (int i = 0; i < equipGuns.Count; i++)
            {

                GunData gundata = equipGuns[i];
                PlayerWeapon weapon = new PlayerWeapon();
                weapon.gundata = gundata;
                weapon.gun = weapon.gundata.GetGunObj();
                weapon.skillList = new List<SkillBase>();
                weapon.skillList.Clear();

                for (int j = 0; j < weapon.gundata.gunSkillList.Count; j++)
                {
                    // Each id in gunSkillList indexes SkillConfig's prefab list; the instance
                    // lives until the next ReLoadWeapon destroys it.
                    SkillBase skillbase = Instantiate<GameObject>(SkillConfig.GetIns().skillList[weapon.gundata.gunSkillList[j]]).GetComponent<SkillBase>();
                    weapon.skillList.Add(skillbase);
                }
                m_weaponList.Add(weapon);
            }
            ResetWeapon();
        }

        /// <summary>
        /// Mounts the selected weapon, shows its skills with 1 passed to ChangeSkill, then
        /// recomputes attributes, which read the current weapon's data.
        /// </summary>
        public void ResetWeapon()
        {
            ChangeWeapon(m_weaponList[m_gunIndex]);
            ChangeSkill(m_weaponList[m_gunIndex], 1);
            ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
        }

        /// <summary>
        /// Builds one PlayerWeapon the same way as one pass of ReLoadWeapon and appends it without
        /// mounting it.
        /// </summary>
        public void AddEquipWeapon(GunData gd)
        {
            PlayerWeapon weapon = new PlayerWeapon();
            weapon.gundata = gd;
            weapon.gun = weapon.gundata.GetGunObj();
            weapon.skillList = new List<SkillBase>();
            weapon.skillList.Clear();

            for (int j = 0; j < weapon.gundata.gunSkillList.Count; j++)
            {
                SkillBase skillbase = Instantiate<GameObject>(SkillConfig.GetIns().skillList[weapon.gundata.gunSkillList[j]]).GetComponent<SkillBase>();
                weapon.skillList.Add(skillbase);
            }
            m_weaponList.Add(weapon);
        }

        /// <summary>
        /// Empties all three anchors so the "weapon" lookups find only guns mounted afterwards.
        /// </summary>
        public void ClearWeapon()
        {
            ClearWeapon(m_rightHand);
            ClearWeapon(m_leftHand);
            ClearWeapon(m_shold);

        }

        /// <summary>
        /// CancelFire runs on each gun before its Destroy; Destroy waits until the end of the
        /// frame, so DetachChildren is what drops childCount to 0 at once and keeps later lookups
        /// in the same frame off the dying guns.
        /// </summary>
        public void ClearWeapon(Transform hand)
        {
            for (int i = 0; i < hand.childCount; i++)
            {
                hand.GetChild(i).GetComponent<GunShootBase>().CancelFire(gameObject);
                Destroy(hand.GetChild(i).gameObject);
            }
            hand.DetachChildren();
        }

        /// <summary>
        /// Clears the anchors, clones the gun prefab into its firstAnchor and copies the GunData
        /// onto the clone; gunType is taken from the clone. A Small gun with canDoubleGun gets a
        /// second clone at secondAnchor, passed with isOffhand true.
        /// </summary>
        public void ChangeWeapon(PlayerWeapon wpinfor)
        {
            ClearWeapon();

            GameObject goweapon = wpinfor.gun;
            //attachment
            GameObject mainWeapon = Instantiate(goweapon);
            mainWeapon.GetComponent<GunAttribute>().GunData = wpinfor.gundata;
            WeaponAnchor anchor = goweapon.GetComponent<GunAttribute>().firstAnchor;
            AddWeapon(anchor, mainWeapon, false);

            gunType = (int)mainWeapon.GetComponent<GunAttribute>().gunHoldType;
            if (canDoubleGun && goweapon.GetComponent<GunAttribute>().gunSize== GunSize.Small)
            {
                anchor = goweapon.GetComponent<GunAttribute>().secondAnchor;
                GameObject otherWeapon = Instantiate(goweapon);
                otherWeapon.GetComponent<GunAttribute>().GunData = wpinfor.gundata;
                AddWeapon(anchor, otherWeapon, true);
            }
            m_animator.SetFloat("gunType", gunType);
        }

        /// <summary>
        /// Takes gunHoldType from the current GunData's gun object; the gunType setter pushes it to
        /// the animator.
        /// </summary>
        public void ResetGunType()
        {
            GameObject mainWeapon = GetCurrectWeapon().GetGunObj();
            gunType = (int)mainWeapon.GetComponent<GunAttribute>().gunHoldType;
        }

        /// <summary>
        /// Parents the weapon under the anchor for type and zeroes its local transform; HandIndex
        /// is 1 for the right hand and backpack and 2 for the left, the values ShakeGun accepts.
        /// Any other anchor leaves the object unparented where it was instantiated, with its name
        /// unchanged.
        /// </summary>
        public void AddWeapon(WeaponAnchor type, GameObject weapon, bool isOffhand)
        {
            Transform parent;
            int handindex = 0;
            switch (type)
            {
                case WeaponAnchor.Righthand:
                    parent = m_rightHand;
                    handindex = 1;
                    break;
                case WeaponAnchor.Lefthand:
                    parent = m_leftHand;
                    handindex = 2;
                    break;
                case WeaponAnchor.Backpack:
                    parent = m_shold;
                    handindex = 1;
                    break;
                default:
                    parent = null;
                    break;
            }

            if (parent != null)
            {
                GameObject go = weapon;
                // Every lookup in this class finds guns with Find("weapon"), so this name is
                // needed.
                go.name = "weapon";

                go.transform.SetParent(parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.GetComponent<GunAttribute>().HandIndex = handindex;
            }
        }

        /// <summary>
        /// Shows up to two skill bars from the first two ids in gunSkillList; a missing or negative
        /// id hides its bar by zero scale. cooldown goes to SetSkillInfor, except that the first
        /// bar gets the skill's MaxNum in Tutorial mode.
        /// </summary>
        public void ChangeSkill(PlayerWeapon wp, int cooldown)
        {
            m_skillList.Clear();
            //1技能
            if (wp.gundata.gunSkillList.Count > 0 && wp.gundata.gunSkillList[0] >= 0)
            {
                AutoGameControl.GetIns().uigame.skillbar2.transform.localScale = new Vector3(1, 1, 1);
                // wp.skillList holds one instance per id in gunSkillList, in the same order, so
                // index 0 matches id 0.
                SkillBase skill = wp.skillList[0];
                m_skillList.Add(skill);
                if (AutoMapConfig.GetIns().GameMode == GameMode.Tutorial)
                {
                    AutoGameControl.GetIns().uigame.skillbar2.SetSkillInfor(skill, skill.MaxNum);
                }
                else
                {
                    AutoGameControl.GetIns().uigame.skillbar2.SetSkillInfor(skill, cooldown);
                }

            }
            else
            {
                AutoGameControl.GetIns().uigame.skillbar2.transform.localScale = new Vector3(0, 0, 0);
            }
            //2技能
            if (wp.gundata.gunSkillList.Count > 1 && wp.gundata.gunSkillList[1] >= 0)
            {
                AutoGameControl.GetIns().uigame.skillbar3.transform.localScale = new Vector3(1, 1, 1);
                SkillBase skill = wp.skillList[1];
                m_skillList.Add(skill);
                AutoGameControl.GetIns().uigame.skillbar3.SetSkillInfor(skill, cooldown);
            }
            else
            {
                AutoGameControl.GetIns().uigame.skillbar3.transform.localScale = new Vector3(0, 0, 0);
            }

        }

        public void SetShootSpeed(float shootdelay)
        {

            m_animator.SetBoneLocalRotation(HumanBodyBones.Spine, Quaternion.Euler(45, 0, 0));
            Quaternion r = Quaternion.AngleAxis(45, new Vector3(0, 1, 0));
            Debug.Log(m_animator.bodyRotation);
        }

        /// <summary>
        /// Calls CloseFire on the gun of each occupied anchor.
        /// </summary>
        public void StopShoot()
        {
            if (m_rightHand.childCount > 0)
            {
                m_rightHand.Find("weapon").GetComponent<GunShootBase>().CloseFire(gameObject);
            }
            if (m_leftHand.childCount > 0)
            {
                m_leftHand.Find("weapon").GetComponent<GunShootBase>().CloseFire(gameObject);
            }
            if (m_shold.childCount > 0)
            {
                m_shold.Find("weapon").GetComponent<GunShootBase>().CloseFire(gameObject);
            }
        }

        public void CollectEnergy(int value)
        {
        }

        /// <summary>
        /// Recoils the IK target of the hand picked by handindex 1 or 2, then by gunType, pushing
        /// it back along -m_lookdir scaled by backpower; the right hand passes a downward vector,
        /// the left an upward one. Any other handindex only sets m_shaketime. Example: shaketime
        /// 0.2 makes ShootEndToHold wait 0.26 s.
        /// </summary>
        public void ShakeGun(int handindex, float backpower, float uppower, float shaketime)
        {
            if (handindex == 1)
            {
                if (rightGunIK != null)
                    rightGunIK[gunType].GetComponent<GunIK>().ShakeGunIK(
                    -m_lookdir.normalized * backpower,
                    new Vector3(0, -1, 0),
                    uppower, shaketime);
            }
            else if (handindex == 2)
            {
                if (leftGunIK != null)
                    leftGunIK[gunType].GetComponent<GunIK>().ShakeGunIK(
                    -m_lookdir.normalized * backpower,
                    new Vector3(0, 1, 0),
                    uppower, shaketime);
            }
            m_shaketime = shaketime * 1.3f;
        }

        public void SetFullGun()
        {
        }

        /// <summary>
        /// Starts a reload unless one is running: sums CurrectClips over mounted guns for the clip
        /// bar, takes the reload delay of the last gun listed, starts the reload only on the first
        /// gun, and shows a timed buff icon. At least one gun must be mounted, since tlist[0] is
        /// read.
        /// </summary>
        public void ReloadGun()
        {
            if (shootState == ShootState.Reload) return;
            List<GunShootBase> tlist = new List<GunShootBase>();
            tlist.Clear();
            if (m_rightHand.childCount > 0)
            {
                tlist.Add(m_rightHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_leftHand.childCount > 0)
            {
                tlist.Add(m_leftHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_shold.childCount > 0)
            {
                tlist.Add(m_shold.Find("weapon").GetComponent<GunShootBase>());
            }
            int tclips = 0;
            float reloaddelay = 0;
            foreach (GunShootBase tgun in tlist)
            {
                tclips += tgun.CurrectClips;
                reloaddelay = tgun.GetReloadDelay();
            }

            tlist[0].StartReloadGun(true);
            // While Reload holds, ShootStateUpdate makes no transitions; only OnReloadGun sets
            // Hold again.
            shootState = ShootState.Reload;
            heroCanvas.clipsbar.SetClipsInfor(m_currectClipNumber, tclips, reloaddelay);
            heroCanvas.clipsbar.ReloadClips();
            AutoGameControl.GetIns().uigame.ShowBuff(gameObject, null, reloaddelay);
        }

        /// <summary>
        /// Pushes the shared round count, the summed CurrectClips and the last listed gun's reload
        /// delay to the clip bar without changing state.
        /// </summary>
        public void RefreshClipsUI()
        {
            List<GunShootBase> tlist = new List<GunShootBase>();
            tlist.Clear();
            if (m_rightHand.childCount > 0)
            {
                tlist.Add(m_rightHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_leftHand.childCount > 0)
            {
                tlist.Add(m_leftHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_shold.childCount > 0)
            {
                tlist.Add(m_shold.Find("weapon").GetComponent<GunShootBase>());
            }
            int tclips = 0;
            float reloaddelay = 0;
            foreach (GunShootBase tgun in tlist)
            {
                tclips += tgun.CurrectClips;
                reloaddelay = tgun.GetReloadDelay();
            }
            heroCanvas.clipsbar.SetClipsInfor(m_currectClipNumber, tclips, reloaddelay);
        }

        /// <summary>
        /// Completes a reload: m_currectClipNumber becomes the sum of CurrectClips read from each
        /// gun just before its own OnReloadGun call, and the state returns to Hold.
        /// </summary>
        public void OnReloadGun()
        {
            List<GunShootBase> tlist = new List<GunShootBase>();
            tlist.Clear();
            if (m_rightHand.childCount > 0)
            {
                tlist.Add(m_rightHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_leftHand.childCount > 0)
            {
                tlist.Add(m_leftHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_shold.childCount > 0)
            {
                tlist.Add(m_shold.Find("weapon").GetComponent<GunShootBase>());
            }
            int tclips = 0;
            foreach (GunShootBase tgun in tlist)
            {
                tclips += tgun.CurrectClips;
                tgun.OnReloadGun();
            }
            m_currectClipNumber = tclips;
            shootState = ShootState.Hold;
        }

        /// <summary>
        /// CalDamage applies defence and the configured dodge value; while m_actorwudi is positive
        /// any positive damage is ignored, but zero or negative values still pass and heal up to
        /// max HP. Health is kept as a fraction: 0.5 of 200 HP taking 30 leaves 70, stored as 0.35.
        /// </summary>
        public override void BeAttack(DamageData damage)
        {
            float dodge = AttributeConfig.GetIns().GetAttributeByType(AttributeType.DODGE);
            damage.CalDamage(GetActorAttribute(AttType.Defence, false), dodge);
            if (m_actorwudi > 0 && damage.calDamageValue > 0)
            {
                return;
            }
            float maxlife = GetActorAttribute(AttType.Hp, false);
            float lastlife = m_lifePercent;
            float tlife = m_lifePercent * maxlife - damage.calDamageValue;
            if (tlife <= 0)
            {
                // In Tutorial mode lethal damage leaves 1 HP, so death cannot happen there.
                if (AutoMapConfig.GetIns().GameMode == GameMode.Tutorial)
                {
                    tlife = 1;
                }
                else
                {
                    tlife = 0;
                }
            }
            else if (tlife > maxlife)
            {
                tlife = maxlife;
            }
            m_lifePercent = tlife / maxlife;
            float currectlife = m_lifePercent;
            AutoGameControl.GetIns().uigame.ShowDamageText(gameObject, damage);
            uigameplay.heroBar.RefreshLifeBar();
            // Death is judged on the truncated value, so 0.6 HP left counts as dead.
            int flife = (int)tlife;
            if (flife <= 0)
            {
                // isDead keeps later hits from calling Dead a second time.
                if (isDead == false)
                {
                    isDead = true;
                    Dead(damage.damageVector);
                }
            }
            else
            {

                for (int i = 0; i < transform.childCount; i++)
                {
                    // DontRequireReceiver lets any direct child react to PlayBeAttack without
                    // every child needing a handler.
                    transform.GetChild(i).gameObject.SendMessage("PlayBeAttack", SendMessageOptions.DontRequireReceiver);
                }
                if (damage.damagevalue > 0)
                {
                    uigameplay.FlashScreen(Color.white, 1);
                }

            }
        }

        /// <summary>
        /// Clears buffs and debuffs, records the death position for heroLoader, spawns deadAnim 1
        /// unit up for 5 seconds and deactivates the hero. The continue prompt shows only if isDead
        /// is already set, as BeAttack does before calling.
        /// </summary>
        public override void Dead(Vector3 vp)
        {
            RemoveAllDebuff();
            RemoveAllBuff();
            // Hidden here so that the show in Revive has its matching hide.
            SetWeaponShow(false);
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            AutoGameControl.GetIns().heroLoader.deadPos = transform.position;
            Vector3 effectPos = transform.position;
            effectPos.y += 1.0f;

            var effect = Instantiate(deadAnim, effectPos, transform.rotation);
            Destroy(effect, 5);
            gameObject.SetActive(false);
            if (isDead)
            {
                AutoGameControl.GetIns().uigame.ShowContinue(2f);
            }
        }

        /// <summary>
        /// Acts only on a dead hero: reactivates it, undoes Dead's weapon hide, restores full
        /// health, and raises m_virualFlag, which puts the hero on the Vir_hero layer until
        /// BackBaseLayer lowers it 2 seconds later.
        /// </summary>
        public void Revive()
        {
            if (isDead)
            {
                gameObject.SetActive(true);
                isDead = false;
                SetWeaponShow(true);
                ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
                m_lifePercent = 1.0f;
                uigameplay.heroBar.RefreshLifeBar();
                AddVirual();
                StartCoroutine("BackBaseLayer", 2);
            }
        }

        /// <summary>
        /// A running timer is stopped first, so the after-image lasts time seconds from the latest
        /// call. Example: calls at 0 s and 0.5 s with time 1 keep it on until 1.5 s.
        /// </summary>
        public void ShowAfterEffect(float time)
        {
            if (aftereff._OpenAfterImage)
            {
                StopCoroutine("AfterEffect");
            }
            StartCoroutine("AfterEffect", time);
        }

        IEnumerator AfterEffect(float time)
        {
            aftereff._OpenAfterImage = true;
            yield return new WaitForSeconds(time);
            aftereff._OpenAfterImage = false;
        }

        /// <summary>
        /// Delayed counterpart of the AddVirual in Revive.
        /// </summary>
        IEnumerator BackBaseLayer(float time)
        {
            yield return new WaitForSeconds(time);
            DecVirual();
        }

        /// <summary>
        /// Recomputes attributes for the new level and refreshes the life bar; health stays a
        /// fraction, so current HP scales with the new maximum. The level-up effect is parented to
        /// the hero for 2 seconds.
        /// </summary>
        public void LevelUp()
        {
            ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
            uigameplay.heroBar.RefreshLifeBar();
            GameObject effect = Instantiate<GameObject>(AutoMapConfig.GetIns().levelupEffect);
            effect.transform.SetParent(transform);
            effect.transform.localPosition = Vector3.zero;
            Destroy(effect, 2);
            TrackingManager.GetIns().PlayerLevelUp(GameManager.GetGameManager().GetPlayerLevel());
        }

        /// <summary>
        /// Snapshots from the last ResetAttribute, summed into m_attribute.
        /// </summary>
        Dictionary<AttType, float> m_talentattribute;
        Dictionary<AttType, float> m_weaponattribute;

        /// <summary>
        /// Sets base HP and defence from the hero's row for level, and base attack from
        /// GunManager's equipped-gun total, then rebuilds m_attribute per key as base plus talent
        /// plus current weapon, adding keys not seen yet. Example: base Attack 10, talent 2, weapon
        /// 5 gives 17.
        /// </summary>
        public override void ResetAttribute(int index, int level, int defficult)
        {
            m_level = level;
            int heroindex = ActorConfig.GetIns().GetActorIndex(actorID);
            Dictionary<AttType, float> attinfor = ActorAttributeConfig.GetIns().GetActorAttr(heroindex, m_level);
            SetActorBaseAttribute(AttType.Hp, attinfor[AttType.Hp]);
            SetActorBaseAttribute(AttType.Defence, attinfor[AttType.Defence]);
            attinfor = GunManager.GetIns().GetEquipGunAttribute();
            SetActorBaseAttribute(AttType.Attack, attinfor[AttType.Attack]);
            m_talentattribute = AttributeConfig.GetIns().GetTalentAttribute();
            m_weaponattribute = GetCurrectWeapon().GetGunAttribute(false);

            // Cleared first so keys from a previous weapon do not linger.
            m_attribute.Clear();
            foreach (KeyValuePair<AttType, float> kvp in m_baseattribute)
            {
                if (m_attribute.ContainsKey(kvp.Key))
                {
                    m_attribute[kvp.Key] = kvp.Value;
                }
                else
                {
                    m_attribute.Add(kvp.Key, kvp.Value);
                }
            }

            foreach (KeyValuePair<AttType, float> kvp in m_talentattribute)
            {
                if (m_attribute.ContainsKey(kvp.Key))
                {
                    m_attribute[kvp.Key] = m_attribute[kvp.Key] + kvp.Value;
                }
                else
                {
                    m_attribute.Add(kvp.Key, kvp.Value);
                }
            }

            foreach (KeyValuePair<AttType, float> kvp in m_weaponattribute)
            {
                if (m_attribute.ContainsKey(kvp.Key))
                {
                    m_attribute[kvp.Key] = m_attribute[kvp.Key] + kvp.Value;
                }
                else
                {
                    m_attribute.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Data of the selected weapon; needs a non-empty m_weaponList and m_gunIndex in range.
        /// </summary>
        public GunData GetCurrectWeapon()
        {
            return m_weaponList[m_gunIndex].gundata;
        }


        /// <summary>
        /// Called each LateUpdate in Shoot and ShootEndStay: asks the current gun to fire with this
        /// frame's delay; on true it moves to the next gun, so a pair alternates, and spends one
        /// round. At zero rounds it closes fire and starts a reload.
        /// </summary>
        public void WeaponOpenFire()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (m_shootIndex >= tshootlist.Count)
            {
                m_shootIndex = 0;
            }

            if (tshootlist[m_shootIndex].OpenFire(gameObject, GetWeaponOpenFireDelay()))
            {
                m_shootIndex++;
                if (m_shootIndex >= tshootlist.Count)
                {
                    m_shootIndex = 0;
                }
                m_currectClipNumber--;
                RefreshClipsUI();
            }
            if (m_currectClipNumber <= 0)
            {
                WeaponCloseFire();
                ReloadGun();
            }
        }

        /// <summary>
        /// Mirrors WeaponOpenFire for the ShootEnd frame: a true return from CloseFire also spends
        /// a round and advances the index.
        /// </summary>
        public void WeaponCloseFire()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (m_shootIndex >= tshootlist.Count)
            {
                m_shootIndex = 0;
            }

            if (tshootlist[m_shootIndex].CloseFire(gameObject))
            {
                m_shootIndex++;
                if (m_shootIndex >= tshootlist.Count)
                {
                    m_shootIndex = 0;
                }
                m_currectClipNumber--;
                RefreshClipsUI();
            }
            if (m_currectClipNumber <= 0)
            {
                ReloadGun();
            }

        }

        /// <summary>
        /// Runs the current gun's Hold logic each LateUpdate while in Hold.
        /// </summary>
        public void WeaponHold()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (m_shootIndex >= tshootlist.Count)
            {
                m_shootIndex = 0;
            }
            tshootlist[m_shootIndex].Hold(gameObject, GetWeaponOpenFireDelay());
        }

        /// <summary>
        /// Current gun's GetShootTime; ShootStateUpdate uses it as how long ShootEndStay lasts
        /// after fire is released, with 0 or less going straight to ShootEnd.
        /// </summary>
        public float GetWeaponWaitTime()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (m_shootIndex >= tshootlist.Count)
            {
                m_shootIndex = 0;
            }
            return tshootlist[m_shootIndex].GetShootTime();
        }

        /// <summary>
        /// Aiming time shrinks with the current takeAim: startShootDelay 0.4 with takeAim 0.25
        /// gives 0.3 s, and a fully raised gun aims at once.
        /// </summary>
        public float GetWeaponAimingTime()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (m_shootIndex >= tshootlist.Count)
            {
                m_shootIndex = 0;
            }
            float ratio = m_animator.GetFloat("takeAim");
            return tshootlist[m_shootIndex].startShootDelay * (1 - ratio);
        }
       
        /// <summary>
        /// Per-frame time budget for the guns: frame time times attack speed, times 0.8 per gun
        /// when two or more are mounted. Example: 0.016 s, two guns, attack speed 1 gives 0.016 ×
        /// 1.6 = 0.0256.
        /// </summary>
        public float GetWeaponOpenFireDelay()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            float ratio = 1;
            if (tshootlist.Count > 1)
            {
                ratio = tshootlist.Count * 0.8f;
            }
            float attackSpeedRatio = GetActorAttribute(AttType.AttackSpeed, false);
            return Time.deltaTime * ratio * attackSpeedRatio;
        }

        /// <summary>
        /// Builds a new list each call in the fixed order right hand, left hand, backpack;
        /// m_shootIndex indexes this order.
        /// </summary>
        List<GunShootBase> GetEquepWeapon()
        {
            List<GunShootBase> tshootlist = new List<GunShootBase>();
            tshootlist.Clear();
            if (m_rightHand.childCount > 0)
            {
                tshootlist.Add(m_rightHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_leftHand.childCount > 0)
            {
                tshootlist.Add(m_leftHand.Find("weapon").GetComponent<GunShootBase>());
            }
            if (m_shold.childCount > 0)
            {
                tshootlist.Add(m_shold.Find("weapon").GetComponent<GunShootBase>());
            }
            return tshootlist;
        }

        /// <summary>
        /// Gun at m_shootIndex, reset to 0 when out of range; needs at least one mounted gun.
        /// </summary>
        GunShootBase GetCurrectWeaponObj()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (m_shootIndex >= tshootlist.Count)
            {
                m_shootIndex = 0;
            }
            return tshootlist[m_shootIndex];
        }

        /// <summary>
        /// Bullet of the first listed gun, whatever m_shootIndex is, or null when no gun is
        /// mounted.
        /// </summary>
        public GameObject GetCurrectWeaponBullet()
        {
            List<GunShootBase> tshootlist = GetEquepWeapon();
            if (tshootlist.Count > 0)
            {
                return tshootlist[0].GetComponent<GunBase>().bullet;
            }
            return null;
        }

        /// <summary>
        /// Hidden guns get zero scale and CancelFire, and the state is forced to Hold;
        /// ShootStateUpdate leaves Hold only at a count of zero or below, so a hidden hero cannot
        /// aim. Calls are meant in pairs: starting at 0, show then hide ends at 0 with guns
        /// visible.
        /// </summary>
        public void SetWeaponShow(bool isshow)
        {
            Debug.Log("SetWeaponShow:" + isshow);
            if (isshow)
            { m_weaponShowFlag--; }
            else
            { m_weaponShowFlag++; }

            bool ispop = false;
            if (m_weaponShowFlag <= 0)
            {
                ispop = true;
            }
            else
            {
                shootState = ShootState.Hold;
            }
            if (m_rightHand.childCount > 0)
            {
                if (ispop)
                {
                    m_rightHand.Find("weapon").transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    m_rightHand.Find("weapon").transform.localScale = new Vector3(0, 0, 0);
                }

                if (ispop == false)
                {
                    m_rightHand.Find("weapon").GetComponent<GunShootBase>().CancelFire(gameObject);

                }
            }
            if (m_leftHand.childCount > 0)
            {
                if (ispop)
                {
                    m_leftHand.Find("weapon").transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    m_leftHand.Find("weapon").transform.localScale = new Vector3(0, 0, 0);
                }

                if (ispop == false)
                {
                    m_leftHand.Find("weapon").GetComponent<GunShootBase>().CancelFire(gameObject);

                }
            }
            if (m_shold.childCount > 0)
            {
                if (ispop)
                {
                    m_shold.Find("weapon").transform.localScale = new Vector3(1, 1, 1);

                }
                else
                {
                    m_shold.Find("weapon").transform.localScale = new Vector3(0, 0, 0);

                }
                if (ispop == false)
                {
                    m_shold.Find("weapon").GetComponent<GunShootBase>().CancelFire(gameObject);

                }
            }
        }

        /// <summary>
        /// Hold, Amining and Reload overwrite lookAim every frame in ShootStateUpdate, so this
        /// value holds only in the other states.
        /// </summary>
        public void SetLookAni(float value)
        {
            m_animator.SetFloat("lookAim", value);
        }

        /// <summary>
        /// On the base layer, aims the look-at at a point along m_lookdir with lookAim as weight;
        /// body weight 1 and head weight 0 turn the body, not the head.
        /// </summary>
        void OnAnimatorIK(int layerIndex)
        {
            if (layerIndex == 0)
            {
                float weight = m_animator.GetFloat("lookAim");
                float len = 20;//黄金代码
                m_animator.SetLookAtPosition(this.transform.position + m_lookdir.normalized * len);
                m_animator.SetLookAtWeight(weight, 1.0f, 0.0f, 0.0f, 0.0f);
            }

        }

        /// <summary>
        /// 武器系统的update
        /// </summary>
        void LateUpdate()
        {
            // Runs after Update has chosen this frame's shootState, so guns act on the fresh
            // state.
            ShootWeaponUpdate();
        }

        /// <summary>
        /// Skipped while dead or while the base layer is in the animator state named "New State".
        /// Velocity is set directly, vertical part included, replacing it each frame.
        /// </summary>
        public override void Move(Vector3 move, float delta)
        {
            if(isDead)
            {
                return;
            }
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("New State"))
            {
                return;
            }
            Vector3 v = move * GetActorAttribute(AttType.MoveSpeed, false);
            GetComponent<Rigidbody>().velocity = v;
            m_moveDir = v;
            m_moveDir.y = 0;
            m_moveDir.Normalize();
        }

        /// <summary>
        /// Faces actordir, but if it is more than 95° from m_lookdir the body faces the opposite
        /// way and moveSpeed is sent negative. moveSpeed is horizontal speed over 3: speed 6 gives
        /// 2, or -2 when reversed.
        /// </summary>
        public override void Turn(Vector3 actordir)
        {

            if(isDead)
            {
                return;
            }
            float angle = Vector3.Angle(m_lookdir, actordir);
            bool isstrafe = false;
            if (angle > 95)
            {
                isstrafe = true;
                actordir = -actordir;
            }
            transform.rotation = Quaternion.LookRotation(actordir);

            Vector3 vdir = GetComponent<Rigidbody>().velocity;
            vdir.y = 0;
            float speed = vdir.magnitude;
            if (isstrafe)
            {
                m_animator.SetFloat("moveSpeed", -speed / 3);
            }
            else
            {
                m_animator.SetFloat("moveSpeed", speed / 3);
            }
        }

        /// <summary>
        /// Default facing is the move direction, else a shoot input above 0.5, else current
        /// forward. Once firing has started, the target is the object AssistantAiming returns for
        /// the shoot input (or default facing), flattened; with none found, the input itself. The
        /// body turns to the default facing while the aim turns separately.
        /// </summary>
        public void ShootUpdate()
        {
            Vector3 defaultDir = transform.forward;
            if (m_moveDir.magnitude > 0.01f)
            {
                defaultDir = m_moveDir.normalized;
            }
            else if (ShootInput.magnitude > 0.5f)
            {
                defaultDir = ShootInput.normalized;
            }
            else
            {
                defaultDir = transform.forward.normalized;
            }
            if (NeedAiming())
            {
                Vector3 vdir = ShootInput;
                if (vdir.magnitude < 0.1f)
                {
                    vdir = defaultDir;
                }
                GameObject goTarget = AutoGameControl.GetIns().autoaiming.GetComponent<AssistantAiming>().GetTarget(vdir);
                if (goTarget)
                {
                    m_targetDir = goTarget.transform.position - transform.position;
                    m_targetDir.y = 0;
                    m_targetDir.Normalize();
                }
                else
                {
                    m_targetDir = vdir;
                }
            }
            else
            {
                m_targetDir = defaultDir;
            }

            if (shootState == ShootState.Amining ||
                shootState == ShootState.Shoot ||
                shootState == ShootState.ShootEnd ||
                shootState == ShootState.ShootEndStay ||
                shootState == ShootState.Hold)
            {
                // Aim is frozen during ShootEndToHold and Reload; the turn rate is 24 rad/s, about
                // 0.4 rad per frame at 60 fps.
                m_lookdir = Vector3.RotateTowards(m_lookdir, m_targetDir, Time.deltaTime * 24, 0);
            }
            Turn(defaultDir);
            heroCanvas.SetShootDir(transform, m_lookdir);

            if (SkillEnter)
            {
                heroCanvas.skillRange.gameObject.SetActive(true);
                heroCanvas.skillArrow.gameObject.SetActive(true);
                heroCanvas.ShowSkillRange(UseSkill.GetSkillRange());
                heroCanvas.ShowSkillArrow(UseSkill.GetSkillRange(), SkillInput);
            }
            else
            {
                heroCanvas.skillRange.gameObject.SetActive(false);
                heroCanvas.skillArrow.gameObject.SetActive(false);
            }

            m_animator.SetFloat("gunType", gunType);
        }

        /// <summary>
        /// Hold goes to Amining, or to Reload when out of rounds, on fire; Amining raises takeAim
        /// over the aiming time and enters ShootEndStay; Shoot fires while held; ShootEndStay
        /// lingers after release and resumes Shoot if fire returns; ShootEnd lasts one frame;
        /// ShootEndToHold waits out recoil before Shoot, Reload or Hold.
        /// </summary>
        public void ShootStateUpdate()
        {
            if (shootState == ShootState.Hold)
            {
                float takeAim = m_animator.GetFloat("takeAim");
                // takeAim decays at 4 per second, so a full raise falls in 0.25 s; Reload drops it
                // 2.5 times faster.
                takeAim -= Time.deltaTime * 4;
                if (takeAim < 0) takeAim = 0;
                m_animator.SetFloat("takeAim", takeAim);
                m_animator.SetFloat("lookAim", takeAim);

                if (ShootEnter)
                {
                    if (m_weaponShowFlag <= 0)
                    {
                        if (m_currectClipNumber <= 0)
                        {
                            ReloadGun();
                            shootState = ShootState.Reload;
                        }
                        else
                        {
                            shootState = ShootState.Amining;
                            m_waittime = GetWeaponAimingTime();
                            m_waitdelay = 0;
                        }
                    }
                }
            }
            else if (shootState == ShootState.Shoot)
            {
                if (ShootEnter)
                {
                    if (m_currectClipNumber <= 0)
                    {
                        shootState = ShootState.ShootEnd;
                    }
                }
                else
                {
                    // Wait time is sampled once at release; ShootEndStay then fills m_waitdelay
                    // with the per-frame open-fire delay.
                    m_waittime = GetWeaponWaitTime();
                    m_waitdelay = 0;
                    if (m_waittime <= 0)
                    {
                        shootState = ShootState.ShootEnd;
                    }
                    else
                    {
                        shootState = ShootState.ShootEndStay;
                    }
                }
            }
            else if (shootState == ShootState.ShootEndStay)
            {
                if (ShootEnter)
                {
                    if (m_currectClipNumber <= 0)
                    {
                        shootState = ShootState.ShootEnd;
                    }
                    else
                    {
                        shootState = ShootState.Shoot;
                    }
                }
                else if (m_currectClipNumber <= 0)
                {
                    shootState = ShootState.ShootEnd;
                }
                else
                {
                    // Adds the attack-speed-scaled delay, not raw time, so higher attack speed
                    // ends the linger sooner in real time.
                    m_waitdelay += GetWeaponOpenFireDelay();
                    if (m_waitdelay >= m_waittime)
                    {
                        shootState = ShootState.ShootEnd;
                    }
                }
            }
            else if (shootState == ShootState.ShootEnd)
            {
                // One frame of ShootEnd lets LateUpdate call WeaponCloseFire once before the
                // recoil wait.
                shootState = ShootState.ShootEndToHold;
            }
            else if (shootState == ShootState.ShootEndToHold)
            {
                m_shaketime -= Time.deltaTime;
                if (m_shaketime <= 0)
                {
                    m_shaketime = 0;
                    if (ShootEnter)
                    {
                        if (m_currectClipNumber <= 0)
                        {
                            ReloadGun();
                            shootState = ShootState.Reload;
                        }
                        else
                        {
                            shootState = ShootState.Shoot;
                        }
                    }
                    else
                    {
                        shootState = ShootState.Hold;
                    }
                }
            }
            else if (shootState == ShootState.Amining)
            {
                // Amining ends in ShootEndStay, not Shoot; with fire still held, the next frame
                // moves it on to Shoot.
                m_waitdelay += Time.deltaTime;
                if (m_waitdelay > m_waittime)
                {
                    m_animator.SetFloat("takeAim", 1);
                    m_waittime = GetWeaponWaitTime();
                    m_waitdelay = 0;
                    shootState = ShootState.ShootEndStay;
                }
                else
                {
                    float takeAim = m_animator.GetFloat("takeAim");
                    float timeLeft = m_waittime - m_waitdelay - Time.deltaTime;
                    // Eases takeAim toward 1 so it arrives as the aiming time runs out. Example:
                    // takeAim 0.4, 0.3 s left, 0.02 s frame gives 0.6 * 0.02 / 0.28 ≈ 0.043. With
                    // one frame or less left, takeAim goes straight to 1.
                    float step = timeLeft > 0 ? (1 - takeAim) * Time.deltaTime / timeLeft : 1 - takeAim;
                    m_animator.SetFloat("takeAim", takeAim + step);
                }
                m_animator.SetFloat("lookAim", 1.0f);
            }
            else if (shootState == ShootState.Reload)
            {
                float takeAim = m_animator.GetFloat("takeAim");
                takeAim -= Time.deltaTime * 10;
                if (takeAim < 0) takeAim = 0;
                m_animator.SetFloat("takeAim", takeAim);
                m_animator.SetFloat("lookAim", takeAim);
            }
        }

        /// <summary>
        /// 在射击的时候移动会降速
        /// </summary>
        public void ShootMoveUpdate()
        {
            // Slow multiplier is 1 in Reload and Hold, else the current gun's moveSpeedReduction,
            // Amining included; buffTime is reset to 1 every frame, before UpdateActorBuff runs in
            // Update.
            if (m_shootMoveBuff == null)
            {
                m_shootMoveBuff = new ActorBuff();
                m_shootMoveBuff.damageobj = gameObject;
                m_shootMoveBuff.addtype = AddType.Mul;
                m_shootMoveBuff.buffTime = 1;
                m_shootMoveBuff.atttype = AttType.MoveSpeed;
                m_shootMoveBuff.value = 1;
                m_shootMoveBuff.effect = null;
                AddActorBuff(m_shootMoveBuff);
            }
            if (shootState == ShootState.Reload || shootState == ShootState.Hold)
            {
                m_shootMoveBuff.buffTime = 1;
                m_shootMoveBuff.value = 1;
            }
            else
            {
                m_shootMoveBuff.buffTime = 1;
                m_shootMoveBuff.value = GetCurrectWeaponObj().moveSpeedReduction;
            }
        }

        /// <summary>
        /// 是否需要自动瞄准
        /// </summary>
        /// <returns></returns>
        public bool NeedAiming()
        {
            // Auto-aim starts only once firing has begun; in Hold and Amining the target is the
            // default facing.
            if (shootState == ShootState.Shoot ||
                shootState == ShootState.ShootEndStay ||
                shootState == ShootState.ShootEnd ||
                shootState == ShootState.ShootEndToHold)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void ShootWeaponUpdate()
        {
            // One gun call per frame: Hold holds, Shoot and ShootEndStay fire, ShootEnd closes;
            // Amining, ShootEndToHold and Reload make none.
            if (shootState == ShootState.Hold)
            {
                WeaponHold();
            }
            else if (shootState == ShootState.Shoot)
            {
                WeaponOpenFire();
            }
            else if (shootState == ShootState.ShootEndStay)
            {
                WeaponOpenFire();
            }
            else if (shootState == ShootState.ShootEnd)
            {
                WeaponCloseFire();
            }
            else if (shootState == ShootState.Amining)
            {

            }
            else if (shootState == ShootState.Reload)
            {

            }
        }

        /// <summary>
        /// Nesting counter for the Vir_hero layer: the hero stays on it while positive and returns
        /// to m_baseLayer at zero or below.
        /// </summary>
        int m_virualFlag = 0;
        public void AddVirual()
        {
            m_virualFlag++;
            if (m_virualFlag > 0)
            {
                gameObject.layer = LayerMask.NameToLayer("Vir_hero");
            }
            else
            {
                gameObject.layer = m_baseLayer;
            }


        }
        public void DecVirual()
        {
            m_virualFlag--;
            if (m_virualFlag > 0)
            {
                gameObject.layer = LayerMask.NameToLayer("Vir_hero");
            }
            else
            {
                gameObject.layer = m_baseLayer;
            }
        }

        public List<GunData> GetEquipGunlist()
        {
            // GunData in m_weaponList order, so indices match those SwapWeapon takes.
            List<GunData> list = new List<GunData>();
            list.Clear();
            for (int i = 0; i < m_weaponList.Count; i++)
            {
                list.Add(m_weaponList[i].gundata);
            }
            return list;
        }

        /// <summary>
        /// Selected entry in m_weaponList; writers keep it in range by wrapping past the end to 0.
        /// </summary>
        int m_gunIndex = 0;
        public int GetEquipGunIndex()
        {
            return m_gunIndex;
        }

        /// <summary>
        /// One description per attribute DataConfig can describe; HP reads current over max as
        /// integers, e.g. fraction 0.35 of 200 gives "70/200" when des.value holds 200.
        /// </summary>
        public List<AttDes> GetHeroAttributeDesList()
        {
            List<AttDes> attlist = new List<AttDes>();
            attlist.Clear();
            foreach (var attInfor in m_attribute)
            {
                AttDes des = DataConfig.GetIns().GetAttributeDes(attInfor.Key, attInfor.Value);
                if (des != null)
                {
                    if (des.att == AttType.Hp)
                    {
                        float currentlife = m_lifePercent * GetActorAttribute(AttType.Hp, false);
                        des.valuestr = "" + (int)currentlife + "/" + (int)des.value;
                    }
                    attlist.Add(des);
                }
            }
            return attlist;
        }
    }
}
