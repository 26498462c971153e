// Stand-in for the maker's shared code (namespace CYBERIO_Common), which is not to be had. The scripts
// import the namespace and call nothing from it, so it holds only an internal marker type that makes the
// namespace exist.
namespace CYBERIO_Common
{
	static class NamespaceMarker { }
}
