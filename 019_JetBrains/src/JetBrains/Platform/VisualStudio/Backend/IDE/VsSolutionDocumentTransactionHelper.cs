/*
 * On each transaction start, the transaction manager is told not to save, on commit, the project
 * files of documents already open in text controls. Only outermost transactions outside a
 * content-model fork trigger this. The subscription lasts until the solution closes.
 */
using System.Linq;
using JetBrains.Application.ContentModel;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [SolutionComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class VsSolutionDocumentTransactionHelper
  {
    public VsSolutionDocumentTransactionHelper(
      ISolution solution, VsSolutionDocumentTransactionManager transactionManager, 
      ITextControlManager textControlManager, DocumentToProjectFileMappingStorage storage)
    {
      var lifetime = solution.GetSolutionLifetimes().UntilSolutionCloseLifetime;


      transactionManager.TransactionStarted.Advise(lifetime, _ =>
      {
        if (ContentModelFork.IsCurrentlyForked)
          return;

        // Nested transactions return here, so the open-file list is taken once per outer
        // transaction.
        if (!transactionManager.IsOuterCurrentTransaction)
          return;

        // Text controls whose document has no project file are dropped by SelectNotNull.
        var projects = textControlManager.TextControls
                                         .SelectNotNull(textControl => storage.TryGetProjectFile(textControl.Document))
                                         .ToList();
        transactionManager.DoNotSaveFilesWhenTransactionCommits("Files open in editor before transaction", projects);
      });
    }
  }
}
