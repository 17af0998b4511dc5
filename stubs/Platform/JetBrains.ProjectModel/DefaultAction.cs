// Stand-in for the platform's choice of what a transaction does when it ends without being told.
namespace JetBrains.ProjectModel
{
  public enum DefaultAction
  {
    Commit,
    Rollback,
    None
  }
}
