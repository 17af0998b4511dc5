// Stand-in for the IDE's manager of a solution's document transactions (the IDE's, not rebuilt): the IDE saves a
// document after a transaction modifies it, when its project file is to be saved; no transaction runs here, so
// nothing calls the two steps, nothing fires the start of a transaction, and the IDE's save writes nothing.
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
    public SolutionDocumentTransactionManager(Lifetime lifetime, IDocumentStorageHelpers documentOperations, IShellLocks locks,
                                              IProjectModelTransactionManager projectModelTransactionManager, DocumentSettings documentSettings,
                                              DocumentChangeManager documentChangeManager, IEnsureWritableHandler ensureWritableHandler,
                                              DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
                                              ProductConfigurations productConfigurations, ICommandProcessor commandProcessor,
                                              DocumentCommandProcessor documentCommandProcessor)
    {
    }

    /// <summary>Fired when a transaction starts (an inner one too).</summary>
    public JetBrains.DataFlow.ISimpleSignal TransactionStarted { get; } = new JetBrains.DataFlow.SimpleSignal("TransactionStarted");

    /// <summary>The transaction running: none here.</summary>
    public object CurrentTransaction => null;

    /// <summary>Whether the transaction running is the outermost one.</summary>
    public bool IsOuterCurrentTransaction => true;

    protected virtual void SaveDocumentAfterModification(IDocument document, bool forceSaveOpenDocuments)
    {
    }

    protected virtual bool ShouldSaveProjectFile(IProjectFile projectFile) => !projectFile.IsMissing;
  }
}
