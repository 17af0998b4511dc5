/*
 * Adjusts how files being made writable are opened in the Visual Studio editor. OpenFiles asks the
 * user to confirm when the file count exceeds a settings threshold. If a document transaction is
 * current, it also excludes the files from saving on commit, and then it defers to the base
 * opening logic. ShouldSkip decides per file: files of web site projects always open and the
 * solution file never does. Any other file opens only if the frontend finds a hierarchy item for
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.ContentModel;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Transactions;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [SolutionComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class VsEnsureWritableToEditorSync : EnsureWritableToEditorSync
  {
    [NotNull] private readonly IProjectModelSynchronizerBackToFrontInterop myProjectModelSynchronizerInterop;
    [NotNull] private readonly IWindowBranding myWindowBranding;
    private readonly VsSolutionDocumentTransactionManager mySolutionDocumentTransactionManager;

    public VsEnsureWritableToEditorSync(
      Lifetime lifetime, [NotNull] IEnsureWritableHandler handler, [NotNull] DocumentSettings documentSettings,
      [NotNull] IEditorManager editorManager, [NotNull] IProjectModelSynchronizerBackToFrontInterop projectModelSynchronizerInterop,
      [NotNull] IShellLocks locks, [NotNull] ISolution solution, [NotNull] IWindowBranding windowBranding,
      [NotNull] IFrameFocusHelper frameFocusHelper, [NotNull] VsSolutionDocumentTransactionManager solutionDocumentTransactionManager)
      : base(lifetime, handler, documentSettings, editorManager, locks, solution, frameFocusHelper)
    {
      myProjectModelSynchronizerInterop = projectModelSynchronizerInterop;
      myWindowBranding = windowBranding;
      mySolutionDocumentTransactionManager = solutionDocumentTransactionManager;
    }

    protected override void OpenFiles(IList<IProjectFile> projectFiles)
    {
      // Opening files inside a content-model fork is a hard assertion failure, not a silent skip.
      ContentModelFork.HardAssertNotForked("Can't open files in forks");

      int threshold = DocumentSettings.GetOpenFilesCountWithoutWarningThreshold(Solution.GetSettingsStore());
      // Strictly greater than: with a threshold of 10, eleven files prompt and ten open without a
      // prompt.
      if (projectFiles.Count > threshold)
      {
        var message = Strings._IsAboutToOpen_FilesToMakeUndoOperation_Text.Format(
          myWindowBranding.ProductDisplayName.NON_LOCALIZABLE(), projectFiles.Count);

        // With cancel allowed, the prompt has three outcomes. Cancel (null) throws
        // OperationCanceledException to abort the whole operation, No returns without opening
        // anything, and Yes continues. Without cancel, only No stops the opening.
        if (DocumentSettings.CanCancelOpenDocumentsForModificationPrompt())
        {
          var result = MessageBox.ShowYesNoCancel(message);
          if (result == null) // cancel
            throw new System.OperationCanceledException();

          if (result == false)
            return;
        }
        else if (!MessageBox.ShowYesNo(message))
          return;
      }

      // do not automatically save files on transaction commit if they were here before
      // to opt out from pending changes on ctrl+Z, and set focus back to editor on ctrl+Z in VS
      if (mySolutionDocumentTransactionManager.CurrentTransaction != null)
        mySolutionDocumentTransactionManager.DoNotSaveFilesWhenTransactionCommits("Opening files on transaction commit",
          projectFiles.AsReadOnlyCollection(), isSoft: false);

      // Reached only when the count is within the threshold or the user confirmed.
      base.OpenFiles(projectFiles);
    }

    protected override bool ShouldSkip(IProjectFile file)
    {
      var project = file.GetProject();
      // always try to open web.config for web site project
      // otherwise it may not be open after transaction commit
      if (project?.ProjectProperties is { ProjectKind: ProjectKind.WEB_SITE })
        return false;

      // The solution file itself is never opened by this sync.
      if (file.GetSolution().SolutionFile == file)
        return true;

      // Uses the descriptor recorded before the transaction started when one exists. Otherwise it
      // builds one from the file's current state.
      var searchDescriptor = file.TryGetProjectFileSearchDescriptorBeforeTransactionStarted()
                             ?? file.ToProjectModelElementSearchDescriptor();

      // A file is skipped when the frontend finds no hierarchy item for its descriptor.
      return !myProjectModelSynchronizerInterop.TryFindHierarchyItemByProjectItem(searchDescriptor, false);
    }
  }
}
