/*
 * Exposes an object list filled in the inspector, from a prefab asset that GetIns loads on every
 * call.
 */
using UnityEngine;

public class DynamicConfig : MonoBehaviour
{
    public GameObject[] dynamaicList;
    public static DynamicConfig GetIns()
    {
        return (Resources.Load("prefeb/config/DynamicConfig") as GameObject).GetComponent<DynamicConfig>();
    }
}
