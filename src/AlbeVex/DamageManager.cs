using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Turns an outgoing hit (AttackData) into the damage its targets take. Created on first use
    /// and kept across scene loads.
    /// </summary>
    public class DamageManager : MonoBehaviour
    {
        static DamageManager g_ins = null;

        public static DamageManager GetIns()
        {
            if (g_ins == null)
            {
                GameObject go = new GameObject("DamageManager");
                DontDestroyOnLoad(go);
                g_ins = go.AddComponent<DamageManager>();
            }
            return g_ins;
        }

        /// <summary>
        /// Applies the hit to data.beAttacker, or, when no target is named and range is above 0,
        /// to every actor hostile to data.attackLayer within range of data.attackPos. Damage is
        /// damageValue × damageRate; with chance cri the hit is critical and multiplied by
        /// 1 + cridmg. Each target receives the DamageData through its BeAttack (actors and
        /// destructible props), which applies its own defence and dodge.
        /// </summary>
        public void AddDamage(AttackData data)
        {
            if (data == null)
            {
                return;
            }
            if (data.beAttacker != null)
            {
                ApplyDamage(data, data.beAttacker);
                return;
            }
            if (data.range > 0)
            {
                List<GameObject> hitlist = new List<GameObject>();
                Collider[] colliders = Physics.OverlapSphere(data.attackPos, data.range, GetLayerMask(data.attackLayer));
                foreach (Collider c in colliders)
                {
                    GameObject obj = c.gameObject;
                    if (obj == data.attacker || hitlist.Contains(obj))
                    {
                        continue;
                    }
                    hitlist.Add(obj);
                }
                foreach (GameObject obj in hitlist)
                {
                    AttackData one = new AttackData();
                    one.attacker = data.attacker;
                    one.attackLayer = data.attackLayer;
                    one.beAttacker = obj;
                    one.attackPos = data.attackPos;
                    one.damageValue = data.damageValue;
                    one.damageRate = data.damageRate;
                    one.cri = data.cri;
                    one.cridmg = data.cridmg;
                    one.range = 0;
                    one.attackVector = obj.transform.position - data.attackPos;
                    one.damageObj = data.damageObj;
                    ApplyDamage(one, obj);
                }
            }
        }

        void ApplyDamage(AttackData data, GameObject target)
        {
            if (target == null)
            {
                return;
            }
            // A hit on a child collider (model part) goes to the actor that owns it.
            ActorBase actor = target.GetComponent<ActorBase>();
            if (actor == null)
            {
                actor = target.GetComponentInParent<ActorBase>();
                if (actor != null)
                {
                    target = actor.gameObject;
                }
            }
            if (actor != null && actor.isDead)
            {
                return;
            }
            DamageData dmg = new DamageData();
            dmg.damagevalue = data.damageValue;
            dmg.damageRate = data.damageRate;
            dmg.isCrit = false;
            if (data.cri > 0 && Random.Range(0f, 1f) < data.cri)
            {
                dmg.isCrit = true;
                dmg.damageRate *= 1 + data.cridmg;
            }
            dmg.damageVector = data.attackVector;
            if (data.damageObj != null)
            {
                data.damageObj.ShowHit(target);
            }
            target.SendMessage("BeAttack", dmg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Layers an attack from the given layer may hurt: hero side hits monsters and dynamic
        /// props, monster side hits heroes and props, props hit everything.
        /// </summary>
        public int GetLayerMask(int attackLayer)
        {
            int mask = 0;
            if (IsLayer(attackLayer, "Hero") || IsLayer(attackLayer, "Vir_hero") || IsLayer(attackLayer, "Bullet_Hero"))
            {
                mask |= LayerBit("Monster") | LayerBit("FlyMonster") | LayerBit("Map_dynamic");
            }
            else if (IsLayer(attackLayer, "Monster") || IsLayer(attackLayer, "FlyMonster") || IsLayer(attackLayer, "Bullet_Monstor") || IsLayer(attackLayer, "Slash_Monster"))
            {
                mask |= LayerBit("Hero") | LayerBit("Map_dynamic");
            }
            else
            {
                mask |= LayerBit("Monster") | LayerBit("FlyMonster") | LayerBit("Hero") | LayerBit("Map_dynamic");
            }
            return mask;
        }

        static bool IsLayer(int layer, string name)
        {
            int l = LayerMask.NameToLayer(name);
            return l >= 0 && l == layer;
        }

        static int LayerBit(string name)
        {
            int l = LayerMask.NameToLayer(name);
            return l >= 0 ? 1 << l : 0;
        }
    }
}
