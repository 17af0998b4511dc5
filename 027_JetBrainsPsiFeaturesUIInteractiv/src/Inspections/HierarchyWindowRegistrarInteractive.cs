/*
 * Opens a hierarchy browser in its own tool window. Show registers a new hierarchy tool window
 * instance whose content is a TreeGridBrowserPanelPsi wrapped for UI automation. It keeps the
 * window title and icon bound to the descriptor's live values, and ends the descriptor's lifetime
 * when the window closes. The constructor only stores the services that each panel needs.
 * myToolWindowsAllowed, myToolWindowManager and myLifetime are inherited from
 * HierarchyWindowRegistrar.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Features.Inspections;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.Text;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.MelbeTra.Resources.Resources;
using JetBrains.Application.changes;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.Threading;
using JetBrains.UI.Controls;
using JetBrains.UI.Icons;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class HierarchyWindowRegistrarInteractive : HierarchyWindowRegistrar
  {
    /// <summary>
    /// Services stored only so they can be handed to every TreeGridBrowserPanelPsi that Show
    /// creates.
    /// </summary>
    private readonly IActionBarManager myActionBarManager;
    private readonly IUIApplication myEnvironment;
    private readonly ChangeManager myChangeManager;
    private readonly ResultListManager myResultListManager;
    private readonly IWindowsHookManager myWindowsHookManager;

    public HierarchyWindowRegistrarInteractive(Lifetime lifetime, ToolWindowManager toolWindowManager,
      IActionBarManager actionBarManager, ISolution solution, IUIApplication environment, ChangeManager changeManager, ResultListManager resultListManager, IWindowsHookManager windowsHookManager)
      : base(lifetime, solution, toolWindowManager)
    {
      myActionBarManager = actionBarManager;
      myEnvironment = environment;
      myChangeManager = changeManager;
      myResultListManager = resultListManager;
      myWindowsHookManager = windowsHookManager;
    }

    public override void Show(TreeModelBrowserDescriptor browserDescriptor)
    {
      // Showing a window while tool windows are disallowed is reported through Logger.Fail.
      if (!myToolWindowsAllowed)
        Logger.Fail("Cannot show hierarchy when tool windows are not allowed");

      // The initial caption is the descriptor's current title run through MakeTitle. The factory
      // lambda receives the content lifetime lt and the new instance twi, and builds the window
      // content.
      var toolWindowInstance =
        myToolWindowManager.Classes.GetItem<HierarchyToolWindowDescriptor>().RegisterInstance(
          myLifetime, StringUtil.MakeTitle(browserDescriptor.Title.Value), null,
          (lt, twi) =>
          {
            // Bound for the content lifetime, so later title changes keep updating the window
            // caption, each passing through MakeTitle.
            browserDescriptor.Title.FlowInto(lt, twi.Title, StringUtil.MakeTitle);
            return new AutomationWrapper(new TreeGridBrowserPanelPsi(lt, browserDescriptor, myEnvironment,
              myActionBarManager, myChangeManager, myResultListManager, myWindowsHookManager));
          });
      // The icon binding lives for the registrar's lifetime, not the window's.
      browserDescriptor.Image.FlowInto(myLifetime, toolWindowInstance.Icon); // bind icon
      // Closing the window ends its lifetime, which terminates the descriptor's LifetimeDefinition
      // and releases whatever the browser bound to it.
      toolWindowInstance.Lifetime.AddAction(() => browserDescriptor.LifetimeDefinition.Terminate());
      // EnsureControlCreated forces the factory above to run, so the panel exists before
      // Show(true) displays the window.
      toolWindowInstance.EnsureControlCreated().Show(true);
    }
  }
  /// <summary>
  /// Declares that the components in this namespace require NavigationZone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<NavigationZone>
  {
  }
}
