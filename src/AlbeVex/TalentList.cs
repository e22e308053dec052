using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace AlbeVex
{
    /// <summary>
    /// Only holds inspector references to images, a text and UITalent entries; it has no behavior
    /// of its own.
    /// </summary>
    public class TalentList : MonoBehaviour
    {
        public Image lightpic;
        public Text unlocklv;

        public Image lockpic;
        public Image unlockpic;

        public UITalent[] talents;

    }
}
