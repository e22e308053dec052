/*
 * Pause menu that must sit directly under a UIGamePlay object, which it reaches through its parent
 * for every action. Closing resumes play; exiting either returns to the start screen in tutorial
 * mode or ends the game and reports the level as failed.
 */
using UnityEngine;

namespace AlbeVex
{
    public class UIPause : MonoBehaviour
    {
        public RectTransform leftdown;
        public RectTransform righttop;
        private void Start()
        {
            
        }
        public void CloseUI()
        {
            // The game is resumed before this panel is removed.
            transform.parent.GetComponent<UIGamePlay>().GameResume();
            transform.parent.GetComponent<UIGamePlay>().RemoveUI(gameObject);
        }
        public void Exit()
        {
            if (AutoMapConfig.GetIns().GameMode == GameMode.Tutorial)
            {
                // In tutorial mode the panel is neither removed nor tracked here.
                transform.parent.GetComponent<UIGamePlay>().GotoStartScreen();
            }
            else
            {
                transform.parent.GetComponent<UIGamePlay>().GameExit(0);
                transform.parent.GetComponent<UIGamePlay>().RemoveUI(gameObject);
				if (AutoMapConfig.GetIns().GameMode == GameMode.Level)
				{
                    if(AutoMapConfig.GetIns().GameDifficulty == 0)
                    {
                        // At difficulty 0 the name is "level_" plus section and level, for example
                        // section 2 level 5 gives "level_2_5". Other difficulties append it, so
                        // difficulty 1 gives "level_2_5_1".
                        TrackingManager.GetIns().FaildLevel("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel);
                    }
                    else
                    {
                        TrackingManager.GetIns().FaildLevel("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel + "_"+ AutoMapConfig.GetIns().GameDifficulty);
                    }

				}
				else if(AutoMapConfig.GetIns().GameMode == GameMode.Challenge)
				{
					TrackingManager.GetIns().FaildLevel("Challenge");
				}
            }



            
        }
        public void OnFirstShowEnd()
        {
            var cam = AutoGameControl.GetIns().heroCamera.mycamera;
            // The two corner positions are converted to the hero camera's viewport space. Their
            // difference gives a size, and both are scaled by the game manager's cswidth and
            // csheight.
            Vector3 lefttop = cam.ScreenToViewportPoint(leftdown.position);
            Vector3 size = cam.ScreenToViewportPoint(righttop.position) - lefttop;
            lefttop.x = lefttop.x * GameManager.GetGameManager().cswidth;
            lefttop.y = lefttop.y * GameManager.GetGameManager().csheight;
            size.x = size.x * GameManager.GetGameManager().cswidth;
            size.y = size.y * GameManager.GetGameManager().csheight;
        }
    }
}
