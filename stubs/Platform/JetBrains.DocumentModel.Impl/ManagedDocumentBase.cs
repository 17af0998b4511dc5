// Stand-in for the platform's document kept by the document manager: made writable through the handler given, under
// the shell's locks.
using System;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel.Transactions;

namespace JetBrains.DocumentModel.Impl
{
  public abstract class ManagedDocumentBase : DocumentBase
  {
    protected readonly IShellLocks myLocks;
    private readonly Func<IDocument, ModificationCookie> myEnsureWritableHandler;

    /// <summary>The transaction manager, the change manager and the owner are for reading only.</summary>
    protected ManagedDocumentBase(IDocumentTransactionManager transactionManager, string text, Func<IDocument, ModificationCookie> ensureWritableHandler,
      IShellLocks locks, DocumentChangeManager documentChangeManager, IDocumentOwner owner) : base(text)
    {
      myLocks = locks;
      myEnsureWritableHandler = ensureWritableHandler;
    }

    /// <summary>Makes the document writable (the handler may check the file out); the cookie tells whether it is.</summary>
    public ModificationCookie EnsureWritable() => myEnsureWritableHandler(this);
  }
}
