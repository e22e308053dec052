/*
 * One-shot trigger that passes layer tl, timecuve and deltetime to TimeManager.ScaleTime, then
 * removes the component.
 */
using UnityEngine;
namespace AlbeVex
    {
    /// <summary>
    /// 设置时间轴流逝快慢(只影响物理轴)
    /// </summary>
    public class TimeScale : MonoBehaviour
    {
        public TimeLayer tl;
        public AnimationCurve timecuve;
        public float deltetime = 0.5f;

        // Use this for initialization
        void Start () {
            TimeManager.GetIns().ScaleTime(deltetime, timecuve, tl);
            Destroy(this);
        }
    }
}
