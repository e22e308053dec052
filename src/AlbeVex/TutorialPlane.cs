using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The tutorial stations of a tutorial room (MapModule). InitTutorialTrigger builds one
    /// AutoTutorialTrigger box per step under the room's tutorial node; ActionCreater shows only
    /// the first remaining station, so the steps play in the listed order.
    /// </summary>
    public class TutorialPlane : MonoBehaviour
    {
        /// <summary>
        /// The steps, in play order.
        /// </summary>
        public TutorialStep[] steps = new TutorialStep[0];

        /// <summary>
        /// Where each station stands; a missing entry uses this object's position.
        /// </summary>
        public Transform[] points = new Transform[0];

        /// <summary>
        /// Dialogue object handed to each station (a DialogueConfig; may be missing).
        /// </summary>
        public GameObject[] dialogues = new GameObject[0];

        /// <summary>
        /// Size of each station's trigger box (x, height, z).
        /// </summary>
        public Vector3 triggerSize = new Vector3(4f, 2f, 4f);

        public void InitTutorialTrigger(ActionCreater creater)
        {
            Transform root = creater.GetTutorialTriggerTrans();
            for (int i = 0; i < steps.Length; i++)
            {
                GameObject station = new GameObject("tutorialTrigger" + i);
                station.layer = LayerMask.NameToLayer("Trigger");
                BoxCollider box = station.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = Vector3.zero;
                box.size = triggerSize;
                AutoTutorialTrigger att = station.AddComponent<AutoTutorialTrigger>();
                att.tstep = steps[i];
                att.dialogue = (dialogues != null && i < dialogues.Length) ? dialogues[i] : null;
                att.actioninfor = creater;
                station.transform.SetParent(root, false);
                Transform point = (points != null && i < points.Length && points[i] != null) ? points[i] : transform;
                station.transform.position = point.position;
                station.transform.rotation = point.rotation;
                // Later stations wait hidden; ActionCreater shows the first one left each frame.
                if (i > 0)
                {
                    station.SetActive(false);
                }
            }
        }
    }
}
