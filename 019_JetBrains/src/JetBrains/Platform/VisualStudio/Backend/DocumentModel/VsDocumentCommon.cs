/*
 * Base for Visual Studio managed documents that adds one rule to document modification. Besides
 * the base class checks, every modification must happen with dispatcher access, as asserted
 * through the shell locks.
 */
using JetBrains.Annotations;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Util;
using System;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel
{
  public abstract class VsDocumentCommon : ManagedDocumentBase
  {
    protected VsDocumentCommon([NotNull] IDocumentTransactionManager transactionManager, [NotNull] string text,
      [NotNull] Func<IDocument, ModificationCookie> ensureWritableHandler, [NotNull] IShellLocks locks,
      [NotNull] DocumentChangeManager documentChangeManager, [NotNull] IDocumentOwner owner)
      : base(transactionManager, text, ensureWritableHandler, locks, documentChangeManager, owner)
    {
    }
    protected override void AssertOnDocumentModification()
    {
      base.AssertOnDocumentModification();
      // Runs after the base assertions, so both sets of checks apply to every modification.
      myLocks.Dispatcher.AssertAccess();
    }
  }
}
