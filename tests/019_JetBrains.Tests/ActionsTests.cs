using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Collections.Viewable;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.DebugActions;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Package;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.UI.Menu;
using JetBrains.Platform.RdFramework.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.UI.WindowManagement;
using JetBrains.Rd.Reflection;
using JetBrains.Rider.Model;
using JetBrains.VsIntegration.Shell.Actions.Revised.MenuDef;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class ActionsTests
  {
    private const string HealthCheck = "WindowFrameGenericPaneHwndHealthCheck";

    /// <summary>
    /// The IDE asks the backend over the protocol to run one of its actions by id: the backend's actions interop runs
    /// the action's handler in the data context made of the constants sent, and the handler asks the IDE to show its
    /// control panel.
    /// </summary>
    [Test]
    public void TheIdeRunsAnActionOfTheBackend()
    {
      using (var ends = new ShellEnds())
      {
        var panel = new IdeControlPanel();
        ends.Frontend.InitBind(panel, ends.Lifetime);
        BackendShell.Create(ends);
        var actions = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendActionsInterop>(ends.Lifetime);

        var evaluated = actions.EvaluateAsync(new ActionUpdateRequest(new List<RdDataConstant>(), HealthCheck));
        Assert.That(evaluated.Wait(ShellEnds.Timeout) && evaluated.Result.Available, Is.True);
        Assert.That(actions.ExecuteAsync(ends.Lifetime, HealthCheck, new List<RdDataConstant>()).Wait(ShellEnds.Timeout), Is.True);
        ShellEnds.WaitFor(() => panel.Shown == 1, "the control panel was not shown");
      }
    }

    /// <summary>An id that no action has fails the IDE's call.</summary>
    [Test]
    public void AnActionThatIsNotThereFailsTheCall()
    {
      using (var ends = new ShellEnds())
      {
        BackendShell.Create(ends);
        var actions = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendActionsInterop>(ends.Lifetime);

        var execute = actions.ExecuteAsync(ends.Lifetime, "NoSuchAction", new List<RdDataConstant>());
        Assert.That(() => execute.Wait(ShellEnds.Timeout), Throws.Exception);
      }
    }

    /// <summary>
    /// An action whose shortcut Visual Studio also binds: while the IDE lists it as conflicting, the IDE decides on
    /// each run whether the backend's handler runs (the next handler) or the event stops there.
    /// </summary>
    [Test]
    public void AConflictingShortcutRunsTheActionOnlyWhenTheIdeSaysSo()
    {
      using (var ends = new ShellEnds())
      {
        var panel = new IdeControlPanel();
        var conflicts = new IdeShortcutConflicts();
        ends.Frontend.InitBind(panel, ends.Lifetime);
        ends.Frontend.InitBind(conflicts, ends.Lifetime);
        BackendShell.Create(ends);
        var actions = ends.Frontend.ActivateBindProxy<IVisualStudioToBackendActionsInterop>(ends.Lifetime);
        conflicts.ConflictActionIds.Add(HealthCheck);

        conflicts.Continuation = ShortcutConflictHandlerContinuation.Stop;
        Run(actions, ends.Lifetime);
        ShellEnds.WaitFor(() => conflicts.Asked == 1, "the IDE was not asked");
        Assert.That(panel.Shown, Is.Zero);

        conflicts.Continuation = ShortcutConflictHandlerContinuation.NextExecute;
        Run(actions, ends.Lifetime);
        ShellEnds.WaitFor(() => panel.Shown == 1, "the control panel was not shown");
        Assert.That(conflicts.Asked, Is.EqualTo(2));
      }
    }

    private static void Run(IVisualStudioToBackendActionsInterop actions, Lifetime lifetime) =>
      Assert.That(actions.ExecuteAsync(lifetime, HealthCheck, new List<RdDataConstant>()).Wait(ShellEnds.Timeout), Is.True);

    /// <summary>
    /// The IDE's list of the backend's actions: each with the Visual Studio commands it overrides, read from its
    /// attributes (optional flags that are absent are false); a group is described as a group. The backend's menus as
    /// the IDE lists them: the product's menu among Visual Studio's main menu holds the start of the shell and the main
    /// menu's group, and the internal dumps menu its dumps, in order.
    /// </summary>
    [Test]
    public void TheActionDefsTellTheCommandsTheyOverrideAndTheMenusHoldTheirEntries()
    {
      using (var ends = new ShellEnds())
      {
        var defs = BackendShell.Create(ends).Get<IVisualStudioToBackendActionDefsInterop>();

        var all = defs.GetAllActionDefsAsync(ends.Lifetime).Result.ToList();

        var overriding = all.OfType<VsActionDefDescriptorLite>().Single(descriptor => ((IActionDefWithId) descriptor.Definition).ActionId == "OverridingTest");
        var vsOverride = overriding.VsActionOverrides.Single();
        Assert.That(new[] {vsOverride.VsOverriddenAction, vsOverride.HideVsCommand.ToString()}, Is.EqualTo(new[] {"(guid:882)", "False"}));
        Assert.That(all.OfType<VsActionGroupDefDescriptorLite>().Any(descriptor => ((IActionDefWithId) descriptor.Definition).ActionId == "InternalOopMenu"), Is.True);

        Type[] Entries(Type menu) => ((ActionDefs.ActionGroupDef) all.OfType<VsActionGroupDefDescriptorLite>()
          .Single(descriptor => ((ActionDefs.ActionDef) descriptor.Definition).HandlerType == menu).Definition)
          .RawChildren.Select(entry => ((ActionDefs.ActionDef) entry).HandlerType).ToArray();

        Assert.That(Entries(typeof(VsMelbeTraMenu)), Is.EqualTo(new[] {typeof(PackageStartShell), typeof(VsMainMenuGroup)}));
        Assert.That(Entries(typeof(VisualStudioIntoInternalDumpsMenu)),
          Is.EqualTo(new[] {typeof(DumpProjectFileTypes), typeof(DumpProfileSettingsTree), typeof(DumpToolWindowStateActionHandler)}));
      }
    }

    /// <summary>An action of this test that takes the place of a Visual Studio command.</summary>
    [Action("Overriding Test")]
    [VsOverrideAction("(guid:882)")]
    public sealed class OverridingTestAction : IExecutableAction
    {
      public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) => true;

      public void Execute(IDataContext context, DelegateExecute nextExecute)
      {
      }
    }

    /// <summary>The IDE's fix of the window frames: it counts the times its control panel is shown.</summary>
    private sealed class IdeControlPanel : RdExtReflectionBindableBase, IHackFixWindowFrameGenericPaneHwndDestroy
    {
      public int Shown;

      public void ShowControlPanelView() => Shown++;
    }

    /// <summary>The IDE's shortcuts that Visual Studio also binds: it answers each conflict as set, and counts them.</summary>
    private sealed class IdeShortcutConflicts : RdExtReflectionBindableBase, IShortcutConflictHandlerInterop
    {
      public volatile int Asked;
      public ShortcutConflictHandlerContinuation Continuation;

      public IViewableList<string> ConflictActionIds { get; private set; }

      public bool IsActionCalledByShortcut(string actionId) => true;

      public ShortcutConflictHandlerContinuation OnConflictingAction(string actionId)
      {
        Asked++;
        return Continuation;
      }
    }
  }
}
