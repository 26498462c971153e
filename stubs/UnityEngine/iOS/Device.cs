// Stand-in for UnityEngine.iOS: the scripts only import the namespace and name nothing in it; this
// player is not an iOS device.
namespace UnityEngine.iOS
{
	static class Placeholder { }
}
