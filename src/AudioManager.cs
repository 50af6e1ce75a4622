using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Plays the game's sounds by ID through one AudioSource; clip i is Sounds/i.
	/// </summary>
	public class AudioManager
	{
		private static AudioManager m_Instance;
		public static AudioManager Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new AudioManager();
				}
				return m_Instance;
			}
		}

		static AudioManager()
		{
			EngineLoop.OnReset += delegate { m_Instance = null; };
		}

		private AudioSource m_AudioSource;

		public void PlaySoundByID(int soundID, float volume = 1, bool loop = false, bool flag = false, object arg = null)
		{
			// The source's object goes with the scene, so it is made again when needed.
			if (m_AudioSource == null)
			{
				m_AudioSource = new GameObject("AudioManager").AddComponent<AudioSource>();
			}

			m_AudioSource.clip = Resources.Load<AudioClip>("Sounds/" + soundID);
			m_AudioSource.volume = volume;
			m_AudioSource.loop = loop;
			m_AudioSource.Play();
		}
	}
}
