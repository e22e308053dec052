using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The hero's after-image trail (a visual effect). Hero switches it on for a while with
    /// ShowAfterEffect; the trail itself is only drawn by the renderer.
    /// </summary>
    public class AfterImageEffects : MonoBehaviour
    {
        public bool _OpenAfterImage;
    }
}
