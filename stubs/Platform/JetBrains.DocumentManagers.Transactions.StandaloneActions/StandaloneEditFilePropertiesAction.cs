// Stand-in for the platform's edit of a file's properties where no host edits the project: the model's properties alone.
using System;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.DocumentManagers.Transactions.StandaloneActions
{
  public class StandaloneEditFilePropertiesAction : EditFilePropertiesAction
  {
    public StandaloneEditFilePropertiesAction(IProjectFile projectFile, Action<IProjectFileProperties> editPropertiesAction, IShellLocks locks)
      : base(projectFile, editPropertiesAction, locks)
    {
    }
  }
}
