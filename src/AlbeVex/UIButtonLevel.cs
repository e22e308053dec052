using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AlbeVex
{
    /// <summary>
    /// A level button of the legacy level list, for level `level` of the chosen section
    /// (GameManager.ChooseSection): locked past the cleared progress, with the level's stars.
    /// A click on an open level makes it the chosen one (GameManager.ChooseLevel); the scene it
    /// loads is bound on the button (LevelList.ChooseLevel).
    /// </summary>
    public class UIButtonLevel : MonoBehaviour, IPointerClickHandler
    {
        public int level;
        public Image lockpic;
        public Image[] stars;

        bool IsOpen
        {
            get
            {
                int section = GameManager.GetGameManager().ChooseSection;
                int clearsection = GameManager.GetGameManager().GetClearSection(0);
                return section < clearsection || (section == clearsection && level <= GameManager.GetGameManager().GetClearLevel(section, 0));
            }
        }

        public void ResetButton()
        {
            bool open = IsOpen;
            lockpic.gameObject.SetActive(!open);
            Button btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.interactable = open;
            }
            int starbits = GameManager.GetGameManager().GetLevelStars(GameManager.GetGameManager().ChooseSection, level, 0);
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(open && (starbits & (1 << i)) != 0);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsOpen)
            {
                return;
            }
            GameManager.GetGameManager().ChooseLevel = level;
            LevelList list = GetComponentInParent<LevelList>();
            if (list != null)
            {
                list.RefreshLevelName();
            }
        }
    }
}
