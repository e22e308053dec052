using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AlbeVex
{
    /// <summary>
    /// A section button of the legacy level list (LevelList names each clone by its index). It
    /// shows the section locked past GameManager.GetClearSection(0); a click on an open section
    /// makes it the chosen one (GameManager.ChooseSection), marks it with select and refreshes the
    /// list's level buttons and title.
    /// </summary>
    public class UIButtonSection : MonoBehaviour, IPointerClickHandler
    {
        public GameObject select;
        public Image lockpic;
        public Text sectionname;

        int Section
        {
            get
            {
                int s;
                return int.TryParse(gameObject.name, out s) ? s : 0;
            }
        }

        bool IsOpen
        {
            get { return Section <= GameManager.GetGameManager().GetClearSection(0); }
        }

        public void ResetSectionPic()
        {
            sectionname.text = string.Empty + (Section + 1);
            lockpic.gameObject.SetActive(!IsOpen);
            select.SetActive(Section == GameManager.GetGameManager().ChooseSection);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsOpen)
            {
                return;
            }
            GameManager.GetGameManager().ChooseSection = Section;
            GameManager.GetGameManager().ChooseLevel = 0;
            LevelList list = GetComponentInParent<LevelList>();
            if (list != null)
            {
                list.ResetSection(gameObject);
                list.ResetSectionButton();
                list.ResetLevelButton();
                list.RefreshLevelName();
            }
        }
    }
}
