using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Shield raised by the ActorShield skill: an actor with its own life (set by the skill) that
    /// rides on the hero, on the hero's layer, so hits reaching it are taken from the shield. It
    /// breaks when its life runs out and vanishes when its hold time ends.
    /// </summary>
    public class HeroShield : ActorBase
    {
        /// <summary>
        /// Height of the shield above the hero's feet.
        /// </summary>
        public float shieldHeight = 0f;

        /// <summary>
        /// Attaches the shield to the hero for holdTime seconds.
        /// </summary>
        public void ShieldHero(GameObject hero, float holdTime)
        {
            isDead = false;
            transform.SetParent(hero.transform, false);
            transform.localPosition = new Vector3(0, shieldHeight, 0);
            transform.localRotation = Quaternion.identity;
            Hero h = hero.GetComponent<Hero>();
            gameObject.layer = h != null ? h.BaseLayer : hero.layer;
            m_baseLayer = gameObject.layer;
            // A timed destroy also ends a shield whose hero was hidden meanwhile.
            Destroy(gameObject, holdTime);
        }

        public override void Dead(Vector3 vp)
        {
            isDead = true;
            if (deadAnim != null)
            {
                GameObject eff = Instantiate(deadAnim, transform.position, transform.rotation);
                Destroy(eff, 2f);
            }
            Destroy(gameObject);
        }
    }
}
