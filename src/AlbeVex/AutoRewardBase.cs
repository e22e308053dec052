/*
 * A dropped loot item driven by a small state machine. InitRewardObj sets the state to Null and
 * stores the loot data. Drop makes the item jump to the ground, and landing enables its pickup
 * sphere (Hold). The hero's trigger then makes it hop up (FlyUp), after which it flies to the hero
 * each frame (Fly); on arrival it grants the loot once (End) and destroys itself. Each step checks
 * for its expected state, so out-of-order calls do nothing.
 */
using UnityEngine;

using DG.Tweening;

namespace AlbeVex
{
    public class AutoRewardBase : AutoTriggerBase
    {
        public Sprite icon;
        public GameObject showEffect;
        public GameObject rewardEffect;

        public LootType loottype;

        public float flyspeed = 20;

        FlyState m_flystate;


        LootData m_lootdata = null;
        GameObject m_dropeff = null;

        public enum LootType
        {
            /// <summary>
            /// Immediately grants through LootData.Reward; ToLootConfig hands the data to
            /// LootConfig instead.
            /// </summary>
            Immediately,
            ToLootConfig,
        }


        public enum FlyState
        {
            Null,
            Drop,
            Hold,
            FlyUp,
            Fly,
            End,
        }


        public override void InitData()
        {
            // The pickup sphere stays off until landing, so the hero cannot trigger the item
            // mid-drop.
            GetComponent<SphereCollider>().enabled = false;
        }

        public override void TriggerTurnOn()
        {
            if (m_flystate == FlyState.Hold)
            {
                m_flystate = FlyState.FlyUp;

                // Hops half a unit horizontally away from the hero and one unit up over 0.3 s.
                Vector3 movev = transform.position - triggerObj.transform.position;
                movev.y = 0;
                movev = movev.normalized * 0.5f;
                movev.y = 1;
                transform.DOBlendableMoveBy(movev, 0.3f).SetEase(Ease.OutQuart).OnComplete(FlyUpComplete);
            }
        }

        void FlyUpComplete()
        {
            if(m_flystate == FlyState.FlyUp)
            {
                m_flystate = FlyState.Fly;
                if(m_dropeff != null)
                { 
                    Destroy(m_dropeff);
                }
            }
        }
        void Update()
        {
            TriggerCheck();
            FlyUpdate();
        }

        void FlyUpdate()
        {
            if (m_flystate == FlyState.Fly)
            {
                transform.position = Vector3.MoveTowards(transform.position, triggerObj.transform.position + new Vector3(0, 1f, 0), flyspeed * Time.deltaTime);

                if (Vector3.Distance(transform.position, triggerObj.transform.position + new Vector3(0, 1f, 0)) < 0.3f)
                {
                    // Setting End before granting keeps later frames from granting or moving the
                    // item again before it is gone.
                    m_flystate = FlyState.End;
                    LootReward();

                    if(rewardEffect!=null)
                    {
                        GameObject obj = GameObject.Instantiate(rewardEffect, triggerObj.transform);
                        obj.transform.localPosition = new Vector3(0, 1.5f, 0);
                        GameObject.Destroy(obj, 1.5f);
                    }

                    Destroy(this.gameObject);
                }
            }
        }
        public void InitRewardObj(LootData ld)
        {
            m_flystate = FlyState.Null;
            m_lootdata = ld;
        }

        public void Drop(Vector3 startpos, Vector3 endpos)
        {
            if(m_flystate == FlyState.Null)
            {
                m_flystate = FlyState.Drop;
                transform.position = startpos;
                m_flystate = FlyState.Drop;
                // Jump time grows with distance at 5 units per second: 10 units take 2 s, plus a
                // random 0 to 0.3 s delay.
                float dropTime = (startpos - endpos).magnitude / 5;                //根据出发点和结束点来计算时间
                transform.DOJump(endpos, 2, 1, dropTime).OnComplete(DropComplete).SetDelay(Random.Range(0.0f,0.3f));
                transform.localScale = new Vector3();
                transform.DOScale(new Vector3(1, 1, 1), 0.3f);

                // Spins 360 degrees every 2 seconds without end, alongside the jump and the
                // grow-in from zero scale.
                transform.DOBlendableRotateBy(new Vector3(0, 360, 0), 2, RotateMode.WorldAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
            }
        }

        public void DropComplete()
        {
            if(m_flystate == FlyState.Drop)
            {
                m_flystate = FlyState.Hold;
                GetComponent<SphereCollider>().enabled = true;

                if (showEffect != null)
                {
                    m_dropeff = GameObject.Instantiate(showEffect);
                    // The landing effect sits 0.48 units below the item.
                    m_dropeff.transform.position = transform.position + new Vector3(0, -0.48f, 0);
                    m_dropeff.transform.rotation = transform.rotation;
                }
            }
        }


        void LootReward()
        {
            if(loottype == LootType.Immediately)
            {
                m_lootdata.Reward();
            }
            else if(loottype == LootType.ToLootConfig)
            {
                LootConfig.GetIns().AddLootReward(m_lootdata);
            }

            // Buff loot with id 2 shows no item popup; all other loot does.
            if(m_lootdata.loottype == LootRewardType.Buff&& m_lootdata.id==2)
            {
            }
            else
            {
                AutoGameControl.GetIns().uigame.ShowAddItem(this.triggerObj, m_lootdata);
            }
        }
    }
}
