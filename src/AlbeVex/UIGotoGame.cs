using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace AlbeVex
{
    public class UIGotoGame : MonoBehaviour
    {
        // Starts empty here rather than in Start, which on a popup first shown by ShowUI runs
        // after it and would drop the level just set.
        private string m_levelconfig = null;
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void GotoGame()
        {
            // Stays null until SetLevelConfig or ShowUI is called, so GotoGame does nothing before
            // a level is set.
            if (m_levelconfig != null)
            {
                // The chosen level is stored before the scene switch, so the next scene can read
                // it.
                GameManager.GetGameManager().SetChooseLevelName(m_levelconfig);
                GameManager.GetGameManager().gotoNextScene(m_levelconfig);
            }
        }

        public void SetLevelConfig(string levelconfig)
        {
            m_levelconfig = levelconfig;
        }

        public void ShowUI(string levelconfig)
        {
            m_levelconfig = levelconfig;
            gameObject.SetActive(true);
        }

        public void CloseUI() 
        {
            gameObject.SetActive(false);
        }
    }
}
