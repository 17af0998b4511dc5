/*
 * A minimal file creation context holding one flag, UseSelection, which is fixed at construction.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Annotations;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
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
