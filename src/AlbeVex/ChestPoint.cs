using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Marks a chest place in a room prefab; MapModule.GetChestPointList collects them for
    /// ActionCreater.InitChestsTrigger.
    /// </summary>
    public class ChestPoint : MonoBehaviour
    {
    }
}
