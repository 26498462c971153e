// Stand-in for UnityEngine.Protobuf: the scripts only import the namespace and name nothing in it.
namespace UnityEngine.Protobuf
{
	static class Placeholder { }
}
