// Stand-in for the platform's transaction action that adds a file to a project folder: the file is put into the
// folder's model when the action executes, and the host's own action commits it to the project.
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class AddFileAction
  {
    public AddFileAction(IProjectFolder parentFolder, VirtualFileSystemPath location, FileCreationParameters parameters)
    {
      ParentFolder = parentFolder;
      Location = location;
      Parameters = parameters;
    }

    public IProjectFolder ParentFolder { get; }
    public VirtualFileSystemPath Location { get; }
    public FileCreationParameters Parameters { get; }
    public IProject Project => ParentFolder.GetProject();
    protected IShellLocks Locks => Project.GetComponent<IShellLocks>();

    /// <summary>The file that the action put into the folder; null before it executes.</summary>
    public IProjectFile AddedFile { get; private set; }

    /// <summary>Puts the file into its folder in the model.</summary>
    public virtual void Execute()
    {
      AddedFile = new ProjectFileImpl(ParentFolder, Location);
      ParentFolder.Add(AddedFile);
    }

    public virtual void Prepare()
    {
    }

    public virtual void Commit() => DoCommit();

    protected virtual void DoCommit()
    {
    }
  }
}
