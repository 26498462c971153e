// Stand-in for the engine's ParticleSystem: nothing is drawn; it keeps whether it plays and the main
// module's simulation speed.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		float simulationSpeed = 1f;
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) { isPlaying = true; }
		public void Stop(bool withChildren = true) { isPlaying = false; }

		// As in the engine, the module is a handle: setting a value on a copy sets it on the system.
		public MainModule main { get { return new MainModule(this); } }
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public float simulationSpeed { get { return system.simulationSpeed; } set { system.simulationSpeed = value; } }
		}
	}
}
