/*
 * On wake, swaps a Text component's font through TextConfig and leaves its content unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
public class UITextFont : MonoBehaviour
{
    private void Awake()
    {
        Text t = GetComponent<Text>();
        if (t != null)
        {
            t.font = TextConfig.GetIns().GetFont(t.font);
        }
    } 
}
