// Stand-in for the iOS keychain plugin (FSG.iOSKeychain.Keychain): it starts empty; a value that is set
// is kept for the life of the process, and an absent key reads as "".
using System.Collections.Generic;

namespace FSG.iOSKeychain
{
	public static class Keychain
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetValue(string key) { return values.TryGetValue(key, out var v) ? v : ""; }
		public static void SetValue(string key, string value) { values[key] = value ?? ""; }
	}
}
