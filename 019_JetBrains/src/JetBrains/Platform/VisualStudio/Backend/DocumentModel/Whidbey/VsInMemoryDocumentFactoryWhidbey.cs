/*
 * Creates in-memory IDE documents from a string. Each document gets a
 * TextDocumentOperationsHandler holding the text and is locked as a running document under this
 * factory's owner name. The frontend is then asked to create and attach a text buffer with the
 * same text. When the caller's lifetime ends, the document is released and unlocked under the read
 * lock, either right away or through the shell's queue.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey
{
	[ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
	public class VsInMemoryDocumentFactoryWhidbey : IdeInMemoryDocumentFactory
	{
		[NotNull] private readonly IShellLocks myLocks;
		[NotNull] private readonly JetBrains.DocumentModel.DocumentChangeManager myDocumentChangeManager;
		[NotNull] private readonly IVsDocumentReadOnlyRegions myVsDocumentReadOnlyRegions;
		[NotNull] private readonly IRunningDocuments myRunningDocuments;
		[NotNull] private readonly IVsDocumentWhidbeyBackToFront myVsDocumentWhidbeyBackToFront;
		[NotNull] private readonly IVSDOHBackToFront myVSDOHBackToFront;
		[NotNull] private readonly VSDOHBackCreator myVSDOHBackCreator;
		private const string DocumentOwner = nameof(VsInMemoryDocumentFactoryWhidbey);

		public VsInMemoryDocumentFactoryWhidbey(IShellLocks locks,
		                                        JetBrains.DocumentModel.DocumentChangeManager documentChangeManager,
		                                        IVsDocumentReadOnlyRegions vsDocumentReadOnlyRegions,
		                                        IRunningDocuments runningDocuments,
		                                        IVsDocumentWhidbeyBackToFront vsDocumentWhidbeyBackToFront,
		                                        VSDOHBackCreator vsdohBackCreator,
												IVSDOHBackToFront vsdohBackToFront)
			: base(locks, documentChangeManager)
		{
			myLocks = locks;
			myDocumentChangeManager = documentChangeManager;
			myVsDocumentReadOnlyRegions = vsDocumentReadOnlyRegions;
			myRunningDocuments = runningDocuments;
			myVsDocumentWhidbeyBackToFront = vsDocumentWhidbeyBackToFront;
			myVSDOHBackCreator = vsdohBackCreator;
    	    myVSDOHBackToFront = vsdohBackToFront;
		}

		public override IDocument CreateIdeDocumentFromText(Lifetime lifetime, string text, string moniker, Func<IDocument, ModificationCookie> ensureWritableHandler)
		{
			if (text == null) throw new ArgumentNullException(nameof(text));
			if (moniker == null) throw new ArgumentNullException(nameof(moniker));
			if (ensureWritableHandler == null) throw new ArgumentNullException(nameof(ensureWritableHandler));

			// The handler keeps its own copy of the text, updated as changes are applied, and
			// serves as the document's text source.
			var doh = new TextDocumentOperationsHandler(text, myLocks);
			var document = new VsDocumentWhidbey(doh,
			                                     DummyTransactionManager,
			                                     ensureWritableHandler,
			                                     myLocks,
			                                     myDocumentChangeManager,
			                                     this,
			                                     EmptyDocumentStorageHelpers.Default,
			                                     myVsDocumentWhidbeyBackToFront,
			                                     myVSDOHBackCreator,
			                                     myVsDocumentReadOnlyRegions,
			                                     myVSDOHBackToFront);


			// Locking yields the id used for the frontend call and kept for the later unlock,
			// which must use the same owner string.
			var documentId = myRunningDocuments.LockDocument(document, DocumentOwner);
			// The returned task is not awaited, so the document is returned without waiting for
			// the frontend buffer.
			myVsDocumentWhidbeyBackToFront.CreateAndAttachTextBufferForTheDocumentFromTextAsync(lifetime, documentId, moniker, text);
			lifetime.OnTermination(delegate
			{
				// Releases inline only when on the dispatcher thread while the reentrancy guard is
				// executing; otherwise the release is queued under the name "ReleaseDocument" for
				// the shell to run.
				if (myLocks.Dispatcher.CheckAccess() && myLocks.ReentrancyGuard.IsExecuting)
				{
					releaseDocument();
				}
				else
				{
					myLocks.ExecuteOrQueue("ReleaseDocument", releaseDocument);
				}
			});

			return document;

			void releaseDocument()
			{
				myLocks.ExecuteWithReadLock(() =>
				{
					// Release is called with a null path before the running-document lock is
					// dropped.
					document.Release(null);
					myRunningDocuments.UnlockDocument(documentId, DocumentOwner);
				});
			}
		}
	}
}
