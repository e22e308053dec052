using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// The challenge NPC's page: starts a challenge run from level 0 through
    /// Headquarter.StartChalenge (a cleared challenge goes back to the hub, where this page opens again).
    /// </summary>
    public class UIChalengeMode : MonoBehaviour
    {
        public Button startgameBtn;

        /// <summary>
        /// Closes the page first (which shows the joystick again), then starts the run, whose exit
        /// sequence hides the joystick.
        /// </summary>
        public void StartGame()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            AutoGameControl.GetIns().headquarter.StartChalenge(0);
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
