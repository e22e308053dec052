/*
 * Fills a scroll list with one UIGunItem per gun, cloned from a hidden template. The list is
 * rebuilt one frame after the page is enabled and again on OnShowEnd, and it is torn down on
 * disable. The order is equipped guns, then unlocked guns, then unlockable ones, then the rest.
 * After each rebuild the content height is set from the layout, so the ScrollRect covers every
 * tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    [RequireComponent(typeof(ScrollRect))]
    public class UIGunItemPage : MonoBehaviour
    {
        public GameObject unlockui;
        public GameObject gunupgradeui;
        public UIGunItem itemmodule;
        /// <summary>
        /// Layout group on the template's parent, which is also the content that every tile is
        /// cloned into.
        /// </summary>
        private LayoutGroup ly;

        private List<UIGunItem> gunlist;

        private void Awake()
        {
            gunlist = new List<UIGunItem>();
            ly = itemmodule.transform.parent.GetComponent<LayoutGroup>();
            // The template stays hidden; each clone is activated on its own.
            itemmodule.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            ClearAllGun();
        }

        private void OnEnable()
        {
            StartCoroutine(IELoadAllGun());
        }

        /// <summary>
        /// Yielding null delays the rebuild to the next frame.
        /// </summary>
        IEnumerator IELoadAllGun()
        {
            yield return null;
            ReLoadAllGun();
        }

        private void ReLoadAllGun()
        {
            for (int i = 0; i < gunlist.Count; i++)
            {
                // DestroyImmediate removes the old tiles at once. Destroy would leave them in the
                // hierarchy until the end of the frame, and they would still count in the layout
                // sizes computed below.
                DestroyImmediate(gunlist[i].gameObject);
            }
            gunlist.Clear();
            List<GunData> glist = GunManager.GetIns().GetGunList();
            List<GunData> eglist = GunManager.GetIns().GetEquipGunList();
            // Equipped guns are removed from the full list by gunid, so no gun appears twice.
            for (int i = 0; i < eglist.Count; i++)
            {
                for (int j = 0; j < glist.Count;)
                {
                    if (eglist[i].gunid == glist[j].gunid)
                    {
                        glist.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
            }

            for (int i = 0; i < eglist.Count; i++)
            {
                UIGunItem gi = Instantiate(itemmodule, itemmodule.transform.parent, true);
                gi.gameObject.SetActive(true);
                gi.SetInfor(eglist[i], this);
                gunlist.Add(gi);
            }
            // The index advances only when a gun stays, since RemoveAt shifts the next gun into i.
            // After this pass only locked guns remain, and the next pass puts the unlockable ones
            // first.
            for(int i = 0;i< glist.Count;)
            {
                if (!glist[i].IsLock)
                {
                    UIGunItem gi = Instantiate(itemmodule, itemmodule.transform.parent, true);
                    gi.gameObject.SetActive(true);
                    gi.SetInfor(glist[i], this);
                    gunlist.Add(gi);
                    glist.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            for(int i = 0; i < glist.Count;)
            {
                if (glist[i].CanUnlock)
                {
                    UIGunItem gi = Instantiate(itemmodule, itemmodule.transform.parent, true);
                    gi.gameObject.SetActive(true);
                    gi.SetInfor(glist[i], this);
                    gunlist.Add(gi);
                    glist.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            for(int i = 0; i < glist.Count; i++)
            {
                UIGunItem gi = Instantiate(itemmodule, itemmodule.transform.parent, true);
                gi.gameObject.SetActive(true);
                gi.SetInfor(glist[i], this);
                gunlist.Add(gi);
            }

            // Preferred sizes are computed before preferredHeight is read, and the content rect is
            // then resized to that height.
            ly.CalculateLayoutInputHorizontal();
            ly.CalculateLayoutInputVertical();
            itemmodule.transform.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ly.preferredHeight);

        }

        /// <summary>
        /// Stops a pending IELoadAllGun so it cannot rebuild after disable, then destroys the
        /// tiles.
        /// </summary>
        private void ClearAllGun()
        {
            StopAllCoroutines();
            for(int i = 0; i < gunlist.Count;i++)
            {
                Destroy(gunlist[i].gameObject);
            }
            gunlist.Clear();
        }

        public void GunItemClick(GunData gd)
        {
            if(gd.IsLock)
            {
                AutoGameControl.GetIns().uigame.AddTopUI(unlockui).GetComponent<UIUnlockGun>().SetGunInfor(gd);
            }
            else
            {
                AutoGameControl.GetIns().uigame.PushUI(gunupgradeui).GetComponent<UIGunBoard>().SetGunInfor(gd);
            }
        }

        public void OnShowEnd()
        {
            ReLoadAllGun();
        }


        /// <summary>
        /// Finds the tile of the equipped gun at GetEquipChooseIndex, matching by gunid, and
        /// returns null if no tile has it. The index must lie within the equip list.
        /// </summary>
        public GameObject GetEquipChooseItem()
        {
            int index = GunManager.GetIns().GetEquipChooseIndex();
            List<GunData> glist = GunManager.GetIns().GetEquipGunList();
            GunData gd = glist[index];
            for(int i = 0; i < gunlist.Count; i++)
            {
                if (gunlist[i].m_gundata.gunid == gd.gunid)
                {
                    return gunlist[i].gameObject;
                }
            }
            return null;
        }
    }
}
