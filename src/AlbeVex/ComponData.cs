/*
 * Holds one inventory stack: a component id and how many the player owns. Display fields are read
 * through a ComponItemData looked up from ComponManager. Only the id and count are saved to JSON.
 * The asset data is re-linked from the id when the stack is loaded or reset.
 */
using UnityEngine;

using SimpleJSON;
namespace AlbeVex
{
		public class ComponData
		{
		public int componID;
		public int count;


		/// <summary>
		/// Stays null until ResetCdata or JsonToValue runs. Every property below reads through it,
		/// so a stack that was never reset throws on property access.
		/// </summary>
		ComponItemData cdata;
		public ComponData(int id)
			{
			componID = id;
			count = 0;
			}
		public int StarCount
			{
				get{ return cdata.starlevel; }
			}
		public int Type
			{
				get{ return cdata.type; }
			}
		public int Name
			{
				get{ return cdata.name; }
			}
		public int Des
			{
				get{ return cdata.des; }
			}

		public Sprite Icon
			{
				get { return cdata.Icon; }

			}
		public Sprite Corner
			{
				get { return cdata.corner; }
			}
		public Sprite Board
			{
				get { return cdata.board; }
			}
		public GameObject Obj
			{
				get{ return cdata.Obj; }

			}

		public void ResetCdata()
			{
				cdata = ComponManager.GetIns ().GetComponAssetData (componID);

			}
		/// <summary>
		/// The asset lookup must come after componID is read. An id with no asset row leaves cdata
		/// null.
		/// </summary>
		public void JsonToValue(JSONNode jn)
			{
			componID = jn ["componID"].AsInt;
			count = jn ["count"].AsInt;
			cdata = ComponManager.GetIns ().GetComponAssetData (componID);

			}
		/// <summary>
		/// Only the id and count are written. Display data is rebuilt from the asset table when the
		/// stack is loaded.
		/// </summary>
		public JSONNode ToJson()
			{
				JSONClass jn = new JSONClass();
				jn ["componID"] = new JSONData (componID);
				jn ["count"] = new JSONData (count);
				return jn;
			}

		}
}
