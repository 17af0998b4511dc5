/*
 * Immutable IFileCreationContext carrying a single UseSelection flag, fixed at construction and
 * read-only afterwards.
 */
using JetBrains.DocumentManagers.Transactions;

namespace Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  public class FileCreationContext : IFileCreationContext
  {
    public FileCreationContext(bool useSelection)
    {
      UseSelection = useSelection;
    }

    public bool UseSelection { get; }
  }
}
