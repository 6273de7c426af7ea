// Stand-in for MiniJSON (and the copy the Facebook SDK ships as Facebook.MiniJSON): the game only
// imports these namespaces and calls nothing in them. A namespace reaches another assembly only
// through a type, so each holds one empty internal marker.
namespace MiniJSON
{
	internal static class NamespaceMarker {}
}

namespace Facebook.MiniJSON
{
	internal static class NamespaceMarker {}
}
