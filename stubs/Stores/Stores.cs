// Stand-in for the billing package's store namespaces Stores and Stores.Purchasing. The scripts import
// both and name nothing in them, so each holds only an internal marker type that makes the namespace exist.
namespace Stores
{
	static class NamespaceMarker { }
}

namespace Stores.Purchasing
{
	static class NamespaceMarker { }
}
