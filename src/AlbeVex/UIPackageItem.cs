/*
 * Drives one shop package button. Awake loads its saved purchase count and shows prices and the
 * "draws until next ten" counter from LootConfig. Single, ten and video buys clear m_buylist, draw
 * loot through GetPackage, and pass the list to uiequipshop.ShowBuyView. Each draw increments and
 * persists the count, then requests loot keyed by package id and draw number. In tutorial step 3
 * it hands out a fixed item and equips it instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
	public  class UIPackageItem:MonoBehaviour
	{
		/// <summary>
		/// The enum values double as the ids passed to GameManager and LootConfig for counts and
		/// prices.
		/// </summary>
		public enum PackageType{
			GoldWPPackage=1,
			GemWPPackage=2,
			PluginPackage=3,
			VedioPackage=4,
		}

		public UIEquipShop uiequipshop;

		public PackageType packageType;
		public Text buycount;
		public Text onept;
		public Text tenpt; 
		public GameObject boxobj; 

		CurrencyType m_ctype;
		int m_oneprice;
		int m_tenprice;
		int m_buycount;

		List<LootData> m_buylist;

		void Awake()
		{
			m_buylist = new List<LootData>(0);
			m_buycount=GameManager.GetGameManager().GetBuyPackageCount((int)packageType);
			ResetItem ();
		}

		public void ResetItem()
		{
			if(buycount!=null){
				// Draws left until the next multiple of ten: a count of 23 gives 7, and 30 gives
				// 10, never 0.
				int resetcount = 10 - (m_buycount % 10);
				if(packageType==PackageType.PluginPackage)
					buycount.text = TextConfig.GetIns().GetText(736).Replace("%s",string.Empty+resetcount);
				else
					buycount.text = TextConfig.GetIns().GetText(729).Replace("%s",string.Empty+resetcount);
			}
			m_ctype = LootConfig.GetIns ().GetPackagePriceType ((int)packageType);
			m_oneprice =LootConfig.GetIns ().GetPackagePrice((int)packageType);
			m_tenprice = LootConfig.GetIns ().GetPackagePrice10 ((int)packageType);
			if(onept!=null)
				onept.text = m_oneprice.ToString();
			if(tenpt!=null)
				tenpt.text =  m_tenprice.ToString();
		}

		public void OneBuyClick()
		{
			m_buylist.Clear ();

			int current = GameManager.GetGameManager().GetCurrencyByType(m_ctype);
			// With too little currency nothing is drawn; the gem shop opens instead, with argument
			// 2 for gold and 3 for any other currency.
			if  (current >= m_oneprice)
			{
				GameManager.GetGameManager().AddCurrencyByType(m_ctype, -m_oneprice);
				AutoGameControl.GetIns().uigame.RefreshGold();

				GetPackage ();

				uiequipshop.ShowBuyView (boxobj,m_buylist);
			}
			else
			{
				if (m_ctype == CurrencyType.Gold)
				{
					AutoGameControl.GetIns().uigame.ShowGemShop(2);
				}
				else
				{
					AutoGameControl.GetIns().uigame.ShowGemShop(3);
				}
			}
		}

		public void TenBuyClick()
		{ 
			m_buylist.Clear ();
			int current = GameManager.GetGameManager().GetCurrencyByType(m_ctype);
			// The ten-draw charges m_tenprice once, then runs ten separate draws, each of which
			// increments the count.
			if  (current >= m_tenprice)
			{
				GameManager.GetGameManager().AddCurrencyByType(m_ctype, -m_tenprice);
				AutoGameControl.GetIns().uigame.RefreshGold();

				for(int i=0;i<10;i++){
					GetPackage();
				}
				uiequipshop.ShowBuyView (boxobj,m_buylist);
			}
			else
			{
				if (m_ctype == CurrencyType.Gold)
				{
					AutoGameControl.GetIns().uigame.ShowGemShop(2);
				}
				else
				{
					AutoGameControl.GetIns().uigame.ShowGemShop(3);
				}
			}
		}

		/// <summary>
		/// A video draw has no currency check or charge.
		/// </summary>
		public void VedioBuyClick()
		{
			m_buylist.Clear ();

			GetPackage();

			uiequipshop.ShowBuyView (boxobj,m_buylist);
		}

		void GetPackage()
		{ 
			switch (packageType)
			{
				case PackageType.GoldWPPackage:
					BuyPackageItem (1);
					break;
				case PackageType.GemWPPackage:
					BuyPackageItem (2);
					break;
				case PackageType.PluginPackage:
					BuyPackageItem (3);
					break;
				case PackageType.VedioPackage:
					// A video package draws from loot id 0; the other types use their own enum
					// value.
					BuyPackageItem (0);
					break;
				default:
				break;
			}     
		}

		/// <summary>
		/// Saves the count before drawing, so GetPackageLoot receives the new draw number.
		/// </summary>
		void BuyPackageItem(int  packageid)
		{ 
			m_buycount++;
			ResetItem ();   
			GameManager.GetGameManager().SetBuyPackageCount((int)packageType,m_buycount);
			LootData loot =null;
			if (AutoGameControl.GetIns ().isTutorial) {
				// At tutorial step 3 every draw gives the tutorial loot. If a slot is free, it is
				// equipped into the next slot (count + 1), saved and reloaded on the hero. The
				// return skips the normal loot draw.
				if(GameManager.GetGameManager().GetTutoriolStep()==3){
					loot =LootConfig.GetIns ().GetTutorialBuyLoot ();
					loot.Reward ();
					m_buylist.Add (loot);
					int index = GunManager.GetIns ().GetEquipGunList ().Count; 
					if(index<GameManager.GetGameManager().GetPlayerEquepMaxNumber()){
						GunManager.GetIns ().SetGunEquip (loot.id, index + 1); 
						GunManager.GetIns ().SaveGunData ();
						AutoGameControl.GetIns ().currectHero.ReLoadWeapon ();
						AutoGameControl.GetIns ().uigame.SwapBtnShowCheck ();
					}
					return;
				}
			} 
			loot= LootConfig.GetIns ().GetPackageLoot(packageid,m_buycount);
			loot.Reward (); 
			m_buylist.Add (loot);
		}
	}
}
