using System;

namespace GalriVo.Inverse
{
	public class AudioManager
	{
		public static AudioManager Instance { get; set; }
		public void PlaySoundByID(int soundID, float volume = 1, bool loop = false, bool flag = false, object arg = null)
		{
			throw new NotImplementedException();
		}
	}
}
