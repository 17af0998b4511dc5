// Stand-in for the IDE's factory of documents that live in memory only: a document of the text, owned by the factory.
using System;
using System.Text;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.DocumentManagers
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class IdeInMemoryDocumentFactory : IIdeInMemoryDocumentFactory, IDocumentOwner
  {
    /// <summary>The transactions of documents in memory, which no transaction of the solution takes in.</summary>
    protected static readonly IDocumentTransactionManager DummyTransactionManager = new NoTransactions();

    public IdeInMemoryDocumentFactory()
    {
    }

    public IdeInMemoryDocumentFactory(IShellLocks locks, DocumentChangeManager documentChangeManager)
    {
    }

    public IDocument CreateSimpleDocumentFromText(string text, string moniker) => new Document(text, Encoding.UTF8);

    /// <summary>A document of the text while the lifetime lasts; the handler makes it writable.</summary>
    public virtual IDocument CreateIdeDocumentFromText(Lifetime lifetime, string text, string moniker, Func<IDocument, ModificationCookie> ensureWritableHandler) =>
      CreateSimpleDocumentFromText(text, moniker);

    private sealed class NoTransactions : IDocumentTransactionManager
    {
    }
  }
}
