using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Base of breakable room props that are not actors (Barrel, FlowerCannon). Each subclass
    /// keeps its own life and takes hits through its BeAttack(DamageData) message.
    /// </summary>
    public class MapObj : MonoBehaviour
    {
    }
}
