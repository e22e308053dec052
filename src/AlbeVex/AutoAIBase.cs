/*
 * Base for auto-controlled units. In Start the unit takes its physics layer from its employer
 * hero. FindEnemy then picks the nearest collider within 15 units whose layer is opposed to that
 * one, using the mask from GetLayerMask, and stores it in target for subclasses such as
 * AutoAttack.
 */
using UnityEngine;

namespace AlbeVex { 
public class AutoAIBase : MonoBehaviour
{
    [HideInInspector]
    public GameObject target;
	// Use this for initialization
	void Start ()
    {
        // Copying the employer's BaseLayer puts this unit on the hero's side, which later decides
        // its enemies; this needs an AutoBase whose employer carries a Hero.
        this.gameObject.layer = this.GetComponent<AutoBase>().employer.GetComponent<Hero>().BaseLayer;
    }

    public void FindEnemy()
    {
        // Clearing target first means it stays null when nothing is in range.
        target = null;
        Collider[] colliders = Physics.OverlapSphere(this.transform.position, 15, GetLayerMask(this.gameObject.layer));
        for (int i = 0; i < colliders.Length; i++)
        {
            if (target == null)
            {
                target = colliders[i].gameObject;
                    continue;
            }
            // Keeps whichever collider is closest, and on equal distances the earlier one stays;
            // an object with several colliders may be compared more than once.
            if ((target.transform.position - this.transform.position).magnitude >
                (colliders[i].gameObject.transform.position - this.transform.position).magnitude)
                target = colliders[i].gameObject;
        }
    }

    //取出谁需要检测碰撞 根据要求返回layermask
    public int GetLayerMask(int attackLayer)
    {
        // A layer not listed below leaves the mask at 0, so OverlapSphere finds nothing and target
        // stays null.
        int layermask = 0;
        if (attackLayer == LayerMask.NameToLayer("Hero"))
        {
            layermask |= 1 << LayerMask.NameToLayer("Monster");
                layermask |= 1 << LayerMask.NameToLayer("FlyMonster");
        }
            else if (attackLayer == LayerMask.NameToLayer("Monster") || attackLayer == LayerMask.NameToLayer("FlyMonster"))
        {
            layermask |= 1 << LayerMask.NameToLayer("Hero");
                layermask |= 1 << LayerMask.NameToLayer("Map_dynamic");
        }
            else if (attackLayer == LayerMask.NameToLayer("Map_dynamic"))
        {
            // Map_dynamic objects look for every listed layer, including their own.
            layermask |= 1 << LayerMask.NameToLayer("Monster");
            layermask |= 1 << LayerMask.NameToLayer("Hero");
                layermask |= 1 << LayerMask.NameToLayer("FlyMonster");
                layermask |= 1 << LayerMask.NameToLayer("Map_dynamic");
        }
        return layermask;
    }
}
}
