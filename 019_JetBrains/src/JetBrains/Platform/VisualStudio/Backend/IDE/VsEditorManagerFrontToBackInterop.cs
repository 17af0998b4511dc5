/*
 * Answers a frontend query over the Rd protocol: does an open running document belong to a given
 * project file? The constructor calls rdShell.InitBind with the component's lifetime, which binds
 * this [RdExt] instance so the frontend can reach its members. The one query reads the project
 * model, the running documents and the document manager under a read lock.
 */
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.IDE;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [RdExt]
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsEditorManagerFrontToBackInterop : RdExtReflectionBindableBase, IVsEditorManagerFrontToBackInterop
  {
    private readonly IBackendProjectModelLocator myBackendProjectModelLocator;
    private readonly DocumentManager myDocumentManager;
    private readonly IShellLocks myLocks;
    private readonly IRunningDocuments myRunningDocuments;

    public VsEditorManagerFrontToBackInterop(Lifetime lifetime, IBackendProjectModelLocator backendProjectModelLocator,
                                             DocumentManager documentManager, IShellLocks locks, RdShell rdShell,
                                             IRunningDocuments runningDocuments)
    {
      myBackendProjectModelLocator = backendProjectModelLocator;
      myDocumentManager = documentManager;
      myLocks = locks;
      myRunningDocuments = runningDocuments;
      rdShell.InitBind(this, lifetime);
    }

    /// <summary>
    /// Matches on project files first. If that fails and a fallback path is given, it checks
    /// whether that path resolves to the same document object.
    /// </summary>
    [Guard(Rgc.Any)]
    public async Task<bool> TextControlMatchesProjectFileAsync(RunningDocumentId docid,
                                                               IProjectFileSearchDescriptor projectFileSearchDescriptor,
                                                               VirtualFileSystemPath fallbackFilePath)
    {
      return myLocks.ExecuteWithReadLock(() =>
      {
        var projectFiles = myBackendProjectModelLocator.TryFindProjectFiles(projectFileSearchDescriptor);

        // An ID with no running document fails the assertion instead of returning false, so
        // callers must pass IDs of documents that are still open.
        var document = Assertion.NotNull(myRunningDocuments.TryFindRunningDocument(docid),
                                         $"There is no running document with ID {docid.QuoteIfNeeded()}.");

        var projectFile = myDocumentManager.TryGetProjectFile(document);
        if (projectFiles.Contains(projectFile))
          return true;

        // A null or empty fallback path means only the project-file match counts.
        if (fallbackFilePath.IsNullOrEmpty())
          return false;

        // GetOrCreateDocument may create a document for the path. The result is then compared by
        // reference with the running document.
        var documentFromPath = myDocumentManager.GetOrCreateDocument(fallbackFilePath);
        return document == documentFromPath;
      });
    }
  }
}
