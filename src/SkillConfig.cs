/*
 * Caches the skill config component on first use and hands out skill prefabs by array index.
 */
using UnityEngine;

public class SkillConfig : MonoBehaviour
{
    public GameObject[] skillList;
    public string[] skillNameList;

    public static SkillConfig g_skill = null;
    public static SkillConfig GetIns()
    {
        if (g_skill == null)
        {
            g_skill = (Resources.Load("prefeb/config/SkillConfig") as GameObject).GetComponent<SkillConfig>();
        }
        return g_skill;
    }

    public int GetRandomSkillID()
    {
        // Returns a value from 0 to Length - 1. An empty list gives 0, which GetSkillByID turns
        // into null.
        return UnityEngine.Random.Range(0, skillList.Length);
    }

    public GameObject GetSkillByID(int skillid)
    {
        if (skillid >= 0 && skillid < skillList.Length)
        {
            return skillList[skillid];
        }
        return null;
    }
}
