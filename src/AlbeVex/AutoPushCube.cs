using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    /// <summary>
    /// A pushable crate; the hero entering its trigger offers a push through the enter bar.
    /// </summary>
    public class AutoPushCube : AutoTriggerBase
    {
        [HideInInspector]
        public AutoPushCubeTrigger pushtrigger;
        [HideInInspector]
        public Vector3 basepos;

        Tweener pusht;


        public override void InitData()
        {
            triggerTurnOn = 1;
            triggerTurnOff = 130;
        }

        public override void StartLoad()
        {
            GameObject obj = (GameObject)GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.pushCube);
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
        /// Snaps the hero-to-crate offset to one axis step, e.g. offset (0.8, 0, -0.3) gives (1, 0,
        /// 0); a tie between |x| and |z| goes to z.
        /// </summary>
        Vector3 GetPushVector(Vector3 actorpos)
        {
            Vector3 p = transform.position - actorpos;
            p.y = 0;
            if (Mathf.Abs(p.x) > Mathf.Abs(p.z))
            {
                p.z = 0;
                if (p.x > 0)
                {
                    p.x = 1;
                }
                else
                {
                    p.x = -1;
                }
            }
            else
            {
                p.x = 0;
                if (p.z > 0)
                {
                    p.z = 1;
                }
                else
                {
                    p.z = -1;
                }
            }
            return p;
        }

        public void EnterCall()
        {
            //push cube
            Vector3 heropos = AutoGameControl.GetIns().currectHero.transform.position;
            Vector3 topos = GetPushVector(heropos);
            if (pushtrigger.CanPushToPos(transform.position+ topos))
            {
                // Ignores new pushes while a move is still running, so the crate cannot leave the
                // grid midway.
                if(pusht==null || !pusht.IsPlaying())
                {
                    // Goal check runs only after the 0.3 s move ends, when the crate sits on its
                    // new cell.
                    pusht = transform.DOBlendableMoveBy(topos, 0.3f).OnComplete(CubeCheck);
                }
            }
        }
        public void CubeCheck()
        {
            pushtrigger.CheckCubeIsEnd();
        }
    }
}
