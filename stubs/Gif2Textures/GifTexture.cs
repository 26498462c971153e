// Stand-in for the Gif2Textures gif player: GifTexture (the plugin's component, in the global namespace)
// keeps what is set on it and decodes nothing: once started its GifFrames hold no frames and stay in the
// No_Load state.
using UnityEngine;
using Gif2Textures;

public class GifTexture : MonoBehaviour
{
	public string m_GifFileNameOrUrl;
	public float m_Speed = 1f;
	public GifFrames gifFrames;

	void Start() { gifFrames = new GifFrames(); }
}

namespace Gif2Textures
{
	public class GifFrames
	{
		public enum LoadingState { No_Load, In_Progress, Completed, Failed }

		public LoadingState GetCurrentLoadingState() { return LoadingState.No_Load; }
	}
}
