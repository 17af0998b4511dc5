// Stand-in for the IDE's manager of a solution's document transactions (the IDE's, not rebuilt): when the outermost
// transaction commits, each document it modified is saved by the documents' storage helpers, unless its project file
// is not one to save. A transaction runs from the host's start of it (which fires its start) to its commit; the host that
// commits one says which documents it modified.
using System.Collections.Generic;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;

namespace JetBrains.DocumentManagers.Transactions
{
  public class SolutionDocumentTransactionManager : JetBrains.DocumentModel.Transactions.IDocumentTransactionManager
  {
    private readonly IDocumentStorageHelpers myDocumentOperations;
    private readonly DocumentToProjectFileMappingStorage myDocumentToProjectFileMappingStorage;

    public SolutionDocumentTransactionManager(Lifetime lifetime, IDocumentStorageHelpers documentOperations, IShellLocks locks,
                                              IProjectModelTransactionManager projectModelTransactionManager, DocumentSettings documentSettings,
                                              DocumentChangeManager documentChangeManager, IEnsureWritableHandler ensureWritableHandler,
                                              DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
                                              ProductConfigurations productConfigurations, ICommandProcessor commandProcessor,
                                              DocumentCommandProcessor documentCommandProcessor)
    {
      myDocumentOperations = documentOperations;
      myDocumentToProjectFileMappingStorage = documentToProjectFileMappingStorage;
    }

    /// <summary>Fired when a transaction starts (an inner one too).</summary>
    public JetBrains.DataFlow.ISimpleSignal TransactionStarted { get; } = new JetBrains.DataFlow.SimpleSignal("TransactionStarted");

    private object myCurrentTransaction;

    /// <summary>The transaction running, by its name: the one that the host started and has not committed, else none.</summary>
    public object CurrentTransaction => myCurrentTransaction;

    /// <summary>The host starts a transaction of the name given; its start is fired.</summary>
    public void StartTransaction(string name)
    {
      myCurrentTransaction = name;
      TransactionStarted.Fire();
    }

    /// <summary>Whether the transaction running is the outermost one.</summary>
    public bool IsOuterCurrentTransaction => true;

    /// <summary>The outermost transaction, which modified the documents given, commits: each is saved after its
    /// modification, unless it is of a project file not to save.</summary>
    public void CommitTransaction(IEnumerable<IDocument> modifiedDocuments)
    {
      foreach (var document in modifiedDocuments)
      {
        var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
        if (projectFile == null || ShouldSaveProjectFile(projectFile))
          SaveDocumentAfterModification(document, false);
      }
      myCurrentTransaction = null;
      OnOuterTransactionCommitted(new JetBrains.DocumentModel.Transactions.DocumentTransactionCommitResult());
    }

    /// <summary>Runs once the outermost transaction has committed and saved its documents.</summary>
    protected virtual JetBrains.DocumentModel.Transactions.DocumentTransactionCommitResult OnOuterTransactionCommitted(
      JetBrains.DocumentModel.Transactions.DocumentTransactionCommitResult documentTransactionCommitResult) => documentTransactionCommitResult;

    /// <summary>The IDE's save; no editor holds a document open here, so the flag is carried only.</summary>
    protected virtual void SaveDocumentAfterModification(IDocument document, bool forceSaveOpenDocuments) =>
      myDocumentOperations.SaveDocument(document);

    protected virtual bool ShouldSaveProjectFile(IProjectFile projectFile) => !projectFile.IsMissing;
  }
}
