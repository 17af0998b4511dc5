/*
 * Declares a solution-level RPC contract that maps project files to running-document ids and
 * manages who holds them. Ids are obtained, locked and released for a named owner string.
 * Shared-project file descriptors and context are read or set per document, and the front end
 * reports whether Visual Studio is processing events.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  public interface IVisualStudioToBackendInteropDocuments
  {
    IList<IProjectFileSearchDescriptor> GetSharedProjectFileSearchDescriptors(RunningDocumentId documentId);

    void SetSharedProjectContext(RunningDocumentId documentId, IProjectSearchDescriptor projectSearchDescriptor);

    /// <summary>
    /// The file descriptor must not be null, and the same owner string is expected when locking or
    /// releasing the returned id.
    /// </summary>
    Task<RunningDocumentId> GetOrCreateDocumentIdAsync([NotNull] IProjectFileSearchDescriptor projectFileSearchDescriptor, string documentOwner);

    Task<bool> LockDocumentAsync(RunningDocumentId documentId, string documentOwner);

    Task ReleaseDocumentIdAsync(RunningDocumentId documentId, string documentOwner);

    Task VisualStudioIsProcessingEvents(bool isProcessing);
  }
}
