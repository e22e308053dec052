/*
 * Scrollable page of plugin cards that are rebuilt from PluginManager's data. Enabling the page or
 * OnShowEnd loads the cards one frame later, and disabling it stops loading and destroys them.
 * Cards are cloned from a hidden template, ordered by ShortPluginList, and their parent is resized
 * to fit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
	public class UIPluginItemPage : MonoBehaviour
    {
        public UIPluginItem plugitemmodule;
        public GameObject plugininforui;
        public GameObject pluginlevelupui;
		private LayoutGroup layout;
		List<UIPluginItem> pluginlist;
		void Awake()
		{
			pluginlist = new List<UIPluginItem>();
			// The layout group is the template's parent, which is where all cloned cards go.
			layout = plugitemmodule.transform.parent.GetComponent<LayoutGroup>();
			plugitemmodule.gameObject.SetActive(false);
		}
		private void OnDisable()
		{
			ClearAllPlugin();
		}
		private void OnEnable()
		{
			StartCoroutine(LoadAllPlugin());
		}
		IEnumerator LoadAllPlugin()
		{
			// Skips one frame before building the list.
			yield return null;
			yield return ReloadAllPlugin();
		}
		IEnumerator ReloadAllPlugin()
		{
			for (int i = 0; i < pluginlist.Count; i++)
			{
				// DestroyImmediate removes the old cards at once, so they are not counted when the
				// layout is measured below.
				DestroyImmediate(pluginlist[i].gameObject);
			}
			pluginlist.Clear();
			yield return null;
			var plglist = ShortPluginList(PluginManager.GetIns().GetPluginDataList());
			for (int i= 0;i< plglist.Count; i++)
			{
				UIPluginItem p = Instantiate<UIPluginItem>(plugitemmodule, plugitemmodule.transform.parent, true);
				p.gameObject.SetActive(true);
				p.SetPluginInfor(plglist[i], gameObject);
				pluginlist.Add(p);
			}
			layout.CalculateLayoutInputHorizontal();
			layout.CalculateLayoutInputVertical();
			// The container height is set to the layout's preferred height so it fits every card
			// just added.
			layout.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, layout.preferredHeight);
		}


		/// <summary>
		/// Returns a new list and empties the list it is given. Equipped plugins come first, then
		/// unequipped ones, each block by descending startLevel and by ascending pcolor within a
		/// level. For example, equipped A (level 1) and B (level 3) plus unequipped C (level 2) and
		/// D (level 0) give B, A, C, D.
		/// </summary>
		private List<PluginData> ShortPluginList(List<PluginData> inlist) {
			List<PluginData> equipList = new List<PluginData>();
			List<PluginData> sortedList = new List<PluginData>();
			equipList.Clear();
			sortedList.Clear();
			// The inner loops drain both lists, so this body finishes in one pass.
			while (inlist.Count>0) {
				for (int i = 0; i < inlist.Count;)
				{
					if (inlist[i].IsEquip)
					{
						equipList.Add(inlist[i]);
						inlist.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}

				// Levels are scanned upward and each match is inserted near the front, which
				// leaves higher levels first.
				for (int i = 0; equipList.Count > 0; i++) {
					for (int j = 0; j < equipList.Count;) 
					{						
						if (equipList[j].startLevel==i) {
							if (sortedList.Count>0 && equipList[j].startLevel == sortedList[0].startLevel)
							{
								if(equipList[j].pcolor <= sortedList[0].pcolor)
								{
									sortedList.Insert(0, equipList[j]);
									equipList.RemoveAt (j);
								}
								else
								{
									sortedList.Insert(1, equipList[j]);
									equipList.RemoveAt(j);
								}
							}
							else
							{
								sortedList.Insert(0, equipList[j]);
								equipList.RemoveAt(j);
							}
						}
						else
						{
							j++;
						}
					}
				}

				int equipCount = sortedList.Count;
				// Each unequipped plugin is inserted right after the equipped block. Because
				// levels are scanned upward, higher levels end up first here as well.
				for (int i = 0; inlist.Count>0;i++) {
					for (int j=0;j< inlist.Count; ) { 
						if (inlist[j].startLevel==i) {
							sortedList.Insert(equipCount,inlist[j]);
							inlist.RemoveAt (j);
						} else {
							j++;
						}
					}
				}
			}

			// This bubble pass only swaps neighbours with the same startLevel. Same-level plugins
			// sit next to each other, so each level group ends up in ascending pcolor order.
			for (int i = 0; i < sortedList.Count - 1; i++)
			{

				for (int j = 0; j < sortedList.Count - i - 1; j++)
				{
					if (sortedList[j].startLevel == sortedList[j+1].startLevel)
					{
						if(sortedList[j].pcolor>sortedList[j + 1].pcolor)
						{
							PluginData temp = sortedList[j];
							sortedList[j] = sortedList[j + 1];
							sortedList[j + 1] = temp;
						}
					}
				}

			}
			return sortedList;
		}
		void ClearAllPlugin()
		{
			// Stops any load still in progress before the cards are destroyed.
			StopAllCoroutines();
			for (int i = 0; i < pluginlist.Count; i++)
			{
				Destroy(pluginlist[i].gameObject);
			}
			pluginlist.Clear();
		}

		public void LevelUpBtnClick()
		{
			AutoGameControl.GetIns().uigame.PushUI(pluginlevelupui);
		}
		public void GetMoreBtnClick()
		{

		}
		public void OnShowEnd()
		{
			StartCoroutine(LoadAllPlugin());
		}
    }
}
