// Stand-in for the platform's parameters of a file made in a project.

namespace JetBrains.DocumentManagers.Transactions
{
  public class FileCreationParameters
  {
  }
}
