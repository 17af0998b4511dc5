/*
 * Opens a solution in the backend as its host would, for tests. Open builds a shell container with
 * the locks, load task scheduler, trackers and proxies of the IDE's document services, then a
 * solution instance whose container gets the platform's project model components. It builds the
 * solution components chained to that container, creates the types the caller lists, and only then
 * creates the solution instance through the locks' reentrancy guard. WriteFiles and SolutionText
 * write a solution to disk for a test to open, and IBackendProjectModelTestZone is the default
 * zone the backend's catalog is made for.
 */
using System;
using System.IO;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Infra;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.LiveTracking;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.TextControl;
using JetBrains.Application.CommandProcessing;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.ProjectModel.References;
using JetBrains.ProjectModel.Resolver;
using JetBrains.Application.changes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.ProjectModel.model2.Interfaces;
using System.Linq;
using JetBrains.Application.Communication;
using JetBrains.Application.Notifications;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Platform.RdFramework.Actions.Backend;
using JetBrains.Application;
using JetBrains.Application.UI.Actions.ActionManager;

namespace VisualStudioBackend.Tests
{
  /// <summary>The zones that the backend's process runs its project model in.</summary>
  [ZoneDefinition]
  public interface IBackendProjectModelTestZone : IZone, IRequire<IVisualStudioBackendZone>, IRequire<IProjectModelZone>, IRequire<IRdFrameworkZone>,
    IRequire<ISinceClr4HostZone>, IRequire<IDocumentModelZone>, IRequire<ITextControlsZone>, IRequire<IRdActionsBackendZone>
  {
  }

  /// <summary>
  /// The backend's host opening a solution: its shell holds the locks, the load tasks' scheduler and the protocol's shell;
  /// the solution's instance container creates the backend's solution components over the platform's project model.
  /// </summary>
  public sealed class BackendSolution : SolutionManagerBase
  {
    /// <summary>
    /// Private: only Open makes a host, and it sets the properties below.
    /// </summary>
    private BackendSolution(IShellLocks locks, ShellPartCatalogSet catalogSet, IComponentContainer shell, ISolutionLoadTasksScheduler scheduler)
      : base(locks, catalogSet, shell, new ProductConfigurations(), scheduler)
    {
    }

    public SolutionElement Solution { get; private set; }

    public IComponentContainer Components { get; private set; }

    /// <summary>The solution's components; those of the types given are created before the solution's load runs, as the
    /// container composes them.</summary>
    public ComponentContainer SolutionComponents { get; private set; }

    /// <summary>
    /// Opens with the backend's components of IBackendProjectModelTestZone.
    /// </summary>
    public static BackendSolution Open(Lifetime lifetime, ShellEnds ends, FileSystemPath solutionFile, params Type[] composedSolutionComponents) =>
      Open(typeof(IBackendProjectModelTestZone), lifetime, ends, solutionFile, composedSolutionComponents);

