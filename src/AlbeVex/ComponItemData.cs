/*
 * Holds one row of static component asset data parsed by ComponManager. It includes two
 * drop-weight/count pairs per row and a prefab name that is resolved on demand from Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
namespace AlbeVex
{
public class ComponItemData {
		public int componID;
		public int type;
		public int starlevel;
		public int name;
		public int des;
		public Sprite corner;
		public Sprite board;
		public string objname;
		public List<float> percentlist;
		public List<int> countlist;
		public ComponItemData()
			{
				percentlist = new List<float>();
				countlist = new List<int>();

			}
		public GameObject Obj
			{
				get
				{
					// Calls Resources.Load on every access, and Icon goes through this too.
					// Returns null if no prefab exists under that name.
					return Resources.Load ("prefeb/loot/compon/"+objname) as GameObject;
				}
			}
		public Sprite Icon
			{
				get{ return Obj.GetComponent<AutoRewardBase> ().icon; }
			}

	}
}
