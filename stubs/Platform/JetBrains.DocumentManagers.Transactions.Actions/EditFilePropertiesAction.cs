// Stand-in for the platform's transaction action that edits a project file's properties: the edit runs on the
// file's properties when the action executes.
using System;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class EditFilePropertiesAction
  {
    private readonly Action<IProjectFileProperties> myEditPropertiesAction;

    public EditFilePropertiesAction(IProjectFile projectFile, Action<IProjectFileProperties> editPropertiesAction, IShellLocks locks)
    {
      ProjectFile = projectFile;
      myEditPropertiesAction = editPropertiesAction;
      Locks = locks;
    }

    public IProjectFile ProjectFile { get; }
    protected IShellLocks Locks { get; }

    public virtual void Execute() => myEditPropertiesAction(ProjectFile.Properties);

    public virtual void Prepare()
    {
    }

    public virtual void Commit()
    {
    }
  }
}
