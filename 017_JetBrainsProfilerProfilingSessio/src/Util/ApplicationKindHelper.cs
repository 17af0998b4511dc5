namespace JetBrains.Profiler.ProfilingSessions.Util
{
  public static class ApplicationKindHelper
  {
    /// <summary>
    /// The kind's name as it is declared.
    /// </summary>
    public static string GetName(ApplicationKind appKind)
    {
      return appKind.ToString();
    }
  }
}
