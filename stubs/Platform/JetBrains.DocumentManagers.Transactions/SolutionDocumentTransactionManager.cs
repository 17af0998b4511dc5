// Stand-in for the IDE's manager of a solution's document transactions (the IDE's, not rebuilt): when the outermost
// transaction commits, each document it modified is saved by the documents' storage helpers, unless its project file
// is not one to save. No transaction runs here: the host that commits one says which documents it modified, and
// nothing fires the start of a transaction.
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

    /// <summary>The transaction running: none here.</summary>
    public object CurrentTransaction => null;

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
    }

    /// <summary>The IDE's save; no editor holds a document open here, so the flag is carried only.</summary>
    protected virtual void SaveDocumentAfterModification(IDocument document, bool forceSaveOpenDocuments) =>
      myDocumentOperations.SaveDocument(document);

    protected virtual bool ShouldSaveProjectFile(IProjectFile projectFile) => !projectFile.IsMissing;
  }
}
