/*
 * Runs a start panel that slides a level board in from the left and back out, while a chosen
 * section picture grows into its frame. Start records the board's on-screen position and parks it
 * one panel width to the left. ShowStartUI and HideUI each stop any board move still running, then
 * start a curve-driven move stored in currectCor, so only one move drives the board. When the move
 * out ends, the panel deactivates and calls ShowLevelChooseUI on uilvsc; ChooseLevel stores a
 * scene name that StartGame loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//游戏开始界面的主界面
namespace AlbeVex
{
    public class UIStartGame : UIBase, IPointerClickHandler
    {
        public UIGotoGame uiGotoGame;

        public GameObject secboard;
        public GameObject lvboard;
        public GameObject[] levelBtnList;
        public AnimationCurve curve;

        private ArrayList m_lvBtnList = new ArrayList();

        private GameObject m_section;

        private Vector3 m_basepos;
        private Vector3 m_movedir;

        /// <summary>
        /// The board move now running, or null; the section picture coroutine is never stored here.
        /// </summary>
        private Coroutine currectCor;

        /// <summary>
        /// Null until ChooseLevel runs; StartGame does nothing while it is null.
        /// </summary>
        private string m_chooseLevel;

        /// <summary>
        /// Seconds for a board move; the section picture takes half of it.
        /// </summary>
        public float totleTime = 0.5f;

        // Use this for initialization
        void Start()
        {
            InitUI();
            m_lvBtnList.Clear();
            // Captured before the board is moved away, so every move in returns to this position.
            m_basepos = lvboard.transform.position;
            gameObject.SetActive(false);
            // Example: a panel 1080 wide parks the board 1080 to the left of its base.
            lvboard.transform.position = m_basepos + new Vector3(-GetComponent<RectTransform>().rect.width, 0, 0);
        }

        void Update()
        {
        }

        public void ResetSection(GameObject nse)
        {
            // Reselecting the same section returns early and keeps the button list.
            if (m_section == nse)
            {
                return;
            }
           
            m_section = nse;
            m_lvBtnList.Clear();

            Rect rt = GetComponent<RectTransform>().rect;
            Vector3 pos;
            pos = new Vector3();
            pos.y = 0;
        }

        public void ShowStartUI(GameObject sectionpic)
        {
            gameObject.SetActive(true);
            // worldPositionStays true keeps the picture where it was on screen, so MoveSectionPic
            // animates it from there into secboard.
            sectionpic.transform.SetParent(secboard.transform, true);
            if (currectCor != null)
            {
                StopCoroutine(currectCor);
                currectCor = null;
            }
            // Measured from the current position, so a move out that was stopped part-way is
            // reversed from where it stopped.
            m_movedir = m_basepos - lvboard.transform.position;
            currectCor = StartCoroutine("MoveInUI");
            // Not stored in currectCor, so HideUI does not stop it.
            StartCoroutine("MoveSectionPic", sectionpic);
            uilvsc.HideBoardUI(14);
        }

        public override void HideUI()
        {
            if (currectCor != null)
            {
                StopCoroutine(currectCor);
                currectCor = null;
            }
            // Always one full panel width to the left of wherever the board is now.
            m_movedir = new Vector3(-GetComponent<RectTransform>().rect.width, 0, 0);
            currectCor = StartCoroutine("MoveOutUI");
        }

        IEnumerator MoveSectionPic(GameObject sectionpic)
        {
            float delay = 0;
            RectTransform prt = sectionpic.transform.parent.GetComponent<RectTransform>();
            Rect targetrt = prt.rect;

            Rect startrt = sectionpic.GetComponent<RectTransform>().rect;
            Vector3 cpos = sectionpic.GetComponent<RectTransform>().localPosition;
            Vector3 vp = Vector3.zero - cpos;
            // Runs for half of totleTime, with the curve sampled at 2 * delay / totleTime so it
            // spans 0 to 1 in that half. Each pass moves the local position toward the parent
            // origin and the size toward the parent rect.
            while (delay < totleTime / 2)
            {
                yield return 0;
                float len = curve.Evaluate(2 * delay / totleTime);
                sectionpic.GetComponent<RectTransform>().localPosition = cpos + vp * len;
                float width = startrt.width + (targetrt.width - startrt.width) * len;
                float height = startrt.height + (targetrt.height - startrt.height) * len;
                sectionpic.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                sectionpic.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                delay += Time.deltaTime;
            }
            // Snaps to the exact end state, because the last sample inside the loop falls short of
            // 1.
            sectionpic.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetrt.width);
            sectionpic.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, targetrt.height);
            sectionpic.GetComponent<RectTransform>().localPosition = new Vector3();
        }

        IEnumerator MoveInUI()
        {
            float delay = 0;
            gameObject.SetActive(true);
            Vector3 currectpos = lvboard.transform.position;
            while (delay < totleTime)
            {
                // Yields before sampling, so the first step shows on the next frame.
                yield return 0;
                float len = curve.Evaluate(delay / totleTime);
                lvboard.transform.position = currectpos + m_movedir * len;
                delay += Time.deltaTime;
            }
            lvboard.transform.position = currectpos + m_movedir;
            // Cleared so a later show or hide finds nothing to stop.
            currectCor = null;
        }

        IEnumerator MoveOutUI()
        {
            float delay = 0;
             Vector3 currectpos = lvboard.transform.position;
            while (delay < totleTime)
            {
                yield return 0;
                float len = curve.Evaluate(delay / totleTime);
                lvboard.transform.position = currectpos + m_movedir * len;
                delay += Time.deltaTime;
            }
            lvboard.transform.position = currectpos + m_movedir;
            // Deactivates only after the slide, so the panel stays visible while it moves out.
            gameObject.SetActive(false);
            uilvsc.ShowLevelChooseUI();
            currectCor = null;
        }

        public void ChooseLevel(string chooselevel)
        {
            m_chooseLevel = chooselevel;
        }

        public void StartGame()
        {
            if (m_chooseLevel != null)
            {
                GameManager.GetGameManager().gotoNextScene(m_chooseLevel);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
