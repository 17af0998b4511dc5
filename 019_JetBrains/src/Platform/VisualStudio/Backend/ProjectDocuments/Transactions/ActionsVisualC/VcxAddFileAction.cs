/*
 * Adds a file to a Visual C++ project by passing its location to the editor interop at commit
 * time. Afterwards, the project is refreshed in the solution explorer, but only when the added
 * file is valid and the project is in show-all-files mode. The selection flag is read only when
 * the context is the concrete FileCreationContext; any other context type, or a null one, gives
 * false.
 */
using JetBrains.Annotations;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using Platform.VisualStudio.Protocol.BackToFront.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxAddFileAction : AddFileAction
  {
    [NotNull] private readonly IFileCreationContext myContext;
    [NotNull] private readonly ISolutionExplorer mySolutionExplorer;
    [NotNull] private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxAddFileAction([NotNull] IProjectFolder parentFolder, FileSystemPath location,
      FileCreationParameters parameters, [NotNull] IFileCreationContext context,
      [NotNull] ISolutionExplorer solutionExplorer,
      [NotNull] IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(parentFolder, location, parameters)
    {
      myContext = context;
      mySolutionExplorer = solutionExplorer;
      myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    protected override void DoCommit()
    {
      var useSelection = (myContext as FileCreationContext)?.UseSelection ?? false;
      myVcxProjectModelEditorInterop.AddFile(Project.ToProjectSearchDescriptor(), Location, useSelection);

      // Both the validity and show-all-files conditions must hold; the shared helper then
      // re-checks the item under its own read lock before refreshing.
      if (AddedFile.IsValid() && myVcxProjectModelEditorInterop.IsShowAllFiles(Project.ToProjectSearchDescriptor()))
      {
        VcxActionUtil.RefreshProjectInSolutionExplorer(Locks, mySolutionExplorer, AddedFile, myVcxProjectModelEditorInterop);
      }
    }
  }
}
