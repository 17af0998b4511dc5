// Stand-in for the platform's context in which new files are made in a project.

namespace JetBrains.DocumentManagers.Transactions
{
  public interface IFileCreationContext
  {
  }
}
