/*
 * Loads the monster config prefab on each call, and each GetMonster call loads that entry's prefab
 * by its id string.
 */
using UnityEngine;

public class MonsterConfig : MonoBehaviour
{
    public string[] monsterIdList;
    public int monsterGroupSize = 5;

    public static MonsterConfig GetIns()
    {
        return (Resources.Load("prefeb/config/MonsterConfig") as GameObject).GetComponent<MonsterConfig>();
    }

    public GameObject GetMonster(int index)
    {
        return Resources.Load("prefeb/monster/" + monsterIdList[index]) as GameObject;
    }
}
