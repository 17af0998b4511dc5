/*
 * Commits file property edits by sending only the file's build action to the editor interop.
 * Commit reads the file's current build action and passes it to SetBuildAction along with a search
 * descriptor for the file. No other property is forwarded.
 */
namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  using System;
  using JetBrains.Application.Threading;
  using JetBrains.DocumentManagers.Transactions.Actions;
  using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Properties;
  using JetBrains.ProjectModel.Search;

  public class VsEditFilePropertiesAction : EditFilePropertiesAction
  {
    private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsEditFilePropertiesAction(IProjectFile projectFile, Action<IProjectFileProperties> editPropertiesAction, IShellLocks locks,
        IVsProjectModelEditorInterop projectModelEditorInterop)
        : base(projectFile, editPropertiesAction, locks)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      // The build action is read for whichever target framework GetRandomTargetFrameworkId
      // returns. In a multi-targeted project, the value sent therefore reflects that one framework
      // only.
      var buildAction = ProjectFile.Properties.GetBuildAction(ProjectFile.GetProject().GetRandomTargetFrameworkId());
      var projectFileSearchDescriptor = ProjectFile.ToProjectFileSearchDescriptor();
      myProjectModelEditorInterop.SetBuildAction(projectFileSearchDescriptor, buildAction);
    }
  }
}
