/*
 * Shows the equipped gun and a set of pictures that turn half a circle each time the player swaps
 * weapons. A click tells the current hero to swap, bumps lightindex and redraws through ResetIcon.
 * ResetIcon reads the hero's equipped list and index, then restarts the picture tweens.
 */
namespace AlbeVex
{
    using System.Collections.Generic;
    using DG;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class UISwapGun : MonoBehaviour, IPointerClickHandler
    {
        public Image gunpic;
        public Image[] piclist;
        private int index;
        /// <summary>
        /// Counts swaps; it sets both the rotation and which picture is dimmed.
        /// </summary>
        private int lightindex;

        public void OnPointerClick(PointerEventData eventData)
        {
            AutoGameControl.GetIns().currectHero.SwapWeapon();
            this.lightindex++;
            this.ResetIcon();
        }

        private void Start()
        {
        }

        public void ResetIcon()
        {
            List<GunData> gunlist = AutoGameControl.GetIns().currectHero.GetEquipGunlist();
            int gunIndex = AutoGameControl.GetIns().currectHero.GetEquipGunIndex();
            Hero currectHero = AutoGameControl.GetIns().currectHero;
            GameObject gunObj = gunlist[gunIndex].GetGunObj();
            this.gunpic.sprite = gunObj.GetComponent<GunAttribute>().icon;
            this.ResetPicList();
        }

        public void ResetPicList()
        {
            if (this.piclist.Length > 0)
            {
                // Example: three pictures and a lightindex of 4 dim picture 1.
                int highlightIndex = this.lightindex % this.piclist.Length;
                for (int i = 0; i < this.piclist.Length; i++)
                {
                    // DOKill first, so rapid clicks replace the running tweens instead of stacking
                    // them.
                    this.piclist[i].DOKill(false);
                    // Each picture snaps to 180 * lightindex mod 360 degrees, then adds 180 over
                    // 0.3 s; a lightindex of 3 starts at 180 and ends at 360.
                    this.piclist[i].GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, 0f, (180 * this.lightindex) % 360);
                    this.piclist[i].GetComponent<RectTransform>().DOLocalRotate(new Vector3(0f, 0f, 180f), 0.3f, RotateMode.LocalAxisAdd);
                    if (highlightIndex == i)
                    {
                        // The highlighted picture fades to half alpha; the others return to opaque
                        // white.
                        this.piclist[i].DOColor(new Color(1f, 1f, 1f, 0.5f), 0.3f);
                    }
                    else
                    {
                        this.piclist[i].DOColor(Color.white, 0.3f);
                    }
                }
            }
        }

        public void ChangeGunTest()
        {
            Hero hero = AutoGameControl.GetIns().currectHero;
            // Cycles through the full gun list and wraps to 0. With three guns the index goes 1,
            // 2, 0; the first call picks 1 because the index starts at 0.
            if (this.index < (GunManager.GetIns().GetGunList().Count - 1))
            {
                this.index++;
            }
            else
            {
                this.index = 0;
            }
            GunData wd = GunManager.GetIns().GetGunList()[this.index];
            hero.GetComponent<Hero>().TestChangeWeapon(wd);
            this.ResetIcon();
        }
    }
}
