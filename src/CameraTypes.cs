namespace cyberio
{
	/// <summary>
	/// The match cameras; the pitch hoardings count an advert as seen only from the TV camera.
	/// </summary>
	public enum CameraTypes
	{
		TV_CAM
	}
}
