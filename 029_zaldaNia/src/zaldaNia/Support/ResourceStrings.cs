namespace zaldaNia
{
  /// <summary>
  /// The library's texts (undo names, messages), as the hidden resource store holds them.
  /// </summary>
  internal static class ResourceStrings
  {
    internal static string GetString(string key)
    {
      return global::Resources.GetString(key);
    }
  }
}
