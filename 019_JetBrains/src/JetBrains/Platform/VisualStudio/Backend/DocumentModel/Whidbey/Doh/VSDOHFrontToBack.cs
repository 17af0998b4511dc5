/*
 * An Rd extension that receives frontend calls about backend documents. Each call looks up the
 * document's operations handler by id through the registry and forwards the call with its
 * arguments unchanged. The work and the results come from the handler, so this class adds only the
 * lookup and the protocol binding.
 */
using JetBrains.Application;
using JetBrains.Application.Changes;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Rd.Reflection;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadUnsafe)]
  [RdExt]
  public class VSDOHFrontToBack : RdExtReflectionBindableBase, IVSDOHFrontToBack
  {
    private readonly IShellLocks myLocks;
    private readonly IVSDOHBackRegistry myVSDOHBackRegistry;
    private readonly object myLockObject = new object();

    public VSDOHFrontToBack(Lifetime lifetime,
      IShellLocks locks,
      IVSDOHBackRegistry vsdohBackRegistry,
      RdShell rdShell)
    {
      myLocks = locks;
      myVSDOHBackRegistry = vsdohBackRegistry;
      // InitBind binds this extension to the shell's protocol for the given lifetime, which makes
      // the calls below reachable from the frontend.
      rdShell.InitBind<VSDOHFrontToBack>(this, lifetime);
    }

    /// <summary>
    /// The parameter named notSpecified is passed on as the modification side, whatever value it
    /// holds.
    /// </summary>
    public void InvokeOnChangeStreamText(RunningDocumentId documentId, int oldrangeStartOffset, int oldrangeLength, string textNew, TextModificationSide notSpecified, ModificationStamp stampNew, string commandName)
    {
      GetVsdoh(documentId).InvokeOnChangeStreamText(oldrangeStartOffset, oldrangeLength, textNew, notSpecified, stampNew, commandName);
    }

    /// <summary>
    /// This uses GetHandler rather than TryGetHandler, so every call here expects a handler to be
    /// registered for the id.
    /// </summary>
    IVsDocumentOperationsHandlerWhidbey GetVsdoh(RunningDocumentId documentId)
    {
      return myVSDOHBackRegistry.GetHandler(documentId);
    }

    /// <summary>
    /// This is an explicit interface implementation and is reachable only through
    /// IVSDOHFrontToBack.
    /// </summary>
    void IVSDOHFrontToBack.SynchronizeDocument(RunningDocumentId documentId, bool reconcile)
    {
      GetVsdoh(documentId).SynchronizeDocument(reconcile);
    }

    public void MarkReconciledWithExternalVersion(RunningDocumentId documentId, string onlyIfTextOnDiskEquals)
    {
      GetVsdoh(documentId).MarkReconciledWithExternalVersion(onlyIfTextOnDiskEquals);
    }

    public void CommitFileSystemTrackerChanges(RunningDocumentId documentId)
    {
      GetVsdoh(documentId).CommitFileSystemTrackerChanges();
    }

    /// <summary>
    /// These three members work directly on the backend document's buffer or text through the
    /// handler.
    /// </summary>
    public int GetBufferLength(RunningDocumentId documentId) => GetVsdoh(documentId).GetBufferLength();

    public string GetDocumentText(RunningDocumentId documentId) => GetVsdoh(documentId).GetDocumentText();

    public void RegisterTextBufferChangingValue(RunningDocumentId documentId, bool b) => GetVsdoh(documentId).RegisterTextBufferChangingValue(b);
  }
}
