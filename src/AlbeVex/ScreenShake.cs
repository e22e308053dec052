/*
 * One-shot trigger that asks the hero camera to shake from this object's position with the
 * configured strength, curve and duration.
 */
using UnityEngine;

namespace AlbeVex
    {
    /// <summary>
    /// 镜头震动
    /// </summary>
    public class ScreenShake : MonoBehaviour
    {
        public AnimationCurve curve;
        public float shakeTime = 0.5f;
        public float shakeWight = 1;

        // Use this for initialization
        void Start () {
            AutoGameControl.GetIns().heroCamera.ShakeCamera(this.transform.position, shakeWight, curve, shakeTime);
            // Only the component is removed and the game object stays, so each added ScreenShake
            // causes one shake.
            Destroy(this);
        }
    }
}
