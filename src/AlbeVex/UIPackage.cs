/*
 * Runs the one-time "iap_1" package offer. It shows the package's description and price, and locks
 * the buy button once it is owned. A purchase grants the reward, then a coroutine shows each loot
 * item for half a second, one after another, while Update floats the shown items upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
	public class UIPackage : MonoBehaviour
	{
		public Button buyBtn;
		public Text buyTex;
		public GameObject uishopbuyeffectshow;
		public Text des;
		public Text price;
		public UICollectionItem m_uicollectionItem;
		List<UICollectionItem> m_itemList=new List<UICollectionItem>();
		public GameObject content;
		public AudioClip awakesound;
		IapData m_iapdata; 

		void Awake ()
		{ 
			m_iapdata = DataConfig.GetIns().GetIapDataByID ("iap_1");  

			// A nonzero purchase count means the package is already owned, so the button starts
			// disabled.
			if (GameManager.GetGameManager ().GetShopIsBuy ("iap_1")>0) {
				buyBtn.interactable = false;
				buyTex.text = "已购买";
			}

		}

		void Start ()
		{
			
			des.GetComponent<UIText>().textid = m_iapdata.desid;
			price.GetComponent<Text>().text = "￥"+m_iapdata.price;
        }
	
		void Update ()
		{
			
			for (int i = 0; i < m_itemList.Count; i++) {
				// Items are destroyed half a second after they are spawned, and destroyed Unity
				// objects compare equal to null, so they are skipped here.
				if(m_itemList[i]!=null){
					m_itemList[i].transform.Translate (Vector3.up *Time .deltaTime *2);
				}
			}
		}

		public void CloseUI ()
		{ 
			AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
		}
			
		public void OnBuyBtnOnClick ()
		{ 
			// Only grants the reward while the purchase count is still zero, so a second click
			// cannot reward twice.
			if (GameManager.GetGameManager ().GetShopIsBuy ("iap_1")==0) {
				buyTex.text = "已购买";
				m_iapdata.IapReward ();
				buyBtn.interactable = false;
				StartCoroutine (GetCollect ());
			}
		}

		IEnumerator GetCollect ()
		{  
			m_itemList.Clear (); 
			for(int i=0;i<m_iapdata.lootlist.Count;i++){
				// Entries of type Null or with id 0 are skipped and add no delay; each shown item
				// waits 0.5s before the next one appears.
				if(m_iapdata.lootlist[i].loottype!=LootRewardType.Null&&m_iapdata.lootlist[i].id!=0){
					UICollectionItem go = Instantiate (m_uicollectionItem, content.transform, false) ; 
					go.transform.parent = content.transform;  
					go.SetItemData (m_iapdata.lootlist[i]);
					m_itemList.Add(go);
					GameSound.GetIns().PlaySound(awakesound);
					Destroy (go.gameObject,0.5f);
					yield return new WaitForSeconds (0.5f);
				}
			}
		}


	}
}
