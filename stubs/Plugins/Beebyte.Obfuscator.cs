// Stand-in for the Beebyte Obfuscator plug-in: the project imports the namespace and uses no member.
// A namespace is seen from another assembly only through a type in it, hence the one internal class.
namespace Beebyte.Obfuscator
{
	internal static class NamespaceMarker { }
}
