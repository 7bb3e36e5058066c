// Stand-in for the Microsoft.Xna.Framework.Storage namespace, which MonoGame lacks: the code only names it in
// `using` lines. A namespace exists for a referencing assembly only while a type stands in it.
namespace Microsoft.Xna.Framework.Storage
{
    internal static class StorageNamespace { }
}
