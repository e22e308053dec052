/*
 * Slides the left movement stick and the right-hand stick group on and off screen, and keeps their
 * VirtualJoy input off while they move. Awake records the laid-out anchored positions and applies
 * the stick settings. Start then pushes each panel out by its own width, so both begin hidden
 * until ShowVirualJoy slides them back and re-enables input on arrival. Two setting flags choose
 * relative or absolute movement and whether the manual or automatic shoot stick is active.
 */
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class UIVirualJoy : MonoBehaviour
    {
        public RectTransform leftJoy;
        public RectTransform rightJoy;
        public RectTransform shootJoy;
        public RectTransform autoShootJoy;
        

        /// <summary>
        /// Laid-out on-screen positions, captured in Awake before Start moves the panels away. The
        /// show and hide tweens are measured from these.
        /// </summary>
        private Vector3 leftjoyApos;
        private Vector3 rightjoyApos;


        public void StopJoy(int joytype)
        {
            // 1 stops the movement stick, 2 stops every VirtualJoy under the right panel, and 3
            // stops both. Any other value does nothing.
            if (joytype == 1)
            {
                leftJoy.GetComponent<GameInput.VirtualJoy>().StopJoyTouch();
            }
            else if (joytype == 2)
            {
                for (int i = 0; i < rightJoy.childCount; i++)
                {
                    // Children without a VirtualJoy are skipped.
                    if (rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>() != null)
                    {
                        rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>().StopJoyTouch();
                    }
                }
            }
            else if (joytype == 3)
            {
                leftJoy.GetComponent<GameInput.VirtualJoy>().StopJoyTouch();
                for (int i = 0; i < rightJoy.childCount; i++)
                {
                    if (rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>() != null)
                    {
                        rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>().StopJoyTouch();
                    }
                }
            }
        }

        private void Awake()
        {
            leftjoyApos = leftJoy.anchoredPosition3D;
            rightjoyApos = rightJoy.anchoredPosition3D;
            ResetJoySetting();
        }
        private void Start()
        {
            // A left panel 300 wide laid out at x 100 starts at x -200, and the right panel moves
            // right by its own width.
            leftJoy.anchoredPosition3D = leftjoyApos + new Vector3(-leftJoy.rect.width, 0, 0);
            rightJoy.anchoredPosition3D = rightjoyApos + new Vector3(rightJoy.rect.width, 0, 0);
        }

        public void ShowVirualJoy()
        {
            // Any running slide is jumped to its end and killed, touches are stopped and input is
            // disabled, so a new slide never overlaps an old one or acts on a held touch.
            leftJoy.DOComplete(true);
            rightJoy.DOComplete(true);
            DOTween.Kill(leftJoy, true);
            DOTween.Kill(rightJoy, true);
            StopJoy(3);
            HideEnd();
            // SetUpdate(true) runs the 0.5 s slide on unscaled time, so it still moves when
            // Time.timeScale is 0. Input returns only when each slide completes.
            leftJoy.DOAnchorPos3D(leftjoyApos, 0.5f).SetUpdate(true).OnComplete(LeftShowEnd);
            rightJoy.DOAnchorPos3D(rightjoyApos, 0.5f).SetUpdate(true).OnComplete(RightShowEnd);
        }
        public void HideVirualJoy()
        {
            leftJoy.DOComplete(true);
            rightJoy.DOComplete(true);
            DOTween.Kill(leftJoy, true);
            DOTween.Kill(rightJoy, true);
            StopJoy(3);
            HideEnd();
            // There is no completion callback here, so the sticks stay disabled after hiding.
            leftJoy.DOAnchorPos3D(leftjoyApos + new Vector3(-leftJoy.rect.width, 0, 0), 0.5f).SetUpdate(true);
            rightJoy.DOAnchorPos3D(rightjoyApos + new Vector3(rightJoy.rect.width, 0, 0), 0.5f).SetUpdate(true);
        }

        public void SetMoveJoyPressType(GameInput.VirtualJoy.PressType ptype)
        {
            // Only the movement stick's press type is changed.
            leftJoy.GetComponent<GameInput.VirtualJoy>().pressType = ptype;
        }
        void LeftShowEnd()
        {
            leftJoy.GetComponent<GameInput.VirtualJoy>().enabled = true;
        }
        void RightShowEnd()
        {
            for (int i = 0; i < rightJoy.childCount; i++)
            {
                if (rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>() != null)
                {
                    rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>().enabled = true;
                }
            }
        }
        void HideEnd()
        {
            leftJoy.GetComponent<GameInput.VirtualJoy>().enabled = false;
            for (int i = 0; i < rightJoy.childCount; i++)
            {
                if (rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>() != null)
                {
                    rightJoy.GetChild(i).GetComponent<GameInput.VirtualJoy>().enabled = false;
                }
            }
        }
        public RectTransform GetEnterBar()
        {
            // Flag 0 selects the automatic shoot stick, matching the one ResetJoySetting leaves
            // active.
            int shootSetting = GameManager.GetGameManager().GetSettingFlag(SettingType.ShootJoy);
            if (shootSetting == 0)
            {
                return autoShootJoy;
            }
            return shootJoy;
        }
        public RectTransform GetShootJoy()
        {
            int shootSetting = GameManager.GetGameManager().GetSettingFlag(SettingType.ShootJoy);
            if (shootSetting == 0)
            {
                return autoShootJoy;
            }
            return shootJoy;
        }

        public void ResetJoySetting()
        {
            // Move flag 0 gives relative control and any other value absolute. Shoot flag 0
            // activates the automatic stick and hides the manual one.
            int setting = GameManager.GetGameManager().GetSettingFlag(SettingType.MoveJoy);
            if (setting == 0)
            {
                leftJoy.GetComponent<GameInput.VirtualJoy>().controlType = GameInput.VirtualJoy.ControlType.Relative;
            }
            else
            {
                leftJoy.GetComponent<GameInput.VirtualJoy>().controlType = GameInput.VirtualJoy.ControlType.Absolute;
            }

            setting = GameManager.GetGameManager().GetSettingFlag(SettingType.ShootJoy);
            if (setting == 0)
            {
                shootJoy.gameObject.SetActive(false);
                autoShootJoy.gameObject.SetActive(true);
            }
            else
            {
                shootJoy.gameObject.SetActive(true);
                autoShootJoy.gameObject.SetActive(false);
            }
        }
    }
}
