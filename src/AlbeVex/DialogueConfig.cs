/*
 * Holds one dialogue's speakers, icons and lines. A short dialogue counts as at most one line,
 * however many entries the arrays hold.
 */
using UnityEngine;

namespace AlbeVex
{
    public class DialogueConfig : MonoBehaviour
    {
        public bool isShortDialogue;
        public DialogueSide[] side;
        public Sprite[] icons;
        public string[] dialogues;
        public int GetDialogueSize()
        {
            if (isShortDialogue)
            {
                if (side.Length > 0)
                {
                    return 1;
                }
                return 0;
            }
            return side.Length;
        }
    }
}
