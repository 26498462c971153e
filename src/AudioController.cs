using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Music and sound control on the "AudioController" object. Nothing is played here: it keeps
	/// the state that is set.
	/// </summary>
	public class AudioController : MonoBehaviour
	{
		public enum SoundToPlay
		{
			MENU_BACKGROUND,
			MATCH_BACKGROUND
		}

		static AudioController instance;

		bool musicOn = true;
		SoundToPlay backgroundMusic = SoundToPlay.MENU_BACKGROUND;

		/// <summary>
		/// The component on the "AudioController" object, added there if missing.
		/// </summary>
		public static AudioController Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject audioObject = GameObject.Find("AudioController");
					if (audioObject == null)
					{
						audioObject = new GameObject("AudioController");
					}
					instance = audioObject.GetComponent<AudioController>();
					if (instance == null)
					{
						instance = audioObject.AddComponent<AudioController>();
					}
				}
				return instance;
			}
		}

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		/// <summary>
		/// Turns the music on or off (off while an advert plays).
		/// </summary>
		public void changeVolume(bool on)
		{
			musicOn = on;
		}

		public void LoadBackgroundMusic(SoundToPlay sound)
		{
			backgroundMusic = sound;
			musicOn = PlayerPrefs.GetInt("Music") == 1;
		}
	}
}
