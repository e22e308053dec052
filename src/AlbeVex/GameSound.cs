using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Game-wide music and sound player. Created once from the prefab prefeb/config/GameSound and
    /// kept across scenes; one looping source plays the background music (chosen per scene by
    /// UIGamePlay.MusicInit, the boss bar and UIPlaySoundMusic) and another plays interface and
    /// game sounds over it.
    /// </summary>
    public class GameSound : MonoBehaviour
    {
        private static GameSound g_gamesound = null;

        /// <summary>Music of the hub (scene "archor").</summary>
        public AudioClip headbgm;
        /// <summary>Battle music per map group (AutoMapConfig.GetGroup(), 0..4).</summary>
        public AudioClip[] groupbgm;
        /// <summary>Music once a boss appears.</summary>
        public AudioClip bossbgm;

        private AudioSource m_music;
        private AudioSource m_sound;

        public static GameSound GetIns()
        {
            if (g_gamesound == null)
            {
                g_gamesound = Instantiate(Resources.Load("prefeb/config/GameSound") as GameObject).GetComponent<GameSound>();
            }
            return g_gamesound;
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            m_music = gameObject.AddComponent<AudioSource>();
            m_music.loop = true;
            m_sound = gameObject.AddComponent<AudioSource>();
        }

        /// <summary>
        /// Switches the background music (a missing clip silences it). The clip already playing
        /// goes on without restarting, so reloading a scene with the same music does not cut it.
        /// </summary>
        public void PlayMusic(AudioClip clip)
        {
            if (m_music.clip == clip && m_music.isPlaying)
            {
                return;
            }
            m_music.clip = clip;
            m_music.Play();
        }

        /// <summary>Plays a sound once over the music; a missing clip plays nothing.</summary>
        public void PlaySound(AudioClip clip)
        {
            if (clip != null)
            {
                m_sound.PlayOneShot(clip);
            }
        }
    }
}
