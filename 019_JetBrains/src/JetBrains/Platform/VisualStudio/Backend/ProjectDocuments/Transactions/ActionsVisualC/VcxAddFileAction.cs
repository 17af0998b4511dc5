/*
 * Commits a file added to a C++ project through the frontend project editor. When the added file
 * is valid and the project is in show-all-files mode, a Solution Explorer refresh is queued
 * through VcxActionUtil.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.ActionsVisualC
{
  public class VcxAddFileAction : AddFileAction
  {
    [NotNull] private readonly IFileCreationContext myContext;
    [NotNull] private readonly ISolutionExplorerInterop mySolutionExplorer;
    [NotNull] private readonly IVcxProjectModelEditorInterop myVcxProjectModelEditorInterop;

    public VcxAddFileAction([NotNull] IProjectFolder parentFolder, VirtualFileSystemPath location,
      [NotNull] FileCreationParameters parameters, IFileCreationContext context, ISolutionExplorerInterop solutionExplorer,
      IVcxProjectModelEditorInterop vcxProjectModelEditorInterop)
      : base(parentFolder, location, parameters)
    {
      myContext = context;
      mySolutionExplorer = solutionExplorer;
      myVcxProjectModelEditorInterop = vcxProjectModelEditorInterop;
    }

    protected override void DoCommit()
    {
      // Selection use comes only from a concrete FileCreationContext; a null context, or any other
      // implementation, gives false.
      var useSelection = (this.myContext as FileCreationContext)?.UseSelection ?? false;
      myVcxProjectModelEditorInterop.AddFile(this.Project.ToProjectSearchDescriptor(), Location, useSelection);

      // Because of the && short-circuit, IsShowAllFiles is queried only after the added file
      // proves valid.
      if (AddedFile.IsValid() && myVcxProjectModelEditorInterop.IsShowAllFiles(this.Project.ToProjectSearchDescriptor()))
      {
        VcxActionUtil.RefreshProjectInSolutionExplorer(Locks, mySolutionExplorer, AddedFile, myVcxProjectModelEditorInterop);
      }
    }
  }
}
