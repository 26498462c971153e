// Stand-in for the engine's AudioSource and AudioListener: no sound is made; a source keeps its clip.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour { }
}
