// Stand-in for the Discord rich-presence support (namespace DiscordPresenceSupport). The scripts import
// the namespace and call nothing in it, so it holds only an internal marker type that makes the namespace
// exist; nothing is sent to Discord.
namespace DiscordPresenceSupport
{
	static class NamespaceMarker { }
}
