/*
 * Parses five JSON tables once: in-app purchase items, video rewards, lottery prices, attribute
 * descriptions and redeem codes. It turns their rows into reward records. GetIns instantiates the
 * prefab, keeps it across scene loads and calls Init, which must run before any lookup because
 * every method reads the parsed arrays. IapData and CodeData hold lists of LootData and grant them
 * through LootData, and IapData tracks how many times each product id was bought in GameManager.
 * Rows are positional arrays, so each reader depends on a fixed column order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

namespace AlbeVex
{
    /// <summary>
    /// One purchasable item read from a row of the IAP table; lootlist holds what it grants.
    /// </summary>
    public class IapData
    {
        public string pid;
        public int nameid;
        public string iconname;
        public int desid;
        public int price;
        public string pricestr;
        public int conerid;
        public IapType iaptype;
        public BuyType buytype;
        public int maxbuycount;
        public float discountadd;
        public List<LootData> lootlist;
        /// <summary>
        /// Read again from the saved shop state on every access, keyed by pid.
        /// </summary>
        public int BuyCount
        {
            get
            {
                return GameManager.GetGameManager().GetShopIsBuy(pid);
            }
        }
        /// <summary>
        /// A maxbuycount of 0 or less means no limit. Otherwise buying stops once BuyCount reaches
        /// the limit.
        /// </summary>
        public bool CanBuy
        {
            get
            {
                if (maxbuycount > 0)
                {
                    if (BuyCount < maxbuycount)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Grants new, scaled copies of each loot entry and leaves the originals' reward flags
        /// untouched: a count of 100 with discountadd 0.5 grants 50. BuyCount does not change.
        /// </summary>
        public void ShopDscountReward()
        {
            for (int j = 0; j < lootlist.Count; j++)
            {
                LootData ldata = new LootData();
                ldata.id = lootlist[j].id;
                ldata.loottype = lootlist[j].loottype;
                ldata.count = Mathf.RoundToInt(lootlist[j].count * discountadd);
                ldata.Reward();
            }
        }
        /// <summary>
        /// A single-purchase item that was already bought grants nothing. Otherwise the new buy
        /// count is saved first, then each entry is granted through RepeatReward, which clears its
        /// reward flag so the same IapData can grant again.
        /// </summary>
        public void IapReward()
        {
            if (maxbuycount == 1 && BuyCount >= maxbuycount)
            {
                return;
            }
            GameManager.GetGameManager().SetShopIsBuy(pid, BuyCount + 1);
            for (int j = 0; j < lootlist.Count; j++)
            {
                lootlist[j].RepeatReward();
            }
        }
    }
    public class CodeData
    {
        public List<LootData> codelootlist;
        /// <summary>
        /// Each entry grants once. Calling again on the same instance gives nothing, because
        /// LootData remembers it was rewarded.
        /// </summary>
        public void CodeReward()
        {
            for (int j = 0; j < codelootlist.Count; j++)
            {
                codelootlist[j].Reward();
            }
        }
    }
    public class DataConfig : MonoBehaviour
    {
        /// <summary>
        /// Instance that survives scene loads, created on the first GetIns call.
        /// </summary>
        static DataConfig g_ins = null;

        public TextAsset videoRewardData;
        public TextAsset lotteryData;
        public TextAsset iapdata;
        public TextAsset attributedes;
        public TextAsset redeemcodeData;

        private JSONArray m_iapList;
        private JSONArray m_videoRewardList;
        private JSONArray m_lotteryList;
        private JSONArray m_attdesList;
        private JSONArray m_redeemcodeList;
        public static DataConfig GetIns()
        {
            if (g_ins == null)
            {

                g_ins = Instantiate(Resources.Load("prefeb/config/DataConfig") as GameObject).GetComponent<DataConfig>();
                // Parsing happens here, after Instantiate has already run Awake.
                g_ins.Init();
            }
            return g_ins;
        }
        public void Init()
        {
            m_iapList = JSON.Parse(iapdata.text).AsArray;
            m_videoRewardList = JSON.Parse(videoRewardData.text).AsArray;
            m_lotteryList = JSON.Parse(lotteryData.text).AsArray;
            m_attdesList = JSON.Parse(attributedes.text).AsArray;
            m_redeemcodeList = JSON.Parse(redeemcodeData.text).AsArray;
        }
        void Awake()
        {
            // Keeps the instance and its parsed tables alive across scene loads, so the static
            // reference stays valid.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Each redeem row is [code id, then three (type, id, count) triples in columns 1 to 9].
        /// An id absent from the table gives null.
        /// </summary>
        public CodeData GetCodeDataByIndex(int index)
        {
            CodeData retcodedata = new CodeData();
            retcodedata.codelootlist = new List<LootData>();
            retcodedata.codelootlist.Clear();
            int codeindex = -1;
            for (int i = 0; i < m_redeemcodeList.Count; i++)
            {
                if (m_redeemcodeList[i][0].AsInt == index)
                {
                    codeindex = i;
                    break;
                }
            }
            if (codeindex == -1)
            {
                return null;
            }
            // From here on, index is the row position, not the code id.
            index = codeindex;
            // Reads columns 1 to 9 as three (loot type, id, count) triples. j moves forward by
            // three on each pass, and the loop ends once j reaches 10.
            for (int j = 1; j < 10;)
            {
                LootData data = new LootData();
                data.loottype = (LootRewardType)m_redeemcodeList[index][j].AsInt;
                j++;
                data.id = m_redeemcodeList[index][j].AsInt;
                j++;
                data.count = m_redeemcodeList[index][j].AsInt;
                j++;
                retcodedata.codelootlist.Add(data);
            }
            return retcodedata;
        }

        public IapData GetIapDataByIndex(int i)
        {
            IapData ret = new IapData();
            // A SimpleJSON string node's ToString includes its JSON quotes, so they are stripped.
            ret.pid = m_iapList[i][0].ToString().Replace("\"", string.Empty);
            ret.nameid = m_iapList[i][1].AsInt;
            ret.iconname = m_iapList[i][2].ToString().Replace("\"", string.Empty);
            ret.desid = m_iapList[i][3].AsInt;
            ret.price = m_iapList[i][4].AsInt;
            ret.conerid = m_iapList[i][5].AsInt;
            ret.iaptype = (IapType)m_iapList[i][6].AsInt;
            ret.buytype = (BuyType)m_iapList[i][7].AsInt;
            ret.discountadd = m_iapList[i][8].AsFloat;
            ret.maxbuycount = m_iapList[i][9].AsInt;
            // Gem prices show as a plain number. Other prices are stored in hundredths and shown
            // in 元: 600 shows as "6元" and 650 as "6.50元".
            if (ret.buytype == BuyType.Gem)
            {
                ret.pricestr = ret.price.ToString();
            }
            else
            {
                if (ret.price % 100 == 0)
                {
                    ret.pricestr = string.Empty + ret.price / 100 + "元";
                }
                else
                {
                    ret.pricestr = string.Empty + ret.price / 100 + "." + ret.price % 100 + "元";
                }
            }
            ret.lootlist = new List<LootData>();
            ret.lootlist.Clear();

            // From column 10 on, the columns are (loot type, id, count) triples, as many as the
            // row holds.
            for (int j = 10; j < m_iapList[i].Count;)
            {
                LootData data = new LootData();
                data.loottype = (LootRewardType)m_iapList[i][j].AsInt;
                j++;
                data.id = m_iapList[i][j].AsInt;
                j++;
                data.count = m_iapList[i][j].AsInt;
                j++;
                ret.lootlist.Add(data);
            }
            return ret;
        }
        /// <summary>
        /// Builds a new IapData from the first row whose id matches, or returns null when none
        /// does.
        /// </summary>
        public IapData GetIapDataByID(string iapid)
        {
            for (int i = 0; i < m_iapList.Count; i++)
            {
                if (m_iapList[i][0].ToString().Replace("\"", string.Empty) == iapid)
                {
                    return GetIapDataByIndex(i);
                }
            }
            return null;
        }
        public List<IapData> GetDiscountList()
        {
            List<IapData> retinapdata = new List<IapData>();
            retinapdata.Clear();
            for (int i = 0; i < m_iapList.Count; i++)
            {
                // A discount factor above 0.01 in column 8 puts the row on the discount list.
                if (m_iapList[i][8].AsFloat > 0.01f)
                {
                    IapData retida = GetIapDataByIndex(i);
                    retinapdata.Add(retida);
                }
            }
            return retinapdata;
        }
        public List<IapData> GetIapDataByType(IapType itype)
        {
            List<IapData> retinapdata = new List<IapData>();
            retinapdata.Clear();
            for (int i = 0; i < m_iapList.Count; i++)
            {
                // Column 6 holds the IapType value.
                if (m_iapList[i][6].AsInt == (int)itype)
                {
                    IapData retida = GetIapDataByIndex(i);
                    retinapdata.Add(retida);
                }
            }
            return retinapdata;
        }

        /// <summary>
        /// Rows are [minimum level, reward] and are scanned from the last one back, so the first
        /// row whose minimum the level reaches wins; this relies on rows being in ascending order.
        /// With rows [1,50] and [10,80], level 12 gives 80, level 5 gives 50 and level 0 gives 0.
        /// </summary>
        public int GetVideoReward(int level)
        {
            JSONArray videojs = m_videoRewardList;
            for (int i = videojs.Count - 1; i >= 0; i--)
            {
                if (level >= videojs[i][0].AsInt)
                {
                    return videojs[i][1].AsInt;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the same level-threshold scan as GetVideoReward. In the matched row, rewardtime
        /// picks the column directly: column 0 is the level, so time 1 reads column 1. Times past
        /// the end reuse the last column, and a time of 0 or less costs 0. A level below every row
        /// costs 1000.
        /// </summary>
        public int GetLotteryPrice(int level, int rewardtime)
        {
            JSONArray videojs = m_lotteryList;
            for (int i = videojs.Count - 1; i >= 0; i--)
            {
                if (level >= videojs[i][0].AsInt)
                {
                    if (rewardtime <= 0)
                    {
                        return 0;
                    }
                    else
                    {
                        if (rewardtime < videojs[i].Count)
                        {
                            return videojs[i][rewardtime].AsInt;
                        }
                        else
                        {
                            return videojs[i][videojs[i].Count - 1].AsInt;
                        }
                    }
                }
            }
            return 1000;
        }
        public int GetAttributeDes(AttType type)
        {
            for (int i = 0; i < m_attdesList.Count; i++)
            {
                // Enum.Parse ignores case here and throws if column 0 names no AttType.
                AttType att = (AttType)Enum.Parse(typeof(AttType), m_attdesList[i][0].ToString().Replace("\"", string.Empty), true);
                if (type == att)
                {
                    return m_attdesList[i][1].AsInt;
                }
            }
            // Gives -1 when no row matches; otherwise the text id from column 1.
            return -1;
        }
        /// <summary>
        /// Column 2 picks the value format: 1 is a whole number, 2 has two decimals, 3 is a whole
        /// percent, 4 is a percent with two decimals, and 0 returns null. The scan does not stop at
        /// a match, so the last matching row decides. A value of 0.255 with format 3 gives "25%".
        /// When no row matches, namestr and valuestr stay null.
        /// </summary>
        public AttDes GetAttributeDes(AttType type, float value)
        {
            int i = 0;
            AttDes att = new AttDes();
            att.att = type;
            att.value = value;
            for (i = 0; i < m_attdesList.Count; i++)
            {
                AttType tp = (AttType)Enum.Parse(typeof(AttType), m_attdesList[i][0].ToString().Replace("\"", string.Empty), true);
                if (type == tp)
                {
                    att.namestr = TextConfig.GetIns().GetText(m_attdesList[i][1].AsInt);
                    int valuetype = m_attdesList[i][2].AsInt;
                    switch (valuetype)
                    {
                        case 0:
                            return null;
                        case 1:
                            att.valuestr = string.Empty + (int)value;
                            break;
                        case 2:
                            att.valuestr = value.ToString("f2");
                            break;
                        case 3:
                            att.valuestr = string.Empty + (int)(100f * value) + "%";
                            break;
                        case 4:
                            att.valuestr = string.Empty + (100f * value).ToString("f2") + "%";
                            break;
                        default:
                            att.valuestr = string.Empty + (int)value;
                            break;
                    }
                }
            }
            return att;
        }
    }
}
