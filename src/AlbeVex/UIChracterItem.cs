using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// One row of the character sheet: an attribute's name and value.
    /// </summary>
    public class UIChracterItem : MonoBehaviour
    {
        public Text nametext;
        public Text valuetext;

        public void SetInfo(string name, string value)
        {
            nametext.text = name;
            valuetext.text = value;
        }
    }
}
