/*
 * Plain data holders passed between combat, buff, effect and UI code. Only GunDes derives a value,
 * by joining its name and its value text.
 */
using UnityEngine;
using SimpleJSON;

namespace AlbeVex
{
    public class AttackData
    {
        public GameObject attacker;
        public int attackLayer;
        public GameObject beAttacker;
        public Vector3 attackPos;
        public float damageValue;
        public float damageRate;
        public float cri;
        public float cridmg;
        public float range;

        public Vector3 attackVector;
        public DamageBase damageObj;
    }
    public class ActorBuff
    {
        public GameObject damageobj;
        public AddType addtype;
        public AttType atttype;
        public float value;
        public float buffTime;
        public GameObject effect;
    }
    public struct ColorEffectData
    {
        public float flashTime;
        public float range;
        /// <summary>
        /// Sets both fields, as a struct constructor must.
        /// </summary>
        public ColorEffectData(float ft, float r)
        {
            flashTime = ft;
            range = r;
        }
    }
    public class MonsterPowerDef
    {
        /// <summary>
        /// Shared static tuning values that any code can read or change.
        /// </summary>
        public static float powerbase = 1f;
        public static float poweradd = 1f;
        public static float maxdes = 5f;
    }
    public struct GunDes
    {
        public string name;
        public string valuestr;
        public float valuef;
        public float maxvalue;
        /// <summary>
        /// Formats as name, colon, value: a name Damage with valuestr 30 gives "Damage : 30".
        /// </summary>
        public string Des
        {
            get
            {
                return name + " : " + valuestr;
            }
        }
    }
    public class AttDes
    {
        public AttType att;
        public float value;
        public string namestr;
        public string valuestr;
    }
}
