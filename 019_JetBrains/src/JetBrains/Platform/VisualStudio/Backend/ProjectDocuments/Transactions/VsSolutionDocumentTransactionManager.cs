using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  /// <summary>
  /// The solution's document transactions in Visual Studio: files that the IDE saves itself (moved files, files
  /// open in its editors) are not saved again when the transaction commits.
  /// </summary>
  [SolutionComponent]
  public class VsSolutionDocumentTransactionManager : SolutionDocumentTransactionManager
  {
    [NotNull] private readonly JetHashSet<IProjectFile> myProjectFilesToIgnoreSaveOnCommitingTransaction = new JetHashSet<IProjectFile>();

    public VsSolutionDocumentTransactionManager(Lifetime lifetime,
      [NotNull] IDocumentStorageHelpers documentOperations,
      [NotNull] IShellLocks locks,
      [NotNull] IProjectModelTransactionManager projectModelTransactionManager, DocumentSettings documentSettings,
      DocumentChangeManager documentChangeManager, [NotNull] IEnsureWritableHandler ensureWritableHandler,
      [NotNull] DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      ProductConfigurations productConfigurations, ICommandProcessor commandProcessor, [NotNull] DocumentCommandProcessor documentCommandProcessor)
      : base(lifetime, documentOperations, locks, projectModelTransactionManager, documentSettings,
             documentChangeManager, ensureWritableHandler, documentToProjectFileMappingStorage,
             productConfigurations, commandProcessor, documentCommandProcessor)
    {
    }

    public void DoNotSaveFilesWhenTransactionCommits([NotNull] string reason, [NotNull] IEnumerable<IProjectFile> projectFiles,
      bool shouldStore = true, bool isSoft = true)
    {
      foreach (var projectFile in projectFiles)
        myProjectFilesToIgnoreSaveOnCommitingTransaction.Add(projectFile);
    }

    protected override bool ShouldSaveProjectFile(IProjectFile projectFile)
    {
      return base.ShouldSaveProjectFile(projectFile) && !myProjectFilesToIgnoreSaveOnCommitingTransaction.Contains(projectFile);
    }
  }
}
