/*
 * Keeps a process-wide table of default string settings for three fixed keys. GetIns builds the
 * single instance on first use and fills the table through Reset.
 */
using System;
using System.Collections.Generic;

public class FibManager
{
    private static FibManager g_manager = null;

    public const string Dialogue_lenth = "player_dialog_lenth";
    public const string ShootType = "input_joy_shoot";
    public const string LootType = "loot_type";

    public static FibManager GetIns()
    {
        if (g_manager != null)
        {
            return g_manager;
        }
        g_manager = new FibManager();
        g_manager.Reset();
        return g_manager;
    }

    private Dictionary<string, object> m_defaults;
    private bool isInit;

    public void Reset()
    {
        m_defaults = new Dictionary<string, object>();
        m_defaults.Add(Dialogue_lenth, "short");
        m_defaults.Add(ShootType, "aim");
        m_defaults.Add(LootType, "normal");
        try
        {
            // After Reset this flag is true, so GetValue takes its first branch, where an unknown
            // key throws KeyNotFoundException from the dictionary.
            isInit = true;
        }
        catch (Exception)
        {
            isInit = false;
            throw;
        }
    }

    public string GetValue(string key)
    {
        if (isInit)
            return m_defaults[key].ToString();
        else
        {
            if(m_defaults.ContainsKey(key))
            return (string)m_defaults[key];
        }
        return string.Empty;
    }
}
