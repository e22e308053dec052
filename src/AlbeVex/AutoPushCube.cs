/*
 * Represents one pushable cube in a push puzzle, offered to the hero through the enter bar while
 * the hero stands inside it. EnterCall snaps the hero-to-cube direction to one grid axis and asks
 * the owning AutoPushCubeTrigger whether the next cell is free. If it is, the cube slides one unit
 * over 0.3 seconds, and on completion the trigger rechecks which cubes sit on targets.
 */
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class AutoPushCube : AutoTriggerBase
    {
        [HideInInspector]
        public AutoPushCubeTrigger pushtrigger;
        [HideInInspector]
        public Vector3 basepos;

        Tweener pushTween;


        public override void InitData()
        {
            triggerTurnOn = HeroInside;
            triggerTurnOff = 130;
        }

        public override void StartLoad()
        {
            GameObject obj = GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.pushCube);
            obj.transform.SetParent(this.transform);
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
        


        /// <summary>
        /// Returns a unit step along x or z, pointing from the actor toward the cube. Example: hero
        /// at (0,0,0) and cube at (2,0,1) give dir (2,0,1); |x| is larger, so the step is (1,0,0).
        /// When |x| equals |z|, the z branch is taken.
        /// </summary>
        Vector3 GetPushVector(Vector3 actorpos)
        {
            Vector3 dir = transform.position - actorpos;
            dir.y = 0;
            if (Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
            {
                dir.z = 0;
                if (dir.x > 0)
                {
                    dir.x = 1;
                }
                else
                {
                    dir.x = -1;
                }
            }
            else
            {
                dir.x = 0;
                if (dir.z > 0)
                {
                    dir.z = 1;
                }
                else
                {
                    dir.z = -1;
                }
            }
            return dir;
        }

        public void EnterCall()
        {
            //push cube
            Vector3 heropos = AutoGameControl.GetIns().currectHero.transform.position;
            Vector3 pushStep = GetPushVector(heropos);
            if (pushtrigger.CanPushToPos(transform.position+ pushStep))
            {
                // A new push starts only when no slide is running, so repeated presses cannot
                // stack moves mid-slide.
                if(pushTween==null || !pushTween.IsPlaying())
                {
                    // OnComplete runs CubeCheck only after the slide ends, so target checks see
                    // the cube's final position.
                    pushTween = transform.DOBlendableMoveBy(pushStep, 0.3f).OnComplete(CubeCheck);
                }
            }
        }
        public void CubeCheck()
        {
            pushtrigger.CheckCubeIsEnd();
        }
    }
}
