/*
 * Create fills one shell container in stages: the catalog and base services, then the action
 * system, then the two components the container creates, then the IDE's components as proxies.
 * Last it gets the components the IDE calls, so their handlers are bound before a test calls them
 * over the protocol. Tests reach the other components through the returned container and Get.
 */
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework.Actions.Backend;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.VisualStudio.Backend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.UI.WindowManagement;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;

namespace VisualStudioBackend.Tests
{
  /// <summary>
  /// The backend's shell as its host makes it: the shell components of the backend's catalog over the shell's locks,
  /// the protocol's shell, the running documents, the command processor, the action system with the protocol's actions
  /// and the text controls, with the IDE's components that the backend calls published into the container as proxies.
  /// The backend's components that the IDE calls are created at once.
  /// </summary>
  public static class BackendShell
  {
    public static ComponentContainer Create(ShellEnds ends)
    {
      var container = new ComponentContainer(ends.Lifetime, "Shell")
        .RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(BackendCatalog.Create(typeof(IBackendProjectModelTestZone))))
        .Register(new ShellLocks()).Register(ends.Backend).Register(ends.Backend.Protocol).Register(new RunningDocuments()).Register(new DocumentChangeManager())
        .Register(new CommandProcessor());
      // One data contexts instance, registered and also given to the find data rules.
      var dataContexts = new DataContexts();
      container.Register(new ActionDefs()).Register(new ActionHandlers()).Register(dataContexts).Register(new FindDataRules(dataContexts))
        .Register(new RdDispatcher()).Register(new TextControlManager(new RunningTextControls()));
      // Created by the container from the components registered above, then registered themselves.
      container.Register(container.Create(typeof(RdDataContextFactory)));
      container.Register(container.Create(typeof(RdActions)));
      // Each proxy is put in the container under its interface and calls the IDE over the
      // backend's end, so backend components that take that interface reach the IDE.
      PublishComponent.InjectProxyToContainer<IVSDOHBackToFront>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IVsDocumentWhidbeyBackToFront>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IVsDocumentReadOnlyRegions>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IUndoManagerBackToFrontInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IBackendToVisualStudioShellActionsInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IHackFixWindowFrameGenericPaneHwndDestroy>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IShortcutConflictHandlerInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IVsPopupWindowContextInterop>(ends.Lifetime, ends.Backend, container);
      // The results are dropped: these gets only cause the components to be created.
      container.Get<IVsDocumentWhidbeyFrontToBack>();
      container.Get<IVSDOHFrontToBack>();
      container.Get<IUndoManagerFrontToBackInterop>();
      container.Get<IVisualStudioToBackendActionsInterop>();
      container.Get<ShortcutConflictManager>();
      return container;
    }

    /// <summary>
    /// Returns the first component of type T; with none, First throws InvalidOperationException.
    /// </summary>
    public static T Get<T>(this ComponentContainer container) => container.GetComponents<T>().First();

    /// <summary>The host's processor of commands.</summary>
    private sealed class CommandProcessor : ICommandProcessor
    {
    }
  }
}
