// Stand-in for the IDE's scopes of a text search in the host's find dialog.
namespace JetBrains.IDE.TextSearch
{
  public enum TextSearchScope
  {
    Local,
    Document,
    OpenDocuments,
    Project,
    Solution,
    WorkingDirectory
  }
}
