namespace _Core.Extensions
{
    /// <summary>
    /// Game code imports _Core.Extensions; another assembly only sees a namespace that holds a type.
    /// The extension methods live in _Core (DatabaseExtensions, MapExtensions), where their callers find them.
    /// </summary>
    public static class CoreExtensions
    {
    }
}
