// Stand-in for Unity's engine (UnityEngine.UI): the namespace only; the game imports it once and uses no type from it.
namespace UnityEngine.UI
{
	// Not public: it only makes the namespace exist in the assembly, so `using UnityEngine.UI;` compiles
	// while the game's own global class Text stays the only Text in sight.
	internal static class NamespaceMarker
	{
	}
}
