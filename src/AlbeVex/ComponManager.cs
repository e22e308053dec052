/*
 * Singleton that keeps the static component asset table and the player's owned component stacks.
 * GetIns creates the manager from a Resources prefab and runs Init. Init parses the asset JSON
 * first, because loading the saved inventory needs that table to link each stack's display data.
 * The inventory goes in and out of GameManager as a Base64 JSON array. It offers uniform and
 * weighted random draws, lookup, add and use. Add and use change only memory until SaveComponInfor
 * is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;
namespace AlbeVex
{
		public class ComponManager :MonoBehaviour
		{
		
		public TextAsset componas;			
		public Sprite[] typecorners;
		public Sprite[] boards;


		private List<ComponData> m_componlsit;//玩家拥有的components

			///assetdata
		private List<ComponItemData> m_conitemdataList;

		static ComponManager g_ins;

		/// <summary>
		/// Unity runs Awake during Instantiate, so both lists already exist when Init runs.
		/// </summary>
		public static ComponManager GetIns ()
			{
				if (g_ins == null) {
					g_ins = (Instantiate(Resources.Load("prefeb/config/ComponManager") as GameObject)
					).GetComponent<ComponManager> ();
					g_ins.Init ();
				}

				return g_ins;
			}

		public void Init ()
		{
			LoadComponAssetData ();
			LoadComponInfor ();
		}

		void Awake ()
			{
				DontDestroyOnLoad (gameObject);
			m_conitemdataList = new List<ComponItemData> ();
			m_componlsit = new List<ComponData> ();
			}



		#region component data
		/// <summary>
		/// Replaces the inventory with 15 random stacks and saves it straight away.
		/// </summary>
		void Setdemolist()
			{
				m_componlsit.Clear ();
				for (int i = 0; i < 15; i++) {
					m_componlsit.Add (GetRandomCompon (UnityEngine.Random.Range(1,5)));
				}
				SaveComponInfor ();
			}

		/// <summary>
		/// Each row is positional: id, type, name id, description id, star level and prefab name.
		/// Then come two weight/count pairs at indices 6/7 and 8/9. type and starlevel are 1-based
		/// indexes into typecorners and boards, so both arrays must cover every value used.
		/// </summary>
		void LoadComponAssetData()
			{
				m_conitemdataList.Clear ();
				JSONArray jsonArray = JSONNode.Parse (componas.text) as JSONArray;

				for (int i = 0; i < jsonArray.Count; i++) {
					ComponItemData cdata = new ComponItemData ();
					cdata.componID = jsonArray [i] [0].AsInt;
					cdata.type = jsonArray [i] [1].AsInt;
					cdata.name = jsonArray [i] [2].AsInt;
					cdata.des = jsonArray [i] [3].AsInt;
					cdata.starlevel = jsonArray[i][4].AsInt;
					// ToString on a string node keeps the JSON quotes, so they are stripped here.
					cdata.objname = jsonArray [i] [5].ToString().Replace("\"",string.Empty);
					for (int j = 0; j < 2; j++) {
						cdata.percentlist.Add (jsonArray [i] [6+j*2].AsFloat);
						cdata.countlist.Add (jsonArray [i] [7+j*2].AsInt);
					}
					cdata.corner = typecorners [cdata.type - 1];
					cdata.board = boards [cdata.starlevel - 1];
					m_conitemdataList.Add (cdata);
				}

			}

		/// <summary>
		/// Any parse or load exception is swallowed. That can leave the inventory empty or holding
		/// only the stacks read before the failure.
		/// </summary>
		void LoadComponInfor()
			{
				m_componlsit.Clear ();
			var strdata= GameManager.GetGameManager ().GetComponDataList ();
				try
				{
				var nodedata = JSONNode.LoadFromBase64 (strdata);
					if (nodedata != null) {
						for (int i = 0; i < nodedata.AsArray.Count; i++) {
							var cdata = new ComponData (0);
							cdata.JsonToValue (nodedata.AsArray [i]);
							m_componlsit.Add (cdata);
						}
					}
				}
				catch(Exception)
				{
				}
			}

		///save data
		public void SaveComponInfor()
			{
				JSONArray jsondata = new JSONArray ();
				for (int i = 0; i < m_componlsit.Count; i++) {
					jsondata.Add (m_componlsit [i].ToJson ());
				}
				GameManager.GetGameManager ().SetComnponDataList (jsondata.SaveToBase64());
		}

		#endregion

		/// <summary>
		/// Returns a new list, but it holds the same ComponData objects. Changing a count through
		/// it changes the inventory.
		/// </summary>
		public List<ComponData> GetComponDataList()
			{
				var tempList = new List<ComponData> ();
				tempList.Clear ();
				for (int i = 0; i < m_componlsit.Count; i++) {
					tempList.Add (m_componlsit [i]);
				}
				return tempList;
			}
			#region add dell get compon 

			public int GetRandomComponID ()
			{
				return m_conitemdataList [UnityEngine.Random.Range (0, m_conitemdataList.Count)].componID;
			}
			/// <summary>
			/// Picks a uniform random asset and gives it a random count of 1 to 4. The integer
			/// Range excludes the upper bound.
			/// </summary>
			public ComponData GetRandomCompon(int count)
			{				
				ComponData cdata = new ComponData (0);
				cdata.componID = m_conitemdataList [UnityEngine.Random.Range (0, m_conitemdataList.Count)].componID;
				cdata.count = UnityEngine.Random.Range (1, 5);
				cdata.ResetCdata ();
				return cdata;
			}

		/// <summary>
		/// Weighted draw using the buylevel column of each row's weights. buylevel must be 0 or 1,
		/// since each row holds two entries. For example, with weights 10, 30 and 60 and a roll of
		/// 35: 35-10=25, 25-30=-5, so the second row wins. If no row drives the roll below zero,
		/// the result has id 0, count 0 and no asset link.
		/// </summary>
		public ComponData GetPackageRandomCompon(int buylevel)
		{				
			ComponData cdata = new ComponData (0);
			float totalP = GetTotalPercent (buylevel);
			float random = UnityEngine.Random.Range (0, totalP);
			for (int i = 0; i < m_conitemdataList.Count; i++) {
				random -= m_conitemdataList [i].percentlist [buylevel];
				if (random < 0) {					
					cdata.componID = m_conitemdataList [i].componID;
					cdata.count = m_conitemdataList [i].countlist[buylevel];
					cdata.ResetCdata ();
					break;
				}
			}
			return cdata;
		}

		float GetTotalPercent(int index)
		{
			float total = 0;
			for (int i = 0; i < m_conitemdataList.Count; i++) {
				total += m_conitemdataList [i].percentlist [index];
			}
			return total;
		}

			/// <summary>
			/// An id the player does not own yields a new count-0 stack with asset data. It is not
			/// added to the inventory.
			/// </summary>
			public ComponData GetComponByID(int id)
			{
				for (int i = 0; i < m_componlsit.Count; i++) {
					if (m_componlsit [i].componID == id) {
						return m_componlsit [i];
					}
				}
			ComponData cdata = new ComponData (id);
				cdata.ResetCdata ();
				return cdata;
			}
		public ComponItemData GetComponAssetData(int id)
			{
				for (int i = 0; i < m_conitemdataList.Count; i++) {
					if (id == m_conitemdataList [i].componID) {
						return m_conitemdataList [i];
					}
				}
				return null;
			}
		/// <summary>
		/// Adds to an existing stack with the same id, or appends a new one. The result is not
		/// saved here.
		/// </summary>
		public void AddCompon(int id,int cout)
			{
				bool exist = false;
				for (int i = 0; i < m_componlsit.Count; i++) {
					if (m_componlsit [i].componID == id) {
					m_componlsit [i].count = m_componlsit [i].count + cout;
						exist = true;
						break;
					}
				}
				if (!exist) {
				ComponData cdata = new ComponData (id);
					cdata.count = cout;
					cdata.ResetCdata ();
					m_componlsit.Add (cdata);
				}
			}



		///sucess or fail
		public bool UseCompon(int id,int uscount)
			{
				bool sus = false;
				for (int i = 0; i < m_componlsit.Count; i++) {
					if (m_componlsit [i].componID == id) {
						if (m_componlsit [i].count >= uscount) {
							m_componlsit [i].count = m_componlsit [i].count - uscount;
							if (m_componlsit [i].count == 0) {
								m_componlsit.RemoveAt (i);
							}
							sus = true;
						}
						break;
					}
				}
				if (sus) {
					return true;
				}
				return false;
			}
			#endregion
		}
}
