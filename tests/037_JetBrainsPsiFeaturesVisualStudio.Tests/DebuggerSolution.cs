using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.IDE.ResultList;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.Feature.Services.ExternalSource;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.MelbeTra.Psi.CodeAnnotations;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Util;
using JetBrains.VsIntegration.Shell.EnvDte;
using JetBrains.VsIntegration.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  /// <summary>A solution open in Visual Studio, whose components the container makes from this part's catalog, over the
  /// shell's parts that the host and the integration give; and the data context that the IDE runs actions in.</summary>
  public sealed class DebuggerSolution : IDisposable
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public DebuggerSolution(VisualStudio visualStudio, params object[] hostParts) : this(typeof(IVisualStudioHostZone), visualStudio, hostParts)
    {
    }

    /// <summary>As above, in the zone the host turns on.</summary>
    public DebuggerSolution(Type hostZone, VisualStudio visualStudio, params object[] hostParts)
    {
      var folder = Path.Combine(Path.GetTempPath(), "037-solution-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      Lifetime.OnTermination(() => Directory.Delete(folder, true));
      foreach (var assembly in new[] {typeof(DebuggerInterop), typeof(VsDebuggerSettings), typeof(JustVs10.Debugger.VsDebuggerInternalWrapperJustVs10)})
        File.Copy(assembly.Assembly.Location, Path.Combine(folder, Path.GetFileName(assembly.Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, hostZone);
      var provider = new RawVsServiceProvider(visualStudio);
      // The shell's threading is made first: the locks take its dispatcher, that of this thread.
      var threading = new ShellThreading();
      var locks = new ShellLocks();
      var markups = new DocumentMarkupManager();
      var shell = new ComponentContainer(Lifetime, "Shell").Register(locks).Register(new SettingsStore())
        .Register(new SyncEvaluator(locks, new NoAsynchronousChildren())).Register(new FreeThreadedThrottlingGroupingEventFactory())
        .Register(provider).Register(new VsDebuggerSettings(provider)).Register(new JustVs10.Debugger.VsDebuggerInternalWrapperJustVs10(Lifetime, provider))
        .Register(new MapTextControlIdsToTextViews()).Register(new TextControlManager(new RunningTextControls()))
        .Register(markups).Register(new Predictive.Button.PredictiveButtonHighlighting(Lifetime, markups, locks))
        .Register(new JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrencePresentationManager());
      // The shell's threading, where its locks aren't it.
      if (!shell.GetComponents<IThreading>().Any())
        shell.Register(threading);
      Shell.Start(shell);
      Solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(folder, "Debugged.sln")), null, null, null, null);
      Container = new ComponentContainer(Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(Solution).Register(new ExternalSourcesPdbGenerator()).ChainTo(shell);
      foreach (var part in hostParts)
        Container.Register(part);
      // The solution's changes and documents, and Visual Studio's automation model, unless the host gives its own.
      if (!hostParts.OfType<ChangeManager>().Any())
      {
        var changeManager = new ChangeManager();
        Container.Register(changeManager).Register(new DocumentManager(changeManager));
      }
      if (!hostParts.OfType<IEnvDteWrapper>().Any())
        Container.Register(new EnvDte());
      // Visual Studio's shell debugger, the IDE's windows (the descriptors of this part's), their owner and the browsers' registrations, unless the host
      // gives its own.
      if (!hostParts.OfType<ToolWindowManager>().Any())
        Container.Register(new ToolWindowManager());
      if (!hostParts.OfType<ISolutionOwner>().Any())
        Container.Register(new SolutionOwner());
      Container.Register(visualStudio).Register(new Breakpoints.BreakpointsWindowDescriptor()).Register(new CallStack.CallStackWindowDescriptor())
        .Register(new Ide()).Register(LightTheming.Instance).Register(new ResultListManager()).Register(new SearchDescriptorRegistrations())
        .Register(new OccurrenceInformationManager(new IOccurrenceInformationProvider[0]))
        // The code model's finders and annotations, and the bulb menu's host, that the value hints take.
        .Register(new DebuggerLocalSymbolProvider()).Register(new ExpressionEvaluationInfoManager()).Register(new CodeAnnotationsCache())
        .Register(new BulbMenuComponent());
      SolutionModelEx.AttachComponentContainer(Solution, Container);
      Container.Compose();
      DataContexts = new DataContexts();
      DataContexts.RegisterDataRule(Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) Solution);
      DataContexts.RegisterDataRule(Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) Container);
    }

    public Lifetime Lifetime => myLifetime.Lifetime;
    public SolutionElement Solution { get; }
    public ComponentContainer Container { get; }
    public DataContexts DataContexts { get; }
    public IDataContext Context => DataContexts.Empty;

    public T Get<T>() where T : class => Container.GetComponents<T>().First();

    public void Dispose() => myLifetime.Terminate();

    /// <summary>The IDE's windows as the host draws them (none here).</summary>
    private sealed class Ide : IUIApplication, IActionBarManager, IWindowsHookManager, IFrameFocusHelper
    {
      public IShellLocks ShellLocks => Shell.Instance.GetComponent<IShellLocks>();
      public IActionManager ActionManager => null;
    }

    /// <summary>The Visual Studio of these tests has no asynchronous children builder: values read their children
    /// through the synchronous enumerator.</summary>
    private sealed class NoAsynchronousChildren : IOptional<IAsyncVsDebugChildrenBuilder>
    {
      public IAsyncVsDebugChildrenBuilder CanBeNull => null;
    }
  }
}
