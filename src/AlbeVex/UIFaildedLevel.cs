/*
 * Shows the level-failed screen. Awake reveals the upgrade buttons by tutorial step and reports
 * the failure to TrackingManager under a name built from the map settings. Each button removes
 * this UI and calls GameExit with a code for the chosen path: 4 for attributes, 3 for weapons,
 * then 5, 1 or 0 for exiting by game mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex {
    public class UIFaildedLevel : MonoBehaviour {

        public RectTransform board;

        public Button equepbtn;
        public Button attributebtn;

        private Vector3 basepos;

        void Awake() {
            basepos = board.anchoredPosition3D;

            equepbtn.gameObject.SetActive( false );
            attributebtn.gameObject.SetActive( false );

            // Step 4 shows only the equipment button; step 5 or higher shows both.
            if ( GameManager.GetGameManager().GetTutoriolStep() > 3 ) {
                equepbtn.gameObject.SetActive( true );
            }

            if ( GameManager.GetGameManager().GetTutoriolStep() > 4 ) {
                attributebtn.gameObject.SetActive( true );
            }

            if ( AutoMapConfig.GetIns().GameMode == GameMode.Level ) {
                // Difficulty 0 reports section 2, level 5 as "level_2_5"; difficulty 1 gives
                // "level_2_5_1".
                if ( AutoMapConfig.GetIns().GameDifficulty == 0 ) {
                    TrackingManager.GetIns().FaildLevel( "level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel );
                }
                else {
                    TrackingManager.GetIns().FaildLevel( "level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel+"_"+AutoMapConfig.GetIns().GameDifficulty);
                }
            }
            else if ( AutoMapConfig.GetIns().GameMode == GameMode.Challenge ) {
                TrackingManager.GetIns().FaildLevel( "Challenge" );
            }


        }

        public void WatchCallBack( int state ) {
            // Reports the video-watch state under the "Faild_Watch" event.
            TrackingManager.GetIns().WatchVidio( "Faild_Watch",state );
        }

        public void UpgradeAttribute() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );
            AutoGameControl.GetIns().uigame.GameExit( 4 );
        }

        public void UpgradeWeapon() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );
            AutoGameControl.GetIns().uigame.GameExit( 3 );
        }

        public void ExitLevel() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );

            if ( AutoMapConfig.GetIns().GameMode == GameMode.Challenge ) {
                AutoGameControl.GetIns().uigame.GameExit( 5 );
            } 
            else if(AutoMapConfig.GetIns().GameMode== GameMode.Level) {
                AutoGameControl.GetIns().uigame.GameExit( 1 );
            }
            else {
                AutoGameControl.GetIns().uigame.GameExit( 0 );
            }
            
        }

        public void OnFirstShowEnd() {
            // Resets PlayVideo to 0 once the first show ends.
            AutoMapConfig.GetIns().PlayVideo = 0;
        }
    }
}
