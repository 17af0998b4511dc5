using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;

namespace VisualStudioBackend.Tests
{
  /// <summary>
  /// The backend's shell as its host makes it: the shell components of the backend's catalog over the shell's locks,
  /// the protocol's shell, the running documents and the command processor, with the IDE's components that the backend
  /// calls published into the container as proxies. The backend's components that the IDE calls are created at once.
  /// </summary>
  public static class BackendShell
  {
    public static ComponentContainer Create(ShellEnds ends)
    {
      var container = new ComponentContainer(ends.Lifetime, "Shell")
        .RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(BackendCatalog.Create(typeof(IBackendProjectModelTestZone))))
        .Register(new ShellLocks()).Register(ends.Backend).Register(new RunningDocuments()).Register(new DocumentChangeManager())
        .Register(new CommandProcessor());
      PublishComponent.InjectProxyToContainer<IVSDOHBackToFront>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IVsDocumentWhidbeyBackToFront>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IVsDocumentReadOnlyRegions>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IUndoManagerBackToFrontInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IBackendToVisualStudioShellActionsInterop>(ends.Lifetime, ends.Backend, container);
      container.Get<IVsDocumentWhidbeyFrontToBack>();
      container.Get<IVSDOHFrontToBack>();
      container.Get<IUndoManagerFrontToBackInterop>();
      return container;
    }

    public static T Get<T>(this ComponentContainer container) => container.GetComponents<T>().First();

    /// <summary>The host's processor of commands.</summary>
    private sealed class CommandProcessor : ICommandProcessor
    {
    }
  }
}
