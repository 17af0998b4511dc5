/*
 * Lets callers exclude chosen project files from the save that runs when the outer document
 * transaction commits. Exclusions are gathered into a set while a transaction is open and
 * consulted by ShouldSaveProjectFile. The set is cleared after every outer commit, even one that
 * throws, so exclusions do not carry into the next transaction.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Storage;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions
{
  [SolutionComponent]
  public class VsSolutionDocumentTransactionManager : SolutionDocumentTransactionManager
  {
    /// <summary>
    /// Holds the files to skip when saving; it is filled during a transaction and emptied in
    /// OnOuterTransactionCommitted.
    /// </summary>
    [NotNull] private readonly JetHashSet<IProjectFile> myProjectFilesToIgnoreSaveOnCommitingTransaction =
      new JetHashSet<IProjectFile>();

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

    /// <summary>
    /// Requires an open transaction; without one it logs an error and records nothing. Each file is
    /// added, and so are its dependent files unless includeDependsUpon is false. Adding the same
    /// file twice has no further effect because a hash set is used.
    /// </summary>
    public void DoNotSaveFilesWhenTransactionCommits([NotNull] string reason, [NotNull] IEnumerable<IProjectFile> projectFiles, bool shouldStore = true, bool isSoft = true, bool includeDependsUpon = true)
    {
      if (CurrentTransaction == null)
      {
        Logger.LogError("Current transaction must exist");
        return;
      }

      foreach (var projectFile in projectFiles)
      {
        myProjectFilesToIgnoreSaveOnCommitingTransaction.Add(projectFile);
        if (includeDependsUpon)
        {
          foreach (var dependendProjectFile in projectFile.GetDependentFiles())
          {
            myProjectFilesToIgnoreSaveOnCommitingTransaction.Add(dependendProjectFile);
          }
        }
      }
    }

    /// <summary>
    /// The clear happens in finally, after the base commit, which is where the save decisions
    /// through ShouldSaveProjectFile are made.
    /// </summary>
    protected override DocumentTransactionCommitResult OnOuterTransactionCommitted(DocumentTransactionCommitResult documentTransactionCommitResult)
    {
      try
      {
        return base.OnOuterTransactionCommitted(documentTransactionCommitResult);
      }
      finally
      {
        myProjectFilesToIgnoreSaveOnCommitingTransaction.Clear();
      }
    }

    /// <summary>
    /// A file is saved only when the base allows it and it was not excluded in the current
    /// transaction.
    /// </summary>
    protected override bool ShouldSaveProjectFile(IProjectFile projectFile)
    {
      if (!base.ShouldSaveProjectFile(projectFile))
        return false;

      if (myProjectFilesToIgnoreSaveOnCommitingTransaction.Contains(projectFile))
        return false;

      return true;
    }
  }
}
