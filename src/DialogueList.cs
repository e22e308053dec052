/*
 * Holds an array of dialogue objects set in the inspector.
 */
using UnityEngine;

public class DialogueList : MonoBehaviour
{
    public GameObject[] dialoguelist;
}
