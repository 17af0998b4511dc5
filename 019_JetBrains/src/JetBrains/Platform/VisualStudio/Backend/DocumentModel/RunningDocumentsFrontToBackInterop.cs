/*
 * Reports to the protocol peer which running document ids have gone away. On construction it binds
 * to the shell's protocol connection. It then watches the running-documents id map and fires
 * UnboundDocumentId once for each removed entry.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel
{
  [ShellComponent(InstantiationEx.LegacyDefault)]
  [RdExt]
  public class RunningDocumentsFrontToBackInterop : RdExtReflectionBindableBase, IRunningDocumentsFrontToBackInterop
  {
    private readonly Lifetime myLifetime;
    private readonly IRunningDocuments myRunningDocuments;

    public RunningDocumentsFrontToBackInterop(Lifetime lifetime, RdShell rdShell, IRunningDocuments runningDocuments)
    {
      rdShell.InitBind(this, lifetime);
      myLifetime = lifetime;
      myRunningDocuments = runningDocuments;

      runningDocuments.DocumentsWithIds.AddRemove.Advise(lifetime, args =>
      {
        // Additions are ignored. Item2 of the removed pair is the document's RunningDocumentId,
        // the same pair used elsewhere as (document, id).
        if (args.IsRemoving)
          UnboundDocumentId.Fire(args.Value.Item2);
      });
    }

    public USignal<RunningDocumentId> UnboundDocumentId { get; }
  }
}