    /// <summary>Opens the solution with the backend's components of the environment zone given.</summary>
    public static BackendSolution Open(Type environmentZone, Lifetime lifetime, ShellEnds ends, FileSystemPath solutionFile, params Type[] composedSolutionComponents)
    {
      var locks = new ShellLocks();
      var scheduler = new SolutionLoadTasksScheduler();
      var catalogSet = new ShellPartCatalogSet(BackendCatalog.Create(environmentZone));
      var fileSystemTracker = new FileSystemTracker(lifetime);
      // The shell registers the same locks, scheduler and catalog set that the host and solution
      // instance get below.
      var shell = new ComponentContainer(lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(catalogSet).Register(locks).Register(scheduler)
        .Register(ends.Backend).Register(catalogSet).Register(fileSystemTracker).Register(new FileContentTracker())
        .Register(new AssemblyExistsService(lifetime, fileSystemTracker, false)).Register(new RunningDocuments()).Register(new DocumentChangeManager())
        .Register(new Host()).Register(new ActionManager()).Register(new UserNotifications()).Register(new OpensUri()).Register(new SettingsStore())
        .Register(new StatusBar()).Register(new JetBrainsResourceMappingAccessor()).Register(new ProjectFileTypesRegistry());
      // The IDE's document services, published as proxies over the backend's end.
      PublishComponent.InjectProxyToContainer<IVSDOHBackToFront>(lifetime, ends.Backend, shell);
      PublishComponent.InjectProxyToContainer<IVsDocumentWhidbeyBackToFront>(lifetime, ends.Backend, shell);
      PublishComponent.InjectProxyToContainer<IVsDocumentReadOnlyRegions>(lifetime, ends.Backend, shell);
      PublishComponent.InjectProxyToContainer<IUndoManagerBackToFrontInterop>(lifetime, ends.Backend, shell);
      var host = new BackendSolution(locks, catalogSet, shell, scheduler);
      var solution = new SolutionElement(solutionFile, host, null, locks, null);
      var instance = new SolutionInstance(catalogSet, shell, solution, new ProductConfigurations());
      // The platform's components are registered in the instance's container; the solution
      // components chain to it.
      var components = instance.InstanceComponentContainer;
      var updater = new ProjectModelUpdater(solution, components);
      var locator = new BackendProjectModelLocator(solution);
      // One locator is shared by the container and the frontend change handler.
      foreach (var platformComponent in new object[]
               {
                 updater, new TargetFrameworkIdDetector(lifetime, updater), locator, new ViewableProjectsCollection(solution),
                 new UnloadedProjectSupportManager(solution), new SolutionCaches(new CachesDb()), new ProjectSyncSettingsComponent(lifetime),
                 new FrontendChangeHandler(locator)
               })
        components.Register(platformComponent);
      // Solution and Components must be set first: CreateSolutionComponents reads both.
      host.Solution = solution;
      host.Components = components;
      host.SolutionComponents = host.CreateSolutionComponents(ends, catalogSet);
      // GetComponents is generic and the types come at run time, so it is made per type and
      // invoked with no arguments; the result is dropped, only creation counts.
      var getComponents = typeof(ComponentContainer).GetMethod(nameof(ComponentContainer.GetComponents));
      foreach (var type in composedSolutionComponents)
        getComponents.MakeGenericMethod(type).Invoke(host.SolutionComponents, new object[0]);
      // The solution instance is created through the locks' reentrancy guard, after the solution
      // components and the listed types already exist.
      locks.ReentrancyGuard.ExecuteOrQueue("Open solution", () => host.CreateSolutionInstance(solution, instance));
      return host;
    }

    public override bool IsRealSolutionOwner => true;

    /// <summary>
    /// The solution's components as the host makes them: the backend's solution components over the instance's, with the
    /// platform's change manager, documents, NuGet and project model services and extensions, and the IDE's solution
    /// components that the backend calls, published as proxies.
    /// </summary>
    private ComponentContainer CreateSolutionComponents(ShellEnds ends, ShellPartCatalogSet catalogSet)
    {
      // Lookups that find nothing here go on to the instance container through ChainTo.
      var container = new ComponentContainer(ends.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(catalogSet).ChainTo(Components);
      var changeManager = new ChangeManager();
      // The mapping storage is shared with DocumentsOnProjectFiles below.
      var storage = new DocumentToProjectFileMappingStorage();
      container.Register(changeManager).Register(new DocumentManager(changeManager)).Register(storage).Register(new SharedProjectContext())
        .Register(new NuGetPackageManager(Solution)).Register(new NugetPackageResolver()).Register(new DocumentSettings())
        .Register(new DocumentCommandProcessor()).Register(new ProductConfigurations())
        .Register(new SolutionProjectModelExtensionsContainer(ends.Lifetime, catalogSet, container));
      PublishComponent.InjectProxyToContainer<IVsProjectModelEditorInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<ISolutionExplorerInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<IVsDocumentOperationsWhidbeyBackToFrontInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<ISelectedHierarchyInterop>(ends.Lifetime, ends.Backend, container);
      PublishComponent.InjectProxyToContainer<JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE.IVsEnsureWritableHandlerBackToFrontInterop>(ends.Lifetime, ends.Backend, container);
      // The container is attached to the solution before DocumentsOnProjectFiles is made; Single
      // throws unless exactly one document factory is found.
      SolutionModelEx.AttachComponentContainer(Solution, container);
      container.Register(new DocumentsOnProjectFiles(ends.Lifetime, Solution, changeManager, storage,
        container.GetComponents<StandaloneDocumentManagerDocumentFactory>().Single()));
      return container;
    }

    /// <summary>The host's services that the project model's transactions take: they only hand them on.</summary>
    private sealed class Host : IProjectModelTransactionManager, IModuleReferenceResolveManager, IEnsureWritableHandler, ICommandProcessor
    {
    }

    /// <summary>The host's status bar: its text is not shown.</summary>
    private sealed class StatusBar : IStatusBar
    {
      public void ClearText()
      {
      }

      public void SetText(string text, bool important)
      {
      }
    }

    /// <summary>The solution's caches, kept in memory.</summary>
    private sealed class CachesDb : IKeyValueDb
    {
      public ISignal<KeyValueDbStatus> Status { get; } = new Signal<KeyValueDbStatus>();

      public bool RemoveOnClose { get; set; }
    }

    /// <summary>Writes the files of a solution under a new folder, deleted when the run ends; the first is the solution
    /// file.</summary>
    public static FileSystemPath WriteFiles(params (string Path, string Text)[] files)
    {
      // A random name gives each call its own folder.
      var folder = Path.Combine(Path.GetTempPath(), "019-solution-" + Path.GetRandomFileName());
      // Deletes the folder and all under it at process exit or domain unload, if it is still
      // there.
      EventHandler delete = (sender, args) =>
      {
        if (Directory.Exists(folder))
          Directory.Delete(folder, true);
      };
      AppDomain.CurrentDomain.ProcessExit += delete;
      AppDomain.CurrentDomain.DomainUnload += delete;
      foreach (var (path, text) in files)
      {
        // Paths are given with '/' and turned into the platform's separator.
        var full = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar));
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, text);
      }
      // The path of the first file is returned; with no files, files[0] throws
      // IndexOutOfRangeException.
      return FileSystemPath.Parse(Path.Combine(folder, files[0].Path));
    }

    public static string SolutionText(params (string Name, string Path, Guid Guid)[] projects)
    {
      var text = "Microsoft Visual Studio Solution File, Format Version 12.00\n";
      foreach (var (name, path, guid) in projects)
        text += $"Project(\"{{9A19103F-16F7-4668-BE54-9A1E7A4F7556}}\") = \"{name}\", \"{path}\", \"{{{guid}}}\"\nEndProject\n";
      // The solution ends with an empty Global section.
      return text + "Global\nEndGlobal\n";
    }
  }
}
