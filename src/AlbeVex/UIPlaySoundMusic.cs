/*
 * Plays awakesound once in Start when one is assigned, and forwards PlaySound and PlayMusic calls
 * to the GameSound singleton.
 */
using UnityEngine;
namespace AlbeVex
{
    public class UIPlaySoundMusic : MonoBehaviour
    {
        public AudioClip awakesound;
        void Awake()
        {
        }
        void Start()
        {
            if(awakesound!=null)
                GameSound.GetIns().PlaySound(awakesound);
        }
        public void PlaySound(AudioClip sd)
        {
            GameSound.GetIns().PlaySound(sd);
        }
        public void PlayMusic(AudioClip msc)
        {
            GameSound.GetIns().PlayMusic(msc);
        }
    }
}
