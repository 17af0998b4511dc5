/*
 * Keeps the per-document operations handlers keyed by RunningDocumentId and exposes them through
 * IVSDOHBackRegistry. Both interface methods forward to the HandlerRegistry base, which receives
 * the component lifetime, the front-to-back running-documents interop and the logger.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Components;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Common.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class VSDOHBackRegistry : HandlerRegistry<IVsDocumentOperationsHandlerWhidbey>, IVSDOHBackRegistry
  {
    public VSDOHBackRegistry(Lifetime lifetime,
      IRunningDocumentsFrontToBackInterop runningDocumentsFrontToBackInterop, ILogger logger)
      : base(lifetime, runningDocumentsFrontToBackInterop, logger)
    {
    }

    /// <summary>
    /// This is an explicit interface implementation, so callers reach it only through an
    /// IVSDOHBackRegistry reference.
    /// </summary>
    bool IVSDOHBackRegistry.TryGetHandler(RunningDocumentId documentId, out IVsDocumentOperationsHandlerWhidbey handler)
    {
      return TryGetHandler(documentId, out handler);
    }

    /// <summary>
    /// This forwards to the base GetHandler; what it does for an unknown id is defined there.
    /// </summary>
    IVsDocumentOperationsHandlerWhidbey IVSDOHBackRegistry.GetHandler(RunningDocumentId documentId)
    {
      return GetHandler(documentId);
    }
  }
}
