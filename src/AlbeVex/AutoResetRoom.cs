/*
 * A reset point for a push puzzle. When the hero enters, it is offered an enter action; EnterCall
 * sends ResetRoom to roomObj, and InforCall shows or hides a hint text.
 */
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class AutoResetRoom : AutoTriggerBase
    {
        /// <summary>
        /// The object that receives the ResetRoom message, set by AutoPushCubeTrigger when it
        /// builds this point.
        /// </summary>
        public GameObject roomObj;

        public override void InitData()
        {
            triggerTurnOn = HeroInside;
            triggerTurnOff = 130;
        }

        public override void StartLoad()
        {
            // The visible reset cube is placed under staticObj at its local origin.
            GameObject obj = GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.resetCube);
            obj.transform.SetParent(staticObj);
            obj.transform.localPosition = new Vector3();
        }

        public override void TriggerTurnOn()
        {
            AutoGameControl.GetIns().uigame.enterBar.AddEnterObject(this.gameObject);
        }

        public override void TriggerTurnOff()
        {
            AutoGameControl.GetIns().uigame.enterBar.RemoveEnterObject(this.gameObject);
        }

        public void EnterCall()
        {
            roomObj.SendMessage("ResetRoom");
        }

        public void InforCall(bool show)
        {
            if (show)
            {
                AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(357));
            }
            else
            {
                AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            }
        }
    }
}
