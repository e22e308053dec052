/*
 * Finds the room name lists for a numbered room group and loads room prefabs from that group's
 * folder. GetIns writes the folder into the loaded asset's component, and both GetMapRoom
 * overloads depend on that folder.
 */
using UnityEngine;

public class MapRoomConfig : MonoBehaviour
{
    public string sceneName;
    public string[] tutorialRoom;
    public string[] smallFightRoom;
    public string[] midFightRoom;
    public string[] bigFightRoom;
    public string[] trapRoom;

    public string[] chestRoom;
    public string[] bossRoom;

    [HideInInspector]
    public string folder;

    public static MapRoomConfig GetIns(int index)
    {
        GameObject go = Resources.Load("prefeb/map/AutoCubeConfig/MapRoomConfig_" + index) as GameObject;
        if (go != null)
        {
            // For index 2, the folder becomes "Room/grouproom2/", and GetMapRoom then loads paths
            // such as "Room/grouproom2/" plus the room name.
            go.GetComponent<MapRoomConfig>().folder = "Room/grouproom" + index + "/";
            return go.GetComponent<MapRoomConfig>();
        }

        return null;
    }

    public GameObject GetMapRoom(string roomname)
    {
        return Resources.Load(folder + roomname) as GameObject;
    }

    public GameObject GetMapRoom(string roomname, int lv)
    {
        GameObject go;
        go = Resources.Load(folder + roomname + "_"+lv) as GameObject;
        // If the exact level variant is missing, a level below 1 tries suffixes 1, 2 and 3, and
        // any other level tries 3, 2 and 1. The first one found is kept. For example, a missing
        // level 5 falls back to _3, then _2, then _1. If none exists, the method returns null.
        if (go == null)
        {
            if (lv < 1)
            {
                for (int i = 1; i < 4; i++)
                {
                    go = Resources.Load(folder + roomname + "_" + i) as GameObject;
                    if(go != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int i = 3; i > 0; i--)
                {
                    go = Resources.Load(folder + roomname + "_" + i) as GameObject;
                    if (go != null)
                    {
                        break;
                    }
                }
            }
            
        }
        return go;
    }
}
