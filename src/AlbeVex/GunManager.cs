/*
 * Loads the gun configuration tables and the player's saved gun state, then answers queries about
 * guns, levels, attack values and upgrade costs. GetIns instantiates the prefab, whose Awake
 * parses the six JSON TextAssets; Init then rebuilds m_gunlist from the save held by GameManager
 * and builds the per-column component lists, so table lookups work after Awake but gun queries
 * need Init. The Add*, UnlockGun and SetGunEquip methods change only the in-memory GunData
 * objects; the save changes when SaveGunData runs, which SetEquipChooseIndex and a failed load
 * also call. Level tables are read by column position, with the first column holding a level key
 * or threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace AlbeVex
{
	/// <summary>
	/// 枪支配置管理
	/// </summary>
	public class GunManager : MonoBehaviour {

		/// <summary>
		/// Upper bounds used as GunDes.maxvalue, the scale for displayed stats;
		/// GunShootBase.GetShootDes uses maxGunCapacity and maxReloadSpeed, LazerGun.GetGunDes uses
		/// maxGunFireRate and maxLinkNumber.
		/// </summary>
		public float maxGunFireRate=30f;

		public float maxExplosionRange=5f;
		public float maxDamageRange=10f;
		public float maxLinkNumber=5f;
		public float maxBulletSpeed=50f;

		public float maxBulletCount=10f;
		public float maxBulletSpread=10f;

		public float maxGunCapacity=60f;
		public float maxReloadSpeed=10f;

		//枪配置表
		public TextAsset gunid;
		public TextAsset gunas;
		public TextAsset gunbaselevelup;
		public TextAsset gunbaselevelupcost;
		public TextAsset gunpluslevelup;
		public TextAsset gunpluslevelupcost;
		/// <summary>
		/// Gun id that a fresh or unreadable save unlocks and equips with state 1; if it matches no
		/// first-column id in the gunid table, the fresh state has no unlocked gun.
		/// </summary>
		public int defaultunlcokgun;
		//枪支碎片模型
		public GameObject gunpieceobj;
		public Sprite[] weightpics;

		/// <summary>
		/// Position in GetEquipGunList's sorted order, not a gun id; persisted under the key
		/// choseindex.
		/// </summary>
		int m_equipchoseindex;

		List<GunData> m_gunlist;
		JSONArray m_gunid;
		JSONArray m_gunleveldata;
		JSONArray m_baselevelup;
		JSONArray m_baselevelcost;

		JSONArray m_pluslevelup;
		JSONArray m_pluslevelcost;

		/// <summary>
		/// Transposed component ids built by CostInit: entry j holds the j-th component id of each
		/// gun that has one, in m_gunlist order.
		/// </summary>
		List<List<int>> m_basecostlist;
		List<List<int>> m_pluscostlist;

		static GunManager g_ins;
		public static GunManager GetIns()
		{
			// Lazily creates the singleton from the Resources prefab; Instantiate runs Awake, so
			// the tables are already parsed when Init reads the save.
			if (g_ins == null)
			{
				GameObject res = GameObject.Instantiate(Resources.Load("prefeb/config/GunManager")) as GameObject;
				g_ins = res.GetComponent<GunManager>();
				g_ins.Init();
			}
			return g_ins;
		}

		void Awake()
		{
			// Keeps the object across scene loads so g_ins stays valid after the first GetIns.
			DontDestroyOnLoad(gameObject);
			m_gunlist = new List<GunData>();
			LoadGunConfigData();
		}

		public void Init(){
			ReloadGunInfor();
			CostInit ();
		}

		void CostInit(){
			m_basecostlist = new List<List<int>>();
			for (int i = 0; i < m_gunlist.Count; i++) {
				GunAttribute gunatt = m_gunlist[i].GetGunObj().GetComponent<GunAttribute>();
				for (int j = 0; j < gunatt.baselevelCompons.Length; j++) {
					// Grows the outer list on demand, so a gun with more components opens new
					// columns: compons [3,7] then [3,8,9] give [[3,3],[7,8],[9]].
					while(j>=m_basecostlist.Count)
						m_basecostlist.Add(new List<int>());
					m_basecostlist [j].Add(gunatt.baselevelCompons [j]);
				}
			}

			m_pluscostlist = new List<List<int>>();
			for (int i = 0; i < m_gunlist.Count; i++) {
				GunAttribute gunatt = m_gunlist[i].GetGunObj().GetComponent<GunAttribute>();
				for (int j = 0; j < gunatt.pluslevelCompons.Length; j++) {
					while(j>=m_pluscostlist.Count)
						m_pluscostlist.Add(new List<int>());
					m_pluscostlist [j].Add(gunatt.pluslevelCompons [j]);
				}
			}
		}

		void LoadGunConfigData(){
			m_gunid = JSON.Parse(gunid.text) as JSONArray;
			m_gunleveldata=JSON.Parse(gunas.text) as JSONArray;
			m_baselevelup=JSON.Parse(gunbaselevelup.text) as JSONArray;
			m_baselevelcost=JSON.Parse(gunbaselevelupcost.text) as JSONArray;
			m_pluslevelup=JSON.Parse(gunpluslevelup.text) as JSONArray;
			m_pluslevelcost=JSON.Parse(gunpluslevelupcost.text) as JSONArray;
		}

		//获取枪械信息；
		public GunInfor GetGunInfor(int id)
		{
			// Linear scan by the first column; columns 1 to 5 give prefab path, name text id,
			// description text id, weight and quelty. An unknown id returns null.
			for (int i = 0; i < m_gunid.Count; i++) {
				if (m_gunid [i] [0].AsInt == id) {
					GunInfor infor = new GunInfor ();
					// ToString gives the JSON-serialized form, so quote characters are stripped to
					// leave the bare path.
					infor.prefebstr = m_gunid [i] [1].ToString ().Replace("\"",string.Empty);
					infor.nameid = m_gunid [i] [2].AsInt;
					infor.desid = m_gunid [i] [3].AsInt;
					infor.weight = m_gunid [i] [4].AsInt;
					infor.quelty = m_gunid [i] [5].AsInt;
					return infor;
				}
			}
			return null;
		}
		//informs of composeing details.
		public Dictionary<int,int> GetBaseLevelUpComponList(int gunid, int baselevel)
		{
			// The gun id must exist: GetGunByID returns null otherwise and the chained call fails.
			GunAttribute gunatt = GetGunByID (gunid).GetGunObj().GetComponent<GunAttribute>();
			List<int> compons = new List<int>();
			compons.Clear();
			for (int i = 0; i < gunatt.baselevelCompons.Length; i++) {
				compons.Add(gunatt.baselevelCompons[i]);
			}
			Dictionary<int,int> reslist = new Dictionary<int, int>();
			// Pairs each of the gun's component ids with the cost in the next column of the row
			// whose first column equals baselevel; no matching row gives an empty result, and a
			// repeated component id or two matching rows make Dictionary.Add throw.
			for (int i = 0; i < m_baselevelcost.Count; i++) {
				if (baselevel == m_baselevelcost [i] [0].AsInt) {
					for (int j = 0; j < compons.Count; j++) {
						reslist.Add(compons[j],m_baselevelcost [i] [j + 1].AsInt);
					}
				}
			}
			return reslist;
		}
		//informs of composeing details.
		public Dictionary<int,int> GetPlusLevelUpComponList(int gunid, int baselevel, int pluslevel)
		{
			GunAttribute gunatt = GetGunByID (gunid).GetGunObj().GetComponent<GunAttribute>();
			List<int> compons = new List<int>();
			compons.Clear();
			for (int i = 0; i < gunatt.pluslevelCompons.Length; i++) {
				compons.Add(gunatt.pluslevelCompons[i]);
			}
			Dictionary<int,int> reslist = new Dictionary<int, int>();
			// The row is chosen by position, not by key: baselevel 12 and pluslevel 3 give 3 +
			// 12/5 = 5, so row 5, with integer division dropping the remainder.
			int index = pluslevel + baselevel / 5;

			for (int j = 0; j < compons.Count; j++) {
				reslist.Add(compons[j],m_pluslevelcost [index] [j + 1].AsInt);
			}

			return reslist;
		}

		public int GetMaxBaseLevel()
		{
			// Reads the first column of the last row, so the table must be sorted by ascending
			// level.
			return m_gunleveldata [m_gunleveldata.Count-1] [0].AsInt;
		}

		public WeaponData GetWeaponData(int baselevel)
		{
			// Scans from the last row backwards and takes the first row whose threshold is at most
			// baselevel: with thresholds 0, 10, 20, baselevel 15 picks the row for 10. Below the
			// first threshold the result is null.
			for (int i = m_gunleveldata.Count-1; i >= 0; i--) {
				if (baselevel >= m_gunleveldata [i] [0].AsInt) {
					WeaponData resdata = new WeaponData ();
					resdata.unlockLevel=m_gunleveldata [i] [0].AsInt;
					resdata.attack = m_gunleveldata[i][1].AsFloat;
					resdata.normalAddAttack = m_gunleveldata[i][2].AsFloat;
					resdata.normalAddLevel = m_gunleveldata[i][3].AsInt;
					resdata.plusLevelPrice = m_gunleveldata[i][4].AsInt;
					resdata.baseLevelPrice = m_gunleveldata[i][5].AsInt;
					resdata.plusTopPrice = m_gunleveldata[i][6].AsInt;
					return resdata;
				}
			}
			return null;
		}
		/// <summary>
		/// 获取最大星级攻击力
		/// </summary>
		public float GetMaxAttack(int baselevel)
		{
			// Same row lookup as GetWeaponData, with attack evaluated at the row's normalAddLevel;
			// returns 0 when no row matches.
			for (int i = m_gunleveldata.Count-1; i >= 0; i--) {
				if (baselevel >= m_gunleveldata [i] [0].AsInt) {
					WeaponData resdata = new WeaponData ();
					resdata.unlockLevel=m_gunleveldata [i] [0].AsInt;
					resdata.attack = m_gunleveldata[i][1].AsFloat;
					resdata.normalAddAttack = m_gunleveldata[i][2].AsFloat;
					resdata.normalAddLevel = m_gunleveldata[i][3].AsInt;
					resdata.plusLevelPrice = m_gunleveldata[i][4].AsInt;
					resdata.baseLevelPrice = m_gunleveldata[i][5].AsInt;
					resdata.plusTopPrice = m_gunleveldata[i][6].AsInt;
					return resdata.GetAttack(resdata.normalAddLevel);
				}
			}
			return 0;
		}
		/// <summary>
		/// 枪械基础等级加成值
		/// </summary>
		public float GetGunAttack(int baselevel,int pluglevel)
		{
			// Same row lookup, with attack evaluated at the given plus level through
			// WeaponData.GetAttack; 0 when no row matches.
			for (int i = m_gunleveldata.Count-1; i >= 0; i--) {
				if (baselevel >= m_gunleveldata [i] [0].AsInt) {
					WeaponData resdata = new WeaponData ();
					resdata.unlockLevel=m_gunleveldata [i] [0].AsInt;
					resdata.attack = m_gunleveldata[i][1].AsFloat;
					resdata.normalAddAttack = m_gunleveldata[i][2].AsFloat;
					resdata.normalAddLevel = m_gunleveldata[i][3].AsInt;
					resdata.plusLevelPrice = m_gunleveldata[i][4].AsInt;
					resdata.baseLevelPrice = m_gunleveldata[i][5].AsInt;
					resdata.plusTopPrice = m_gunleveldata[i][6].AsInt;
					return resdata.GetAttack(pluglevel);
				}
			}
			return 0;
		}

		/// <summary>
		/// Builds one GunData per row of the id table, so m_gunlist follows table order, and a gun
		/// missing from the save keeps its default state and is only logged.
		/// </summary>
		void ReloadGunInfor()
		{
			m_gunlist.Clear ();
			string str = GameManager.GetGameManager().GetGunDataList();
			try
			{
				// Any exception here, such as an unreadable Base64 string or malformed JSON, sends
				// control to the catch block.
				JSONNode savejson = JSONNode.LoadFromBase64(str);
				for (int i = 0; i < m_gunid.Count; i++) {
					GunData data = new GunData(m_gunid[i][0].AsInt);
					// A gun id key with no entries is treated as absent from the save.
					if(savejson[data.gunid.ToString()].Count>0)
						data.JsonToValue(savejson[data.gunid.ToString()].AsObject);
					else
					{
						Debug.Log("gun"+i+" " + data.gunid+"="+savejson[data.gunid.ToString()].ToString());
					}
					m_gunlist.Add(data);
				}
				m_equipchoseindex = savejson["choseindex"].AsInt;
			}
			catch (System.Exception)
			{
				// This is a fresh start: only defaultunlcokgun is unlocked, and it is given equip
				// state 1 before the new state is saved. Guns read before the failure are dropped.
				m_gunlist.Clear ();
				m_equipchoseindex = 0;
				for (int i = 0; i < m_gunid.Count; i++) {
					GunData data = new GunData(m_gunid[i][0].AsInt);
					if(data.gunid==defaultunlcokgun)
						data.UnlockGun(1, 0, 0);
					m_gunlist.Add(data);
				}
				// Runs after the list is rebuilt because SetGunEquip looks the gun up in
				// m_gunlist.
				SetGunEquip(defaultunlcokgun,1);
				SaveGunData();
			}
		}

		public void SaveGunData()
		{
			// Keys are gun ids as strings plus choseindex, the same keys ReloadGunInfor reads; the
			// object is Base64-encoded and handed to GameManager.
			JSONClass savejson = new JSONClass();
			for (int i = 0; i < m_gunlist.Count; i++) {
				savejson[m_gunlist[i].gunid.ToString()] = m_gunlist[i].ToJson();
			}
			savejson["choseindex"]=new JSONData(m_equipchoseindex);
			GameManager.GetGameManager().SetGunDataList(savejson.SaveToBase64());
		}

		public List<GunData> GetGunList()
		{
			// New list holding the same GunData objects: adding or removing entries leaves
			// m_gunlist alone, but changing a returned gun changes the manager's state.
			List<GunData> reslist = new List<GunData> (); 
			for (int i = 0; i < m_gunlist.Count; i++) {
				reslist.Add (m_gunlist [i]);
			}
			return reslist;
		}

		public GunData GetRandomPackageGun()
		{
			// Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can
			// come up, locked guns included; an empty list makes the indexer throw.
			return m_gunlist[Random.Range(0,m_gunlist.Count)];
		}

		public void UnlockGun(int gunid,int tostarts)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				// Only a locked entry is unlocked; there is no break, so every entry with this id
				// is visited.
				if (m_gunlist [i].gunid == gunid && m_gunlist[i].IsLock) {
					m_gunlist [i].UnlockGun(tostarts);
				}
			}
		}

		public void AddGunPartPiese(int gunid,int addnum)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				// Only the first gun with this id is changed; an unknown id is ignored.
				if (m_gunlist [i].gunid == gunid) {
					m_gunlist[i].gunPartCount +=addnum;
					break;
				}
			}
		}

		public void AddGunStarsLevel(int gunid,int addnum)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].gunid == gunid) {
					m_gunlist[i].gunStarsLevel +=addnum;
					// At 4 stars or more the skill list is topped up to two random skill ids;
					// existing skills are kept.
					if(m_gunlist[i].gunStarsLevel>=4)
					{
						while(m_gunlist[i].gunSkillList.Count<2)
							m_gunlist[i].gunSkillList.Add(SkillConfig.GetIns().GetRandomSkillID());
					}
					break;
				}
			}
		}

		public void AddGunBaseLevel(int gunid,int addnum)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].gunid == gunid) {
					m_gunlist[i].gunBaseLevel +=addnum;
					// Raising the base level resets the plus level to 0, so plus progress counts
					// within one base level.
					m_gunlist [i].gunPlusLevel = 0;
					break;
				}
			}
		}

		public void AddGunPlusLevel(int gunid,int addnum)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].gunid == gunid) {
					m_gunlist[i].gunPlusLevel +=addnum;
					break;
				}
			}
		}

		public GunData GetGunByID(int gunid)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].gunid == gunid) {
					return m_gunlist [i]; 
				}
			}
			return null;
		}

		public GunData GetGunByEquidState(int states)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				// Needs both IsEquip and a matching equepState; returns the first match in
				// m_gunlist order.
				if (m_gunlist [i].IsEquip&&m_gunlist [i].equepState==states)
					return m_gunlist [i];
			}
			return null;
		}

		public List<GunData> GetEquipGunList()
		{
			List<GunData> reslist = new List<GunData> (); 
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].IsEquip) {
					bool inserted = false;
					//每次添加都要按顺序排序
					int j = 0;
					while(j<reslist.Count)
					{
						// Insertion sort by descending equepState; ties go before existing
						// entries. States A=1, B=2, C=2 in list order give [A], then [B,A], then
						// [C,B,A].
						if(m_gunlist[i].equepState>=reslist[j].equepState)
						{
							reslist.Insert(j,m_gunlist[i]);
							inserted=true;
							break;
						}
						else
						{
							++j;
						}
					}
					if(!inserted)
						reslist.Add(m_gunlist[i]);
				}
			}
			return reslist;
		}

		public List<GunData> GetUnlockGunList()
		{
			List<GunData> reslist = new List<GunData> (); 
			for (int i = 0; i < m_gunlist.Count; i++) {
				if(!m_gunlist[i].IsLock)
					reslist.Add(m_gunlist[i]);
			}
			return reslist;
		}

		public List<GunData> GetUnlockAndUnEquipGunList()
		{
			List<GunData> reslist = new List<GunData> (); 
			for (int i = 0; i < m_gunlist.Count; i++) {
				if(!m_gunlist[i].IsEquip && !m_gunlist[i].IsLock)
					reslist.Add(m_gunlist[i]);
			}
			return reslist;
		}

		public void SetGunEquip(int gunid,int state)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].gunid == gunid) {
					m_gunlist [i].equepState = state;
					break;
				}
			}
		}

		public void ResetGunSkill(int gunid)
		{
			for (int i = 0; i < m_gunlist.Count; i++) {
				if (m_gunlist [i].gunid == gunid) {
					m_gunlist [i].ResetSkill();
					break;
				}
			}
		}

		public int GetResetSkillPrice()
		{
			return 100;
		}

		public int GetGunPieceCount(int gunid,int gunstartlevel)
		{
			GunData gundata = GetGunByID (gunid);
			GunAttribute gunatt = gundata.GetGunObj().GetComponent<GunAttribute>();
			int res = 0;
			// Sums the part counts of every star below gunstartlevel: partcounts [10,20,30] and
			// level 2 give 30.
			for (int i = 0; i < gunatt.partcounts.Length; i++) {
				if(i<gunstartlevel)
					res+=gunatt.partcounts[i];
			}
			return res;
		}

		public int GetEquipChooseIndex()
		{
			int c = GetEquipGunList ().Count;
			// Clamps a stale index to the last equipped gun; with no equipped guns it stores and
			// returns -1.
			if (m_equipchoseindex >= c) {
				m_equipchoseindex = c - 1;
			}
			return m_equipchoseindex;
		}

		public void SetEquipChooseIndex(int index)
		{
			int c = GetEquipGunList ().Count;
			// An out-of-range index is ignored and nothing is saved; a valid one is saved at once.
			if (index >= 0 && index < c) {
				m_equipchoseindex = index;
				SaveGunData();
			}
		}

		public Dictionary<AttType,float> GetEquipGunAttribute()
		{
			Dictionary<AttType,float> res = new Dictionary<AttType, float> ();
			float attack = 0;
			List<GunData> baselist = GetEquipGunList ();
			for (int i = 0; i < baselist.Count; i++) {
				// Sums each equipped gun's attack from its base and plus levels; only the Attack
				// key is filled.
				attack += GetGunAttack(baselist[i].gunBaseLevel,baselist[i].gunPlusLevel);
			}
			res.Add (AttType.Attack, attack);
			return res;
		}
		/// <summary>
		/// 强化等级上限花费信息
		/// </summary>
		public Dictionary<int,int> GetTotalPlusLevelUpCost(int baselevel)
		{
			List<int> constypelist = new List<int> ();
			constypelist.Clear();
			// Four cost types keyed 0 to 3, read from columns 1 to 4 of each row.
			for (int i = 0; i < 4; i++) {
				constypelist.Add(i);
			}
			Dictionary<int,int> reslist = new Dictionary<int, int>();
			int startindex = baselevel / 5;
			// The result is used without a null check, so baselevel must reach the first threshold
			// of the level table.
			WeaponData wearpondata = GetWeaponData (baselevel);
			// Adds up normalAddLevel consecutive rows starting at baselevel/5: baselevel 10 with
			// normalAddLevel 3 sums rows 2, 3 and 4.
			for (int levelindex = 0; levelindex < wearpondata.normalAddLevel; levelindex++) {
				for (int i = 0; i < constypelist.Count; i++) {
					if(reslist.ContainsKey(constypelist[i]))
						reslist[constypelist[i]]+=m_pluslevelcost [startindex + levelindex] [i + 1].AsInt;
					else
						reslist.Add(constypelist[i],m_pluslevelcost [startindex + levelindex] [i + 1].AsInt);
				}
			}
			return reslist;
		}
		/// <summary>
		/// 枪械基础等级花费信息
		/// </summary>
		public Dictionary<int,int> GetBaseLevelUpCost(int baselevel)
		{
			List<int> constypelist = new List<int> ();
			constypelist.Clear();
			// Five cost types keyed 0 to 4, read from columns 1 to 5 of the row whose first column
			// equals baselevel.
			for (int i = 0; i < 5; i++) {
				constypelist.Add(i);
			}
			Dictionary<int,int> reslist = new Dictionary<int, int>();
			for (int i = 0; i < m_baselevelcost.Count; i++) {
				if (baselevel == m_baselevelcost [i] [0].AsInt) {
					for (int j = 0; j < constypelist.Count; j++) {
						reslist.Add(constypelist[j],m_baselevelcost [i] [j + 1].AsInt);
					}
				}
			}
			return reslist;
		}

		public List<List<int>> GetBaseLevelUpId()
		{
			// Returns the internal list, not a copy, so callers share it; it is null until Init
			// has run.
			return m_basecostlist;
		}

		public List<List<int>> GetPlusLevelUpId()
		{
			return m_pluscostlist;
		}
	}
}
