/*
 * A collectible reward whose pickup style depends on the "loot_type" value read from FibManager in
 * SetRewardData. In "hide" mode the reward is credited as soon as the hero triggers it, and the
 * object is removed after a short timer. In every other mode it first hops up and away, then flies
 * to the hero each frame, shrinking as it nears, and credits itself on arrival. CollectItem turns
 * the item type and value into currency, healing or experience.
 */
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class AutoReward : AutoTriggerBase
    {
        public Sprite icon;
        public GameObject rewardEffect;
        /// <summary>
        /// Speed in units per second for the flight to the hero in the non-hide modes.
        /// </summary>
        public float flyspeed = 25;


        public GameObject goldcoin = null; //金币
        public GameObject goldparticle = null;//金币粒子


        protected Tweener mymove;
        protected int rewardValue;
        protected ItemType itemtype;

        /// <summary>
        /// Hero distance at pickup time, used to scale the reward during its flight.
        /// </summary>
        protected float startlenth;

        string modevalue;

        public virtual void SetRewardData(ItemType type, int value)
        {
            itemtype = type;
            rewardValue = value;

            goldcoin.SetActive(false);
            goldparticle.SetActive(false);


            modevalue = FibManager.GetIns().GetValue("loot_type");
            // Hide and auto modes use a pickup sphere of radius 20, so the hero collects from far
            // away. Other modes get a short random toss of one unit and a radius of 2.
            if (modevalue == "hide" || modevalue == "auto")
            {
                if (GetComponent<SphereCollider>() != null)
                    GetComponent<SphereCollider>().radius = 20;

                if (modevalue == "hide")
                {
                    goldparticle.SetActive(true);
                }
                else
                {
                    goldcoin.SetActive(true);
                }
            }
            else
            {
                //每次掉出来都要随机方向飞出,掉到地上再飞到玩家身上
                transform.DOBlendableMoveBy((new Vector3(Random.Range(-1.0f, 1.0f), 0.3f, Random.Range(-1.0f, 1.0f))).normalized, 0.5f);
                goldcoin.SetActive(true);
                if (GetComponent<SphereCollider>() != null)
                    GetComponent<SphereCollider>().radius = 2;
            }


        }



        void Update()
        {
            TriggerCheck();
            // Only "hide" uses HideUpdate; "normal", "auto" and any other value use NormalUpdate.
            // Until TriggerTurnOn sets mymove, both paths do nothing.
            if (modevalue == "hide")
            {
                HideUpdate();
            }
            else if (modevalue == "normal")
            {
                NormalUpdate();
            }
            else
            {
                NormalUpdate();
            }
        }

        public override void TriggerTurnOn()
        {
            if (modevalue == "hide")
            {
                HideTurnOnMode();
            }
            else if (modevalue == "normal")
            {
                NormalTurnOnMode();
            }
            else
            {
                NormalTurnOnMode();
            }
        }


        void HideUpdate()
        {
            if (mymove != null)
            {
                if (mymove.IsPlaying())
                {
                }
                else
                {
                    // Removes the object once the hide-mode timer tween has stopped playing.
                    Destroy(this.gameObject);
                }
            }
        }

        void HideTurnOnMode()
        {
            Vector3 direction = transform.position - triggerObj.transform.position;
            startlenth = direction.magnitude;
            direction.Normalize();

            transform.DOKill();
            // A zero-length move used only as a timer: a 0.3 s delay plus a 0.3 s run before
            // HideUpdate removes the object. The item itself is credited right away.
            mymove = transform.DOBlendableLocalMoveBy(new Vector3(), 0.3f).SetDelay(0.3f);

            CollectItem();
        }


        void NormalUpdate()
        {
            if (mymove!=null)
            {
                if (mymove.IsPlaying())
                {
                }
                else
                {
                    float heroDist = (transform.position - triggerObj.transform.position).magnitude;
                    // Within 2 units the reward counts as arrived: it plays the effect, credits
                    // the item and removes itself.
                    if (heroDist > 2)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, triggerObj.transform.position + new Vector3(0, 1.5f, 0), flyspeed * Time.deltaTime);

                        // The scale follows the distance ratio. With startlenth 2 and distance 3
                        // the scale is 0.5 * 3 / 2 = 0.75; distance 5 would give 1.25, which is
                        // capped at 1.
                        float scale = 0.5f * heroDist / startlenth;
                        if (scale > 1)
                        {
                            scale = 1;
                        }
                        transform.localScale = new Vector3(scale, scale, scale);

                    }
                    else
                    {
                        if (rewardEffect != null)
                        {
                            GameObject obj = GameObject.Instantiate(rewardEffect);
                            obj.transform.SetParent(triggerObj.transform);
                            obj.transform.position = triggerObj.transform.position + new Vector3(0, 1.5f, 0);
                            GameObject.Destroy(obj, 3);
                        }
                        
                        CollectItem();
                        Destroy(this.gameObject);
                    }
                }
            }
        }

        void NormalTurnOnMode()
        {
            Vector3 direction = transform.position - triggerObj.transform.position;
            startlenth = direction.magnitude;
            direction.Normalize();

            // DOKill stops the toss tween so it cannot blend with the lift.
            transform.DOKill();
            // Lifts the reward 1.5 units and moves it one unit away from the hero over 0.3 s,
            // after a 0.3 s delay. NormalUpdate starts the flight once this stops playing.
            mymove = transform.DOBlendableLocalMoveBy(new Vector3(0, 1.5f, 0)+direction, 0.3f).SetDelay(0.3f);
        }

        public virtual void CollectItem()
        {
            switch (itemtype)
            {
                case ItemType.Gold:
                    GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, rewardValue);
                    TrackingManager.GetIns().GetGold(rewardValue, "kill_monster");
                    AutoGameControl.GetIns().uigame.RefreshGold();
                    break;
                case ItemType.Gem:
                    GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, rewardValue);
                    TrackingManager.GetIns().GetGem(rewardValue, "kill_monster");
                    AutoGameControl.GetIns().uigame.RefreshGold();
                    break;
                case ItemType.Life:
                    DamageData d = new DamageData();
                    // Life heals by passing a negative damage value through the hero's normal
                    // damage path.
                    d.damagevalue = -rewardValue;
                    d.damageRate = 1;
                    d.isCrit = false;
                    d.damageVector = new Vector3();
                    AutoGameControl.GetIns().currectHero.BeAttack(d);
                    break;
                case ItemType.Exp:
                    AutoGameControl.GetIns().uigame.heroBar.AddExp(rewardValue);
                    break;
                // Gun and unlisted types credit nothing.
                case ItemType.Gun:
                    break;
                default:
                    break;
            }
        }
    }
}
