namespace _Core
{
  /// <summary>
  /// FlagsHelper provides helper methods for bitwise manipulation of
  /// fields with enumerated flag values.
  /// </summary>
  public static class FlagsHelper
  {
    /// <summary>
    /// Tests whether one or more flags are set in an enumerated type.
    /// Returns true if flag is set in flags.
    /// </summary>
    public static bool IsSet<T>(T flags, T flag) where T : struct
    {
      int flagsValue = (int)(object)flags;
      int flagValue = (int)(object)flag;

      return (flagsValue & flagValue) != 0;
    }

    /// <summary>
    /// Sets a flag in an enumerated type.
    /// </summary>
    public static void Set<T>(ref T flags, T flag) where T : struct
    {
      int flagsValue = (int)(object)flags;
      int flagValue = (int)(object)flag;

      flags = (T)(object)(flagsValue | flagValue);
    }

    /// <summary>
    /// Clears a flag in an enumerated type.
    /// </summary>
    public static void Unset<T>(ref T flags, T flag) where T : struct
    {
      int flagsValue = (int)(object)flags;
      int flagValue = (int)(object)flag;

      flags = (T)(object)(flagsValue & ~flagValue);
    }
  }
}
