/*
 * SweaSolution assembles a solution with its component container, settings, host and action data
 * context, and every test in these files uses it; SweaActionsTests checks the pause,
 * resource-utilization, reanalyse and warnings-mode actions against it. The constructor registers
 * catalog-made components and explicit instances, adds any host parts, attaches the container to
 * the solution and starts the shell, then adds data rules for the solution and the container.
 * Actions reach the solution through Context and the rules on DataContexts, and tests fetch
 * components with Get. Disposing ends the lifetime that owns the container and every rule
 * registered on Lifetime.
 */
using System.IO;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Settings.Store;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  /// <summary>The IDE with the solution-wide analysis and WPF UI.</summary>
  public interface ISweaTestZone : SweaZone, IWpfUIEnvZone
  {
  }

  /// <summary>An open solution whose components the container makes, as the IDE does, and the data context that the
  /// IDE runs the actions in.</summary>
  public sealed class SweaSolution : System.IDisposable
  {
    /// <summary>
    /// Owns the container, the solution lifetimes and every data rule registered with Lifetime;
    /// Dispose ends it.
    /// </summary>
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    /// <summary>The host's parts (e.g. its editors) go in the solution's container beside the components.</summary>
    public SweaSolution(params object[] hostParts)
    {
      // Made first because the host, the container and SolutionSettings all share this one store.
      Settings = new SettingsStore();
      // The catalog reads the parts in the test directory for the zone ISweaTestZone.
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ISweaTestZone));
      // Only the solution's path is given; this code writes no file there.
      Solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "swea.sln")), null, null, null, null);
      var catalogSet = new ShellPartCatalogSet(catalog);
      var locks = new JetBrains.Application.Threading.ShellLocks();
      ActionManager = new ActionManager();
      Host = new IdeHost(locks, Settings, ActionManager);
      // The same locks, settings and action manager go to both the host and the container, so
      // components and tests see the same state.
      Container = new ComponentContainer(myLifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(catalogSet)
        .Register(catalogSet).Register(Solution).Register(Settings).Register(new SolutionSettings(Settings)).Register(locks)
        .Register(Host).Register(ActionManager).Register(new ToolWindowManager()).Register(new GroupingEventFactory(locks))
        .Register(new ProjectModelElementPresentationService())
        .Register(new SolutionLifetimes(myLifetime.Lifetime));
      // GroupingManager takes the container itself, so it is registered once the container exists.
      Container.Register(new GroupingManager(Container));
      // Host parts such as Editors or Wiki are registered as given, beside the components.
      foreach (var part in hostParts)
        Container.Register(part);
      // Get resolves components through the solution, so the container is attached before the
      // shell starts and before any Get.
      SolutionModelEx.AttachComponentContainer(Solution, Container);
      // The components are made as they are asked for (the IDE's own engine parts that no test needs are not made).
      JetBrains.MelbeTra.Resources.Shell.Shell.Start(Container);
      DataContexts = ActionManager.DataContexts;
      DataContexts.RegisterDataRule(myLifetime.Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) Solution);
      DataContexts.RegisterDataRule(myLifetime.Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) Container);
      // The empty context gets its data from the registered rules when an action asks, so rules
      // that tests register later are seen too.
      Context = DataContexts.Empty;
    }

    /// <summary>The IDE's parts that the solution's components take: its UI application, status bar, action bars and
    /// the composing of components.</summary>
    public sealed class IdeHost : IUIApplication, IStatusBar, IActionBarManager, IAsyncComposeManager
    {
      /// <summary>
      /// One object serves several host interfaces; Threading returns the same locks object.
      /// </summary>
      public IdeHost(IShellLocks locks, ISettingsStore settings, IActionManager actionManager)
      {
        ShellLocks = locks;
        Settings = settings;
        ActionManager = actionManager;
      }

      public IShellLocks ShellLocks { get; }
      public IThreading Threading => ShellLocks;
      public ISettingsStore Settings { get; }
      public IActionManager ActionManager { get; }
      public string StatusText { get; private set; }
      public void ClearText() => StatusText = null;
      /// <summary>
      /// The `important` flag is ignored; ClearText resets the text to null.
      /// </summary>
      public void SetText(string text, bool important) => StatusText = text;
    }

    public IdeHost Host { get; }
    public ActionManager ActionManager { get; }
    public SettingsStore Settings { get; }
    public SolutionElement Solution { get; }
    public ComponentContainer Container { get; }
    public DataContexts DataContexts { get; }
    public IDataContext Context { get; }
    public Lifetime Lifetime => myLifetime.Lifetime;

    /// <summary>
    /// Components come from the container attached to the solution.
    /// </summary>
    public T Get<T>() where T : class => Solution.GetComponent<T>();

    public void Dispose() => myLifetime.Terminate();
  }

  public class SweaActionsTests
  {
    [Test]
    public void PauseContinueFollowsTheConfiguration()
    {
      using var swea = new SweaSolution();
      var configuration = swea.Get<SolutionAnalysisConfiguration>();
      var action = new PauseContinueAction();
      var presentation = new ActionPresentation();

      // Off: unavailable, with the pause's caption.
      Assert.That(action.Update(swea.Context, presentation, null), Is.False);
      Assert.That(presentation.Image, Is.SameAs(SolutionAnalysisThemedIcons.SolutionAnalysisPause.Id));

      configuration.Enabled.Value = true;
      Assert.That(action.Update(swea.Context, presentation, null), Is.True);
      // Executing while enabled sets PausedByUser, and the image becomes the continue icon.
      action.Execute(swea.Context, null);
      Assert.That(configuration.PausedByUser.Value, Is.True);
      Assert.That(action.Update(swea.Context, presentation, null), Is.True);
      Assert.That(presentation.Image, Is.SameAs(SolutionAnalysisThemedIcons.SolutionAnalysisContinue.Id));

      // While the system holds the analysis, the user's pause can't be switched.
      configuration.PausedBySystem.Value = true;
      Assert.That(action.Update(swea.Context, presentation, null), Is.False);
    }

    [Test]
    public void ResourceUtilizationModesAndHighUntilFinished()
    {
      using var swea = new SweaSolution();
      var configuration = swea.Get<SolutionAnalysisConfiguration>();
      var low = new SetResourceUtilizationLowAction();
      var untilFinished = new SetResourceUtilizationHighUntilFinishedAction();
      var presentation = new ActionPresentation();

      // Sets High together with the until-finished flag, and its check mark shows.
      untilFinished.Execute(swea.Context, null);
      Assert.That(configuration.ResourcesUtilization.Value, Is.EqualTo(SolutionAnalysisResourcesUtilization.High));
      Assert.That(configuration.ResourcesUtilizationHighEnabledUntilFinished.Value, Is.True);
      untilFinished.Update(swea.Context, presentation, null);
      Assert.That(presentation.Image, Is.SameAs(CommonThemedIcons.MenuItemCheck.Id));
      // The mode isn't checked while the temporary one is on, even when it is the one in force.
      new SetResourceUtilizationHighAction().Update(swea.Context, presentation, null);
      Assert.That(presentation.Image, Is.Null);

      // Choosing a mode ends the temporary one.
      low.Execute(swea.Context, null);
      // Low means OneCore, and choosing it clears the until-finished flag.
      Assert.That(configuration.ResourcesUtilization.Value, Is.EqualTo(SolutionAnalysisResourcesUtilization.OneCore));
      Assert.That(configuration.ResourcesUtilizationHighEnabledUntilFinished.Value, Is.False);
      Assert.That(low.Update(swea.Context, presentation, null), Is.True);
      Assert.That(presentation.Image, Is.SameAs(CommonThemedIcons.MenuItemCheck.Id));
    }
    [Test]
    public void ReanalysingAllFilesAsksFirstAndFollowingWarningsSwitchesTheMode()
    {
      using var swea = new SweaSolution();
      var configuration = swea.Get<SolutionAnalysisConfiguration>();
      var manager = swea.Get<SolutionAnalysisManager>();
      var requests = 0;
      manager.ReanalyzeAllRequested += () => requests++;
      var reanalyze = new ReanalyzeAllFilesAction();

      // Update is false until both Enabled and Loaded are set.
      Assert.That(reanalyze.Update(swea.Context, new ActionPresentation(), null), Is.False, "the analysis is off");
      configuration.Enabled.Value = true;
      configuration.Loaded.Value = true;
      Assert.That(reanalyze.Update(swea.Context, new ActionPresentation(), null), Is.True);
      var answer = JetBrains.Interop.WinApi.DialogBoxCommandId.IdNo;
      // The handler answers every message box with the current value of `answer`, read at call
      // time, so changing `answer` changes the next reply.
      JetBrains.Util.MessageBoxHandlers.MessageBoxHandlersStack.Add(swea.Lifetime, (owner, text, caption, flags) => answer);
      reanalyze.Execute(swea.Context, null);
      // Answering No raises no request.
      Assert.That(requests, Is.EqualTo(0));
      answer = JetBrains.Interop.WinApi.DialogBoxCommandId.IdYes;
      reanalyze.Execute(swea.Context, null);
      Assert.That(requests, Is.EqualTo(1));

      // Warnings: followed and shown, then hidden but followed; a confirmation first when the host asks for one.
      var warnings = new IncludeWarningsInSweaAction();
      // The warnings action toggles the mode, and Checked shows whether warnings are included.
      var presentation = new CheckedActionPresentation();
      Assert.That(warnings.Update(swea.Context, presentation), Is.True);
      Assert.That(presentation.Checked, Is.False);
      warnings.Execute(swea.Context);
      warnings.Update(swea.Context, presentation);
      Assert.That(presentation.Checked, Is.True);
      var confirmation = swea.Get<JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI.SolutionAnalysisWarningsModeConfirmation>();
      // With ConfirmationRequired, Execute raises ConfirmationRequested, and the mode changes only
      // when the captured ok callback runs.
      confirmation.ConfirmationRequired = true;
      System.Action confirm = null;
      confirmation.ConfirmationRequested += (ok, cancel) => confirm = ok;
      warnings.Execute(swea.Context);
      warnings.Update(swea.Context, presentation);
      Assert.That(presentation.Checked, Is.True, "not before it is confirmed");
      // Running the ok callback applies the change, so the action reads as unchecked.
      confirm();
      warnings.Update(swea.Context, presentation);
      Assert.That(presentation.Checked, Is.False);
    }
  }
}
