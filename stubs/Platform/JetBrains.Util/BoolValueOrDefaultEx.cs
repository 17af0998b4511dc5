// Stand-in for the platform's preferences read as values that may be unset: a preference kept here as a plain bool is
// always set, and its value is its own.
namespace JetBrains.Util
{
  public static class BoolValueOrDefaultEx
  {
    public static bool GetValueOrDefault(this bool value) => value;

    public static bool GetValueOrDefault(this bool value, bool defaultValue) => value;
  }
}
