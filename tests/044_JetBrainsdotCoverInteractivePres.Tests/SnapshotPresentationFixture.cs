using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.ActivityTracking;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model;
using JetBrains.dotCover.Interactive.Core.Infrastructure.Model;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.dotCover.Workspace.Project.BuildScript.Application.Zones;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  /// <summary>The IDE with the coverage tool's interactive UI, in the maker's own builds (with the internal toolkit).</summary>
  public interface ICoverageUIZone : IDotCoverInteractiveUIZone, IDotCoverActivityTrackingImplZone, IDotCoverInternalToolkitZone
  {
  }

  /// <summary>The host's side of snapshots' presentations: its shell, dialogs and tool windows, and the open routine.</summary>
  public abstract class SnapshotPresentationFixture
  {
    // The host's file dialogs: they answer with the files the user picks.
    protected sealed class Dialogs : ISnapshotDialogManager
    {
      /// <summary>
      /// A test sets these before the routine asks. A null field makes the matching Select method
      /// answer false, as if the user cancelled. SuggestedName records the name the routine last
      /// proposed.
      /// </summary>
      public string Open, SaveAs, MergeTarget, SuggestedName;
      public string[] MergeSources;

      /// <summary>
      /// The assignment inside the comparison copies Open into the out parameter first, so the
      /// result is true exactly when Open is set.
      /// </summary>
      public bool SelectSourceSnapshotForOpening(out string fileName) => (fileName = Open) != null;

      /// <summary>
      /// The suggested name is recorded before answering, so tests can check it even when SaveAs is
      /// null and saving is cancelled.
      /// </summary>
      public bool SelectTargetSnapshotForSaving(string suggestedName, out string fileName)
      {
        SuggestedName = suggestedName;
        return (fileName = SaveAs) != null;
      }

      /// <summary>
      /// Hands over the test's array itself, so the routine sees the files in the order the test
      /// gave them.
      /// </summary>
      public bool SelectSourceSnapshotsForMerging(out string[] fileNames) => (fileNames = MergeSources) != null;

      public bool SelectTargetSnapshotForMerging(string suggestedName, out string fileName)
      {
        SuggestedName = suggestedName;
        return (fileName = MergeTarget) != null;
      }
    }

    // The host's tool windows: each shows the presentation it is given, until it is closed.
    protected sealed class ToolWindows : IWorkspaceToolWindowManager
    {
      /// <summary>
      /// Holds one entry per call, in call order. The key's lifetime stands for the window, so a
      /// test closes the window by terminating it; Value is what createContent built.
      /// </summary>
      public readonly List<KeyValuePair<LifetimeDefinition, IWorkspacePresentation>> Shown = new List<KeyValuePair<LifetimeDefinition, IWorkspacePresentation>>();

      public void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent)
      {
        // A fresh definition for each window, not tied to the fixture's lifetime, so one window
        // can be closed without ending the others.
        var window = new LifetimeDefinition();
        // The content is built at once with the window's lifetime, so the presentation is listed
        // as soon as the call returns, before its components are ready.
        Shown.Add(new KeyValuePair<LifetimeDefinition, IWorkspacePresentation>(window, createContent(window.Lifetime)));
      }

      public IProperty<WorkspaceId> ActiveWorkspaceId => null;
    }

    // The IDE's frame, with its branding and main window.
    private sealed class UIApplication : IUIApplication, IWindowBranding, IMainWindow
    {
      public IShellLocks ShellLocks => null;
      public IThreading Threading => null;
      public ISettingsStore Settings => null;
      public string ProductDisplayName => "Coverage";
      public IProperty<System.Drawing.Icon> WindowIcon => null;
      /// <summary>
      /// For example, "Snapshot" becomes "Snapshot - Coverage".
      /// </summary>
      public string MakeWindowCaption(string caption) => caption + " - " + ProductDisplayName;
      public System.Windows.Forms.IWin32Window GetPrimaryWindow() => null;
    }

    protected sealed class ActivityTracker : IActivityTracker
    {
      public readonly List<string> Actions = new List<string>();
      /// <summary>
      /// Only the action's id is kept and the parameter is dropped, so tests compare plain lists of
      /// ids.
      /// </summary>
      public void TrackAction(string actionId, string parameter) => Actions.Add(actionId);
    }

    // The host's action bars, over its action manager.
    private sealed class ActionBars : JetBrains.Application.UI.ActionSystem.ActionBar.IActionBarManager
    {
      public ActionBars(IActionManager actionManager) => ActionManager = actionManager;

      public IActionManager ActionManager { get; }
    }

    // The host's colour theme: the light one.
    private sealed class LightColors : IColorThemeManager
    {
      /// <summary>
      /// A single property holding false, returned by both IsDarkTheme overloads whatever lifetime
      /// is given.
      /// </summary>
      private readonly IProperty<bool> myDark = new Property<bool>("LightColors.IsDarkTheme", false);

      public IProperty<bool> IsDarkTheme(Lifetime lifetime) => myDark;

      public IProperty<bool> IsDarkTheme() => myDark;

      /// <summary>
      /// Each call makes a new property bound to the given lifetime, holding the theme colour's
      /// light variant.
      /// </summary>
      public IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color) =>
        new Property<EitherColor>(lifetime, "LightColors." + color.Name, new EitherColor(color.LightColor));
    }

    // The UI thread's context, as the host has: what is posted to it runs on the main thread's dispatcher.
    private sealed class DispatcherContext : SynchronizationContext
    {
      /// <summary>
      /// Captures the dispatcher of the thread that builds the context, which is the thread running
      /// SetUp.
      /// </summary>
      private readonly JetDispatcher myDispatcher = JetDispatcher.Current;

      /// <summary>
      /// Posting only queues the callback; it runs when that dispatcher is pumped, as
      /// JetDispatcher.Run does in RunUntil. Send is not overridden, so it keeps the base class's
      /// synchronous call.
      /// </summary>
      public override void Post(SendOrPostCallback callback, object state) => myDispatcher.BeginInvoke("Post", () => callback(state));
    }

    /// <summary>
    /// Every component registered with this lifetime ends when TearDown terminates it.
    /// </summary>
    protected LifetimeDefinition myLifetime;
    /// <summary>
    /// A separate folder for each test, named with a fresh GUID so runs don't collide.
    /// </summary>
    protected string myFolder;
    protected Dialogs myDialogs;
    protected ToolWindows myToolWindows;
    protected ComponentContainer myShell;
    protected IOpenSnapshotRoutine myOpenRoutine;

    [SetUp]
    public void SetUp()
    {
      myLifetime = new LifetimeDefinition();
      myFolder = Path.Combine(Path.GetTempPath(), "044-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(myFolder);
      myDialogs = new Dialogs();
      myToolWindows = new ToolWindows();

      // The shell's components, as the host's container holds them; the presentations' containers take the parts of the
      // catalog, and chain to the workspace's container, which chains to the shell's.
      var lifetime = myLifetime.Lifetime;
      // One lock object, shared by the shell, the containers factory and the routine.
      var threading = new ShellLocks();
      // Set before any component is built, so code on this thread that reads the current context,
      // during construction or later, posts to this thread's dispatcher.
      SynchronizationContext.SetSynchronizationContext(new DispatcherContext());
      myShell = new ComponentContainer(lifetime, "Shell");
      var settings = new SettingsStore();
      var actions = new ActionManager();
      // Register returns the container, so the chain adds each service in turn. The same settings
      // store goes to the global settings provider, created by type name, and to the filter
      // settings manager.
      myShell.Register(settings).Register(threading).Register(new UITaskExecutor()).Register(myDialogs).Register(new UIApplication())
        .Register(Activator.CreateInstance(typeof(IGlobalSettingsProvider).Assembly.GetType("JetBrains.dotCover.Interactive.Core.Settings.Model.GlobalSettingsProvider"), settings))
        .Register(new CustomWebProxySettingsProvider()).Register(new FilterSettingsManager(settings)).Register(actions).Register(new ActionBars(actions))
        .Register(new LightColors());
      // Component parts come from the assemblies in the test directory, limited to what the zone
      // interface enables.
      var catalog = new ShellPartCatalogSet(ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ICoverageUIZone)));
      var assembly = typeof(IOpenSnapshotRoutine).Assembly;
      // These types are created by name with positional constructor arguments. A changed
      // constructor signature therefore shows up only at run time, as a MissingMethodException
      // from Activator.
      var containersFactory = Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.ContainersFactory.ShellBasedPresentationContainersFactory"), threading, catalog);
      // One registry instance is registered in the shell and also given to the presentation
      // factory, so both work on the same state.
      var registry = Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.WorkspacePresentationsRegistry"));
      // The internal toolkit's switch, a shell component of its zone.
      myShell.Register(registry).Register(Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.InternalToolkitAvailabilityTracker"), lifetime));
      var presentationFactory = Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.WorkspacePresentationFactory"), containersFactory, registry);
      // The routine gets the test's dialogs and tool windows, and a local workspace factory over
      // the shell with a workspaces registry of its own. It also gets a UI task executor separate
      // from the shell's; its last two arguments are null.
      myOpenRoutine = (IOpenSnapshotRoutine) Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.OpenSnapshotRoutine"),
        lifetime, Logger.GetLogger("OpenSnapshotRoutine"), myDialogs, new LocalWorkspaceFactory(lifetime, myShell, new JetBrains.dotCover.Core.Workspaces.Model.WorkspacesRegistry(lifetime)), presentationFactory, myToolWindows, threading, new UITaskExecutor(), null, null);
      // Registered so that later lookups through the shell return this same instance.
      myShell.Register(myOpenRoutine);
    }

    [TearDown]
    public void TearDown()
    {
      // Terminating first lets components end while the folder still exists. The context is then
      // cleared so it does not outlive the test on this thread.
      myLifetime.Terminate();
      SynchronizationContext.SetSynchronizationContext(null);
      // The recursive delete removes every snapshot and any file written beside it.
      Directory.Delete(myFolder, true);
    }

    /// <summary>
    /// Writes a snapshot named name plus ".dcvr" into the test's folder and returns its full path.
    /// Tests see that name, without the extension, come back as the presentation's name, e.g.
    /// "Original".
    /// </summary>
    protected string WriteSnapshot(string name, params CoveredMember[] members)
    {
      var fileName = Path.Combine(myFolder, name + ".dcvr");
      new CoverageSnapshot(members).Write(fileName);
      return fileName;
    }

    /// <summary>
    /// Each character of statements is one statement, covered when it is '1' and not covered
    /// otherwise: "110" gives {true, true, false}. The module and namespace are fixed.
    /// </summary>
    protected static CoveredMember Member(string type, string member, string statements) =>
      new CoveredMember("Tests.dll", "My.Tests", type, member, statements.Select(c => c == '1').ToArray());

    /// <summary>
    /// Last throws InvalidOperationException when no window has been shown yet.
    /// </summary>
    protected IWorkspacePresentation LastShown => myToolWindows.Shown.Last().Value;

    /// <summary>The presentation of the snapshot opened last.</summary>
    protected IWorkspacePresentation Presentation => LastShown;

    /// <summary>Opens a snapshot of these members and waits until it is shown.</summary>
    protected void OpenForTest(params CoveredMember[] members)
    {
      // Opens by path, so the dialogs are not asked.
      myOpenRoutine.OpenSnapshot(WriteSnapshot("Test", members));
      RunUntilSnapshotShown();
    }

    // The snapshot's container comes to the workspace on the shell's main thread, whose queue the test runs.
    protected static void RunUntil(Func<bool> condition)
    {
      // Pumps the current thread's dispatcher while the condition is false, for at most ten
      // seconds. The assertion then fails the test if time ran out.
      JetDispatcher.Run(() => !condition(), TimeSpan.FromSeconds(10));
      Assert.That(condition(), Is.True);
    }

    /// <summary>
    /// The save feature's presenter comes with the snapshot's container, so once it is present the
    /// presentation is complete.
    /// </summary>
    protected void RunUntilSnapshotShown() => RunUntil(() => LastShown.TryGetComponent<ISaveFeaturePresenter>() != null);
  }
}
