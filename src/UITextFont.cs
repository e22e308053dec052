using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Same font swap as UIText, but the text itself is not changed.
/// </summary>
public class UITextFont : MonoBehaviour
{
    private void Awake()
    {
        Text t = GetComponent<Text>();
        if (t != null)
        {
            Font textfont = TextConfig.GetIns().GetFont(t.font);
            t.font = textfont;
        }
    } 
}
