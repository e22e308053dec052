/*
 * Describes one reward as a type, an id and a count, and grants it in two stages. Drop works out
 * the concrete id in Sid: it picks a random component or gun when id is 0, and picks plugins
 * through GetRandomPlugin. Reward calls Drop, then adds the item to the matching manager and
 * saves. Flags make each stage run once per instance. RepeatReward reopens only the reward stage,
 * so the id chosen by the first Drop is used again. GetObj looks up the display object for that
 * id, so it needs Drop to have run first.
 */
using UnityEngine;

namespace AlbeVex
{
    public class LootData
    {
        public LootRewardType loottype;
        public int id;
        public int count;

        /// <summary>
        /// Id set by Drop; 0 until then.
        /// </summary>
        private int m_svid;
        /// <summary>
        /// The type actually granted; Reward changes it to GunPiece when the gun was already
        /// unlocked.
        /// </summary>
        private LootRewardType m_loottype;
        private bool hasreward = false;
        private bool hasdrop = false;

        /// <summary>
        /// Plugin chosen on the first Drop and later handed to PluginManager.
        /// </summary>
        PluginData m_pd = null;

        public int Sid
        {
            get
            {
                return m_svid;
            }
        }
        public LootRewardType RlootType
        {
            get
            {
                return m_loottype;
            }
        }
        public bool IsRewarded
        {
            get
            {
                return hasreward;
            }
        }
        public void Drop()
        {
            if (hasdrop)
            {
                return;
            }
            // Set before the switch, so a second call returns at once and random picks stay the
            // same.
            hasdrop = true;
            m_loottype = loottype;
            switch (loottype)
            {
                case LootRewardType.Null:
                    break;
                case LootRewardType.Currecy:
                    m_svid = id;
                    break;
                case LootRewardType.Compon:
                    if (id == 0)
                    {
                        m_svid = ComponManager.GetIns().GetRandomComponID();
                    }
                    else
                    {
                        m_svid = id;
                    }
                    break;
                case LootRewardType.Gun:
                    if (id == 0)
                    {

                        m_svid = GunManager.GetIns().GetRandomPackageGun().gunid;
                    }
                    else
                    {
                        m_svid = id;
                    }
                    break;
                case LootRewardType.Plugin:
                    if (m_pd == null)
                    {
                        // count is read here as the plugin colour, not as a quantity.
                        m_pd = PluginManager.GetIns().GetRandomPlugin((PluginColor)count, id);
                        m_svid = m_pd.pluginID;
                    }
                    break;
                case LootRewardType.GunPiece:
                    if (id == 0)
                    {
                        m_svid = GunManager.GetIns().GetRandomPackageGun().gunid;
                    }
                    else
                    {
                        m_svid = id;
                    }
                    break;
                case LootRewardType.Charactor:
                    m_svid = id;
                    break;
                case LootRewardType.Buff:
                    m_svid = id;
                    break;
                default:
                    break;
            }
        }
        public GameObject GetObj()
        {
            GameObject obj = null;
            switch (loottype)
            {
                case LootRewardType.Null:
                    break;
                case LootRewardType.Currecy:
                    // Currency and buff ids start at 1: Sid 1 reads element 0.
                    obj = LootConfig.GetIns().currecyobjs[m_svid - 1];
                    break;
                case LootRewardType.Compon:
                    obj = ComponManager.GetIns().GetComponAssetData(m_svid).Obj;
                    break;
                case LootRewardType.Gun:
                    obj = GunManager.GetIns().GetGunByID(m_svid).GetGunObj();
                    break;
                case LootRewardType.Plugin:
                    obj = m_pd.Obj;
                    break;
                case LootRewardType.GunPiece:
                    obj = GunManager.GetIns().GetGunByID(m_svid).GetPieceObj();
                    break;
                case LootRewardType.Charactor:
                    obj = ActorConfig.GetIns().GetActorByID(m_svid);
                    break;
                case LootRewardType.Buff:
                    obj = LootConfig.GetIns().buffobjs[m_svid - 1];
                    break;
                default:
                    break;
            }
            return obj;
        }

        /// <summary>
        /// Clears only the reward flag. Drop stays done, so the same item is granted again.
        /// </summary>
        public void RepeatReward()
        {
            hasreward = false;
            Reward();
        }

        public void Reward()
        {
            if (hasreward)
            {
                return;
            }
            // Sets Sid first, so Reward also works on loot that was never dropped.
            Drop();
            switch (loottype)
            {
                case LootRewardType.Currecy:
                    // Sid also serves as the CurrencyType value.
                    GameManager.GetGameManager().AddCurrencyByType((CurrencyType)m_svid, count);
                    AutoGameControl.GetIns().uigame.RefreshGold();
                    break;
                case LootRewardType.Compon:
                    ComponManager.GetIns().AddCompon(m_svid, count);
                    ComponManager.GetIns().SaveComponInfor();
                    break;
                case LootRewardType.Gun:
                    // A locked gun is unlocked. An owned gun is turned into pieces instead: count
                    // is replaced by GunManager's piece count, and RlootType then reports
                    // GunPiece.
                    if (GunManager.GetIns().GetGunByID(m_svid).IsLock)
                    {
                        GunManager.GetIns().UnlockGun(m_svid, count);
                    }
                    else
                    {
                        count = GunManager.GetIns().GetGunPieceCount(m_svid, count);
                        m_loottype = LootRewardType.GunPiece;
                        GunManager.GetIns().AddGunPartPiese(m_svid, count);
                    }
                    GunManager.GetIns().SaveGunData();
                    break;
                case LootRewardType.Plugin:
                    PluginManager.GetIns().AddPlugin(m_pd);
                    PluginManager.GetIns().SavePluginInfor();
                    break;
                case LootRewardType.GunPiece:
                    GunManager.GetIns().AddGunPartPiese(m_svid, count);
                    GunManager.GetIns().SaveGunData();
                    break;
                case LootRewardType.Charactor:
                    // The numeric id is turned into the Hero string id before the unlock state is
                    // saved.
                    GameManager.GetGameManager().SetActorState(ActorConfig.GetIns().GetActorStrIdByID(m_svid), (int)ActorState.UNLOCK);
                    break;
                case LootRewardType.Buff:
                    AddBuff(Sid);
                    break;
                default:
                    break;
            }
            // Set only after granting, so a second Reward call without RepeatReward does nothing.
            hasreward = true;
        }
        /// <summary>
        /// Buff 1 hits the current hero with a damage value of minus count. Buff 2 adds count
        /// experience to the hero bar. Other ids do nothing.
        /// </summary>
        void AddBuff(int id)
        {
            switch (id)
            {
                case 1:
                    DamageData data = new DamageData();
                    data.damagevalue = -count;
                    data.damageRate = 1.0f;
                    data.isCrit = false;
                    data.damageVector = new Vector3();
                    AutoGameControl.GetIns().currectHero.BeAttack(data);
                    break;
                case 2:
                    AutoGameControl.GetIns().uigame.heroBar.AddExp(count);
                    break;
                default:
                    break;
            }
        }
    }
}
