// Stand-in for DOTween (DG.Tweening), the Spine runtime (Spine, Spine.Unity) and the HUTILITY and HINPUT libraries: src/ only names these namespaces in using lines.
namespace DG.Tweening
{
	// Only using lines name this namespace; C# needs a type in it for them to compile.
	internal static class Placeholder { }
}

namespace Spine
{
	// Only using lines name this namespace; C# needs a type in it for them to compile.
	internal static class Placeholder { }
}

namespace Spine.Unity
{
	// Only using lines name this namespace; C# needs a type in it for them to compile.
	internal static class Placeholder { }
}

namespace HUTILITY
{
	// Only using lines name this namespace; C# needs a type in it for them to compile.
	internal static class Placeholder { }
}

namespace HINPUT
{
	// Only using lines name this namespace; C# needs a type in it for them to compile.
	internal static class Placeholder { }
}
