/*
 * Fills a hero panel with the current hero's icon and name. It also lays out one cloned
 * UIStartGunMini per equipped gun, in a row 160 units apart and centred on the hidden template's
 * position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
	public class UIMythicMode : MonoBehaviour
	{
	
		public Text actorName;
		public Image actorIcon;
		public UIStartGunMini gunmode;

		void ResetActorData ()
		{
			actorIcon.sprite = AutoGameControl.GetIns ().currectHero.slashIcon;
			
			actorName.text = TextConfig.GetIns ().GetText (AutoGameControl.GetIns ().currectHero.heronameid); 
	
			gunmode.gameObject.SetActive (false);
			List<GunData> datalist = GunManager.GetIns ().GetEquipGunList ();
			// Shifts the start left by 80 per gun beyond the first, to centre the row; three guns
			// give offsets -160, 0 and +160.
			Vector2 startpos = gunmode.GetComponent<RectTransform> ().anchoredPosition - new Vector2((80 * datalist.Count - 80), 0);
			for (int i = 0; i < datalist.Count; i++) {
				UIStartGunMini mini = Instantiate (gunmode, gunmode.transform.parent, false);
				mini.gameObject.SetActive (true);
				mini.SetWeapon (datalist [i]);
				mini.GetComponent<RectTransform> ().anchoredPosition = startpos + new Vector2 (160 * i, 0);
			}
		}
	}
}
