// Stand-in for outside libraries that the game names only in `using` directives: JsonFx (JSON library),
// FancyScrollView (scroll view asset), Colorful (image effects asset) and Unity's Standard Assets image
// effects (Blur, the target of an alias). Nothing of them is used. A namespace only exists in an assembly
// when it holds a type, so each gets an empty marker class in a sub-namespace (a `using` imports no name from it).
namespace JsonFx.StandIn
{
	public static class NamespaceMarker
	{
	}
}

namespace FancyScrollView.StandIn
{
	public static class NamespaceMarker
	{
	}
}

namespace Colorful.StandIn
{
	public static class NamespaceMarker
	{
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : UnityEngine.MonoBehaviour
	{
	}
}
