/*
 * Runs the level-selection screen's panels: edge boards (top, bottom, left, right and actor) that
 * slide in and out, plus a stack of opened windows. Start records each direct child's world
 * position as its base, parks the boards off-screen, and slides them all back. Each slide is a
 * CubeMoveAnim stored under the object's instance ID, so a newer move replaces an older one.
 * Update advances them all and drops finished ones. Show*UI methods push a window onto
 * m_showUIList and hide the boards it would cover; ClearShowUI pops the top window and brings the
 * boards back once the stack is empty.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace AlbeVex
{
    public class UILevelScene : MonoBehaviour
    {
        /// <summary>
        /// Bit flags, so several boards fit in one int; ALL is 31. Example: BOTTOM | LEFT | RIGHT
        /// is 14, which leaves TOP and ACTOR untouched.
        /// </summary>
        public enum BoardUIType
        {
            TOP = 1,
            BOTTOM = 2,
            LEFT = 4,
            RIGHT = 8,
            ACTOR = 16,
            ALL = TOP | BOTTOM | LEFT | RIGHT | ACTOR,
        }

        public UIActorShow actorshow;
        public AnimationCurve boardCurve;
        public AnimationCurve pageCureve;
        public GameObject topui;
        public GameObject bottomui;
        public GameObject weaponui;
        public GameObject levelChooseui;
        public GameObject actorBoard;
        public GameObject leftui;
        public GameObject rightui;
        public GameObject settingui;
        public GameObject goldGemui;

        /// <summary>
        /// Opened windows in push order; the last entry is the top one that PopUI and ClearShowUI
        /// act on.
        /// </summary>
        ArrayList m_showUIList = new ArrayList();
        /// <summary>
        /// Base world position of each direct child, keyed by instance ID. HideUI, UIMove and
        /// ShowBoardUI index it directly, so any panel passed to them must be a direct child of
        /// this object or the lookup throws KeyNotFoundException.
        /// </summary>
        Dictionary<int, Vector3> m_uiBasePosList = new Dictionary<int, Vector3>();
        /// <summary>
        /// At most one running move per object, keyed by its instance ID.
        /// </summary>
        Dictionary<int, CubeMoveAnim> m_moveAnimList = new Dictionary<int, CubeMoveAnim>();
        /// <summary>
        /// Scratch list of finished keys, reused each frame.
        /// </summary>
        ArrayList m_removekey = new ArrayList();

        void Start()
        {
            m_showUIList.Clear();
            m_removekey.Clear();
            m_moveAnimList.Clear();
            m_uiBasePosList.Clear();
            // Base positions must be recorded before HideAllUI moves anything, or the off-screen
            // spots would be stored as bases.
            UIDataInit();
            HideAllUI();
            ShowBoardUI((int)BoardUIType.ALL);
            SetBlur(false);
            ResetActorBtn();
        }

        void Update()
        {
            m_removekey.Clear();
            foreach (CubeMoveAnim cma in m_moveAnimList.Values)
            {
                // A CubeMoveAnim whose Update returns true is finished. Its key is collected and
                // removed after the loop, because removing from the dictionary while enumerating
                // its values would throw.
                if (cma.Update())
                {
                    m_removekey.Add(cma.cubeinfor.cube.GetInstanceID());
                }
            }

            foreach (int k in m_removekey)
            {
                m_moveAnimList.Remove(k);
            }
            m_removekey.Clear();
        }

        public void UIMove(GameObject uiobj, AnimationCurve curve, Vector3 dir, float totletime, float lenth)
        {
            CubeMoveAnim cma = new CubeMoveAnim();
            CubeInfor ci = new CubeInfor();
            ci.cube = uiobj;
            ci.basePos = m_uiBasePosList[uiobj.GetInstanceID()];
            cma.cubeinfor = ci;
            cma.curve = curve;
            cma.dir = dir;
            cma.totleTime = totletime;
            cma.maxLength = lenth;
            // Replacing the existing entry lets a hide started during a show take over from it.
            if (m_moveAnimList.ContainsKey(uiobj.GetInstanceID()))
            {
                m_moveAnimList.Remove(uiobj.GetInstanceID());
            }
            m_moveAnimList.Add(uiobj.GetInstanceID(), cma);
        }

        void UIDataInit()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                m_uiBasePosList.Add(transform.GetChild(i).gameObject.GetInstanceID(), transform.GetChild(i).transform.position);
            }
        }

        void HideUI(GameObject ui, HideUIDir hidedir)
        {
            // Stays zero for any other direction, which leaves the panel at its base position.
            Vector3 posOffet = new Vector3();
            switch (hidedir)
            {
                case HideUIDir.Up:
                    posOffet = new Vector3(0, ui.GetComponent<RectTransform>().rect.height, 0);
                    break;
                case HideUIDir.Down:
                    posOffet = new Vector3(0, -ui.GetComponent<RectTransform>().rect.height, 0);
                    break;
                case HideUIDir.Left:
                    posOffet = new Vector3(-ui.GetComponent<RectTransform>().rect.width, 0, 0);
                    break;
                case HideUIDir.Right:
                    posOffet = new Vector3(ui.GetComponent<RectTransform>().rect.width, 0, 0);
                    break;
            }
            // The panel is activated even while hidden so it can later slide back in.
            ui.gameObject.SetActive(true);
            // An offset of the panel's full height or width moves it just past its base; a
            // 120-high top board goes 120 units up.
            ui.transform.position = m_uiBasePosList[ui.GetInstanceID()] + posOffet;
        }

        void HideAllUI()
        {
            HideUI(topui, HideUIDir.Up);
            HideUI(bottomui, HideUIDir.Down);
            HideUI(leftui.gameObject, HideUIDir.Left);
            HideUI(rightui.gameObject, HideUIDir.Right);
            HideUI(actorBoard, HideUIDir.Left);
        }

        public void ShowBoardUI(int bdui)
        {
            Debug.Log("ShowBoardUI");
            if ((bdui & (int)BoardUIType.TOP) != 0)
            {
                // The direction is the gap from the current position back to the base, so a board
                // parked by HideUI gets the exact vector to return.
                UIMove(topui, boardCurve, m_uiBasePosList[topui.GetInstanceID()] - topui.transform.position, 1, 1);
            }
            if ((bdui & (int)BoardUIType.BOTTOM) != 0)
            {
                UIMove(bottomui, boardCurve, m_uiBasePosList[bottomui.GetInstanceID()] - bottomui.transform.position, 1, 1);
            }
            if ((bdui & (int)BoardUIType.LEFT) != 0)
            {
                UIMove(leftui.gameObject, boardCurve, m_uiBasePosList[leftui.gameObject.GetInstanceID()] - leftui.gameObject.transform.position, 1, 1);
            }
            if ((bdui & (int)BoardUIType.RIGHT) != 0)
            {
                UIMove(rightui.gameObject, boardCurve, m_uiBasePosList[rightui.gameObject.GetInstanceID()] - rightui.gameObject.transform.position, 1, 1);
            }
            if ((bdui & (int)BoardUIType.ACTOR) != 0)
            {
                UIMove(actorBoard.gameObject, boardCurve, m_uiBasePosList[actorBoard.gameObject.GetInstanceID()] - actorBoard.gameObject.transform.position, 1, 1);
            }
        }

        public void HideBoardUI(int bdui)
        {
            Debug.Log("HideBoardUI");
            if ((bdui & (int)BoardUIType.TOP) != 0)
            {
                // Hiding uses a fixed offset of the panel's own height or width, and a shorter 0.3
                // s duration against 1 s for showing.
                UIMove(topui, boardCurve, new Vector3(0, topui.GetComponent<RectTransform>().rect.height), 0.3f, 1);
            }
            if ((bdui & (int)BoardUIType.BOTTOM) != 0)
            {
                UIMove(bottomui, boardCurve, new Vector3(0, -bottomui.GetComponent<RectTransform>().rect.height), 0.3f, 1);
            }
            if ((bdui & (int)BoardUIType.LEFT) != 0)
            {
                UIMove(leftui.gameObject, boardCurve, new Vector3(-leftui.gameObject.GetComponent<RectTransform>().rect.width, 0), 0.3f, 1);
            }
            if ((bdui & (int)BoardUIType.RIGHT) != 0)
            {
                UIMove(rightui.gameObject, boardCurve, new Vector3(rightui.gameObject.GetComponent<RectTransform>().rect.width, 0), 0.3f, 1);
            }
            if ((bdui & (int)BoardUIType.ACTOR) != 0)
            {
                UIMove(actorBoard.gameObject, boardCurve, new Vector3(-actorBoard.gameObject.GetComponent<RectTransform>().rect.width, 0), 0.3f, 1);
            }
        }

        public void ClearShowUI()
        {
            GameObject uiobj = PopUI();
            if (uiobj != null)
            {
                uiobj.GetComponent<UIBase>().HideUI();
            }
            // Boards return and blur is turned off only when the last window is gone; otherwise
            // the window beneath stays as it is.
            if (m_showUIList.Count == 0)
            {
                SetBlur(false);
                ShowBoardUI((int)BoardUIType.ALL);
            }
        }

        public void ClearAllUI()
        {
            // HideUI is called on each window before the list is emptied; ShowWeaponUI and
            // ShowSettingUI rely on this to replace whatever was open.
            foreach (GameObject ui in m_showUIList)
            {
                ui.GetComponent<UIBase>().HideUI();
            }
            m_showUIList.Clear();
        }

        public void ShowWeaponUI()
        {
            ClearAllUI();
            SetBlur(false);
            // PushUI returns false when the window is already open, so a second press neither
            // reshows it nor moves the boards.
            if (PushUI(weaponui))
            {
                weaponui.GetComponent<UIBase>().ShowUI();
                HideBoardUI((int)BoardUIType.BOTTOM | (int)BoardUIType.LEFT | (int)BoardUIType.RIGHT);
                weaponui.GetComponent<WeaponList>().ResetScrollPos();
            }
        }

        public void ShowLevelChooseUI()
        {
            GameManager.GetGameManager().gotoNextScene("arcade");
        }

        public void ShowSettingUI()
        {
            ClearAllUI();
            SetBlur(true);
            if (PushUI(settingui))
            {
                settingui.GetComponent<UIBase>().ShowUI();
                HideBoardUI((int)BoardUIType.BOTTOM | (int)BoardUIType.LEFT | (int)BoardUIType.RIGHT | (int)BoardUIType.ACTOR);
            }
        }

        public void ShowGoldShopUI()
        {
            ShowCurrencyShopUI(CurrencyType.Gold);
        }

        public void ShowGemShopUI()
        {
            ShowCurrencyShopUI(CurrencyType.Gem);
        }

        public void ShowCurrencyShopUI(CurrencyType type)
        {

            // Unlike the weapon and setting screens, open windows are not cleared first. The shop
            // stacks on top, and ClearShowUI returns to the window under it.
            if (PushUI(goldGemui))
            {
                goldGemui.GetComponent<UIBase>().ShowUI();
                HideBoardUI((int)BoardUIType.BOTTOM | (int)BoardUIType.LEFT | (int)BoardUIType.RIGHT | (int)BoardUIType.ACTOR);
                // The same window serves both currencies; ResetShop picks which one it lists.
                goldGemui.GetComponent<UIGoldGemShop>().ResetShop(type);
            }
        }

        //ui manage (The back button)
        public bool PushUI(GameObject uiobj)
        {
            // Duplicate guard: each window appears at most once in the stack.
            if (m_showUIList.Contains(uiobj)) return false;
            m_showUIList.Add(uiobj);
            return true;
        }

        public GameObject PopUI()
        {
            if (m_showUIList.Count > 0)
            {
                // ArrayList stores entries as object, hence the cast back; a null return means
                // nothing was open.
                GameObject lastUI = m_showUIList[m_showUIList.Count - 1] as GameObject;
                m_showUIList.RemoveAt(m_showUIList.Count - 1);
                return lastUI;
            }
            return null;
        }

        public void ChangeActor(GameObject actor)
        {
            actorshow.ChangeActor(actor);
            actorshow.ResetActorBtn();
        }

        public Hero GetCurrectActor()
        {
            // Expects the actor reported by UIActorShow to carry a Hero component.
            return actorshow.GetCurrectActor().GetComponent<Hero>();
        }

        public UIActorShow GetActorShow()
        {
            return actorshow;
        }

        public void SetBlur(bool isblur)
        {
        }

        public void ChooseLeftActor()
        {
            ResetActorBtn();
        }

        public void ChooseRightActor()
        {
            ResetActorBtn();
        }

        public void ResetActorBtn()
        {
            actorshow.ResetActorBtn();
        }
    }
}
