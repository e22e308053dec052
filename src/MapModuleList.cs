/*
 * Looks up a map module list prefab by its numeric suffix and returns the component from the
 * asset, or null when no prefab has that index.
 */
using UnityEngine;

public class MapModuleList : MonoBehaviour
{
    public GameObject[] ActionModuleList;
    public GameObject[] bigFightRoom;
    public GameObject[] midFightRoom;
    public GameObject[] smallFightRoom;
    public GameObject[] trapRoom;

    public GameObject[] chestRoom;
    public GameObject[] bossRoom;

    public static MapModuleList GetIns(int index)
    {
        GameObject go = Resources.Load("prefeb/map/AutoCubeConfig/MapModuleList_"+index) as GameObject;
        if (go != null)
        {
            return go.GetComponent<MapModuleList>();
        }

        return null;
    }
}
