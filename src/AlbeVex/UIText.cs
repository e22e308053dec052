/*
 * On wake, replaces the Text content with the configured text for textid and swaps its font
 * through TextConfig; without a Text it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AlbeVex
{
    public class UIText : MonoBehaviour
    {
        public int textid;
       
        private void Awake()
        {
            Text t = GetComponent<Text>();
            if (t != null)
            {
                t.text = TextConfig.GetIns().GetText(textid);
                t.font = TextConfig.GetIns().GetFont(t.font);
            }
        }
    }
}
