// Stand-in for the Microsoft.Xna.Framework.Net namespace, which MonoGame lacks: the code only names it in
// a `using` line. A namespace exists for a referencing assembly only while a type stands in it.
namespace Microsoft.Xna.Framework.Net
{
    internal static class NetNamespace { }
}
