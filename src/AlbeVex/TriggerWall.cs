using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// An area of a room prefab (MapModule) whose scenery is set off when the hero reaches it.
    /// ActionCreater covers it with an ActionWallTrigger collider of GetSize().
    /// </summary>
    public class TriggerWall : MonoBehaviour
    {
        /// <summary>
        /// Size of the area's trigger box in local units (x, height, z).
        /// </summary>
        public Vector3 size = new Vector3(4f, 2f, 4f);

        /// <summary>
        /// Scenery set off by this area; when empty, every TriggerBase on this object and its
        /// children.
        /// </summary>
        public TriggerBase[] triggerlist;

        public Vector3 GetSize()
        {
            return Vector3.Scale(size, transform.lossyScale);
        }

        /// <summary>
        /// Sets off each scenery piece once; collider is the hero that walked in.
        /// </summary>
        public void TriggerTurnOn(GameObject collider)
        {
            List<TriggerBase> list = new List<TriggerBase>();
            if (triggerlist != null && triggerlist.Length > 0)
            {
                list.AddRange(triggerlist);
            }
            else
            {
                list.AddRange(GetComponentsInChildren<TriggerBase>(true));
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].Trigger(collider);
                }
            }
        }
    }
}
