/*
 * Loads one language's text table and swaps fonts to match it. Awake picks a language index, from
 * the test setting or from the system language, then SetLang fills an id-to-string map from the
 * JSON asset at that index. GetText reads that map. GetFont uses the same index to pick the
 * matching font from whichever font array starts with the given base font.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class TextConfig : MonoBehaviour
{
    private static TextConfig g_config = null;
    public bool istest;
    public int testindex;
    public static TextConfig GetIns()
    {
        if (g_config == null)
        {
            g_config = Instantiate(Resources.Load("prefeb/config/TextConfig") as GameObject).GetComponent<TextConfig>();
        }
        return g_config;
    }

    public TextAsset[] txt;

    public Font[] Fornts1;
    public Font[] Fornts2;
    public Font[] Fornts3;
    public Font[] Fornts4;
    public Font[] Fornts5;
    public Font[] Fornts6;
    public Font[] Fornts7;
    public Font[] Fornts8;

    private Dictionary<int, string> textdic;

    private int m_index;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        textdic = new Dictionary<int, string>();
        if (istest)
        {
            m_index = testindex;
        }
        else
        {
            // Simplified Chinese and Chinese map to 1, Traditional Chinese to 2, and Spanish to 3.
            // English and every other language map to 0. This index picks both the text asset and
            // the font column.
            m_index = GetLangIndex();
        }
        SetLang(m_index);
    }

    public int GetLangIndex()
    {
        int index = 0;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                index = 1;
                break;
            case SystemLanguage.ChineseTraditional:
                index = 2;
                break;
            case SystemLanguage.English:
                index = 0;
                break;
            case SystemLanguage.Spanish:
                index = 3;
                break;
            default:
                index = 0;
                break;
        }
        return index;
    }

    public void SetLang(int index)
    {
        textdic.Clear();
        JSONArray js = JSON.Parse(txt[index].text).AsArray;
        for (int i = 0; i < js.Count; i++)
        {
            int id = js[i][0].AsInt;
            if (textdic.ContainsKey(id))
            {
                Debug.Log("text error rename string id!");
            }
            else
            {
                // Double-quote characters are stripped from the node's text. When an id repeats,
                // the first entry is kept and later ones are only logged.
                textdic.Add(id, js[i][1].ToString().Replace("\"", string.Empty));
            }
        }
    }

    public string GetText(string id)
    {
        int index = -1;
        if (int.TryParse(id,out index))
        {
            if (textdic.ContainsKey(index))
            {
                return textdic[index];
            }
        }
        Debug.Log("error text id:" + id);

        return string.Empty;
    }

    public string GetText(int id)
    {
        if (textdic.ContainsKey(id))
        {
            // Turns each literal backslash-n pair stored in the text into a real line break. The
            // string overload above returns text without this step.
            return textdic[id].Replace("\\n","\n");
        }
        Debug.Log("error text id:" + id);
        return string.Empty;
    }

    public Font GetFont(Font basefont)
    {
        // Element 0 of each font array is the base font it replaces. The font at the current
        // language index is returned, and a font that matches no array comes back unchanged.
        if (Fornts1.Length > 0 && Fornts1[0] == basefont)
        {
            return Fornts1[m_index];
        }
        if (Fornts2.Length > 0 && Fornts2[0] == basefont)
        {
            return Fornts2[m_index];
        }

        if (Fornts3.Length > 0 && Fornts3[0] == basefont)
        {
            return Fornts3[m_index];
        }

        if (Fornts4.Length > 0 && Fornts4[0] == basefont)
        {
            return Fornts4[m_index];
        }

        if (Fornts5.Length > 0 && Fornts5[0] == basefont)
        {
            return Fornts5[m_index];
        }
        if (Fornts6.Length > 0 && Fornts6[0] == basefont)
        {
            return Fornts6[m_index];
        }
        if (Fornts7.Length > 0 && Fornts7[0] == basefont)
        {
            return Fornts7[m_index];
        }
        if (Fornts8.Length > 0 && Fornts8[0] == basefont)
        {
            return Fornts8[m_index];
        }
        return basefont;
    }
}
