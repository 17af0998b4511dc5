// Stand-in for the platform's choice of how a parsed path's text is kept in memory; paths are alike either way.
namespace JetBrains.Util
{
  public enum FileSystemPathInternStrategy
  {
    Default,
    INTERN,
    DontIntern,
    None,
    GENERAL,
    NonInterned,
    Content
  }
}
