/*
 * IFileCreationContext that holds one get-only UseSelection flag, set once by the constructor.
 */
using JetBrains.DocumentManagers.Transactions;

namespace JetBrains.Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  public class FileCreationContext : IFileCreationContext
  {
    public bool UseSelection { get; }

    public FileCreationContext(bool useSelection)
    {
      UseSelection = useSelection;
    }
  }
}
