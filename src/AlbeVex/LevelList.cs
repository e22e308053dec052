using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// Level-select panel. At Start it clones the hidden template once per sectionList entry into a
    /// vertical column, hides each clone's select marker, resets the clone pictures, sets the
    /// content height to the summed heights and hides the panel toward the right. ChooseLevel
    /// stores a level name. StartGame hands the stored name to GameManager and moves to that scene,
    /// and it does nothing until a name is stored. RefreshLevelName shows GameManager's chosen
    /// section and level, counted from one.
    /// </summary>
    public class LevelList : UIBase
    {
        public RectTransform content;
        public Image iconmodule;
        public Text chooseLvtext;
        public GameObject[] sectionList;
        public GameObject[] levelBtnList;
        string m_chooseLevel = null;

        GameObject m_section = null;

        ArrayList m_sectionButtonlist = new ArrayList();


        // Use this for initialization
        void Start()
        {
            InitUI();
            iconmodule.gameObject.SetActive(false);

            LoadAllSectionBtn();

            HideUI(HideUIDir.Right);
        }

        void LoadAllSectionBtn()
        {
            // Only the tracking list is emptied; ResetSectionButton acts on whatever this list
            // holds.
            m_sectionButtonlist.Clear();
            float totalH = 0;
            RectTransform rt = content.GetComponent<RectTransform>();
            for (int i = 0; i < sectionList.Length; i++)
            {
                Image go = GameObject.Instantiate(iconmodule);
                go.transform.position = iconmodule.transform.position;
                // SetParent keeps the template's world position, so each clone is offset from the
                // same spot.
                go.transform.SetParent(content.transform);

                go.transform.localScale = new Vector3(1, 1, 1);
                go.gameObject.SetActive(true);
                go.name = i.ToString();

                go.GetComponent<UIButtonSection>().select.gameObject.SetActive(false);
                totalH += go.GetComponent<RectTransform>().rect.height;

                // Clone i moves down by i heights, e.g. with heights of 80 clone 3 lands 240 below
                // the template.
                go.transform.localPosition -= new Vector3(0, go.GetComponent<RectTransform>().rect.height, 0) * i;


                m_sectionButtonlist.Add(go.gameObject);
            }

            ResetSectionButton();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalH);
        }

        public void ResetSectionButton()
        {
            foreach (GameObject go in m_sectionButtonlist)
            {
                go.GetComponent<UIButtonSection>().ResetSectionPic();
            }
        }

        public void ResetLevelButton()
        {
            // Every levelBtnList entry needs a UIButtonLevel component.
            foreach (GameObject go in levelBtnList)
            {
                go.GetComponent<UIButtonLevel>().ResetButton();
            }
        }

        private void Update()
        {

        }

        public void ChooseLevel(string lv)
        {
            m_chooseLevel = lv;
        }

        public void RefreshLevelName()
        {
            // Zero-based indices are shown from one, e.g. section 0 and level 2 display as "1-3".
            chooseLvtext.text = string.Empty + (GameManager.GetGameManager().ChooseSection + 1) + "-" + (GameManager.GetGameManager().ChooseLevel + 1);
        }

        public void ResetSection(GameObject section)
        {
            // Only the reference is stored; picking the same section again changes nothing.
            if (m_section == section)
                return;

            m_section = section;
        }

        public void StartGame()
        {
            // Null means no level has been chosen yet.
            if (m_chooseLevel == null)
                return;

            // The chosen name is stored in GameManager before the scene change is requested.
            GameManager.GetGameManager().SetChooseLevelName(m_chooseLevel);
            GameManager.GetGameManager().gotoNextScene(m_chooseLevel);
        }
    }
}
