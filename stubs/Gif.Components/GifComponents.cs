// Stand-in for the Gif.Components gif coder library. The scripts import the namespace and name nothing in
// it, so it holds only an internal marker type that makes the namespace exist; nothing is decoded.
namespace Gif.Components
{
	static class NamespaceMarker { }
}
