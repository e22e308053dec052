using System.Collections;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A summoned helper (turret or robot) of a hero. The summoning skill sets its employer, the
    /// point it lands on (loadPos, used by LoadSummon) and its lifetime; when the lifetime ends it
    /// plays its end state (whose DestroyAction removes it) or is removed at once.
    /// </summary>
    public class AutoBase : MonoBehaviour
    {
        [HideInInspector]
        public GameObject employer;
        [HideInInspector]
        public Vector3 loadPos;
        [HideInInspector]
        public float lifetime = 8f;
        /// <summary>
        /// Optional life bar shown over the summon, drained over its lifetime.
        /// </summary>
        public SummonCanvas lifeCanvas;
        /// <summary>
        /// Animator state played when the lifetime ends.
        /// </summary>
        public string endState = "destroy";
        /// <summary>
        /// Time the end state gets before the summon is removed anyway.
        /// </summary>
        public float endTime = 1f;

        void Start()
        {
            if (lifeCanvas != null)
            {
                SummonCanvas canvas = Instantiate<SummonCanvas>(lifeCanvas);
                canvas.SetTarget(gameObject, lifetime);
            }
            StartCoroutine(LifeEnd());
        }

        IEnumerator LifeEnd()
        {
            yield return new WaitForSeconds(lifetime);
            Animator animator = GetComponent<Animator>();
            if (animator != null && !string.IsNullOrEmpty(endState))
            {
                animator.Play(endState);
                Destroy(gameObject, endTime);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
