/*
 * Runs Go to Type. When the Goto Everything setting is on, pressing it again while a goto popup is
 * open switches to another mode. CreateController builds the controller, lets every
 * IGotoControllerInitializer adjust it, and publishes it under GotoController for the popup's
 * lifetime. The next invocation finds that controller in the data context, and
 * GetCurrectContextControllerFactory picks the next mode from its type. IntoNavigateGlobalGroup
 * and IntoNavigateRecentGroup place the navigation actions into their menu groups.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.ActivityTrackingNew;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Options;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToText;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ActionExtensions;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  [ActionWithPsiContext(typeof(Resources.Strings), nameof(Resources.Strings.SearchEverywhereGoToType_Text), Instantiation.DemandAnyThreadSafe,
    VsShortcuts = new[] { "Control+T" }, IdeaShortcuts = new[] { "Control+N" },
    Id = 43, Kind = CompilationContextKind.COMPONENT)]
  public class GotoTypeAction : GotoDeclaredElementAction
  {
    // The data key under which the live controller is published; the mode switching reads it back.
    public static readonly DataConstant<GotoByNameController> GotoController = new DataConstant<GotoByNameController>("CurrentGotoController");

    protected override GotoByNameController CreateController(Lifetime lifetime, ISolution solution,
      IShellLocks locks, IDataContext context)
    {
      // The factory is invoked at once with the same lifetime, so the controller lives as long as
      // the action's popup.
      var gotoByNameController = GetCurrectContextControllerFactory(lifetime, solution, locks, context)(lifetime);

      // Every initializer configures the controller before it becomes visible through the data
      // context.
      foreach (var gotoControllerInitializer in solution.GetComponents<IGotoControllerInitializer>())
        gotoControllerInitializer.Initialize(context, gotoByNameController);

      // While lifetime is alive, context lookups of GotoController return this controller; the
      // mode switching depends on this.
      Shell.Instance.GetComponent<DataContexts>().RegisterDataRule(
        lifetime, new DataRule<GotoByNameController>("GetCurrentGotoController", GotoController, gotoByNameController));
      return gotoByNameController;
    }

    [NotNull]
    protected override Func<Lifetime, GotoByNameController> GetCurrectContextControllerFactory(Lifetime lifetime, ISolution solution,
      IShellLocks locks, IDataContext context)
    {
      // Stays null when the setting is off or no branch matches, which selects the plain Go to
      // Type factory below.
      Func<Lifetime, GotoByNameController> result = null;
      var windowContext = solution.GetComponent<IMainWindowPopupWindowContext>();
      var settingsStore = Shell.Instance.GetComponent<ISettingsStore>();
      // The setting is read application-wide at each invocation.
      var enableGotoEveryThing = settingsStore.BindToContextTransient(ContextRange.ApplicationWide).GetValue(SearchAndNavigationOptions.EnableGotoEverything);
      if (enableGotoEveryThing)
      {
        // A null context yields null here, which takes the Goto Everything branch.
        var gotoByNameController = context?.GetData(GotoController);
        var tracking = Shell.Instance.GetComponent<Application.ActivityTrackingNew.UsageStatistics>();
        // Example: the first press with no popup gives Everything, the next press gives Type, then
        // Text, then Everything again. A Text controller maps back to Everything.
        if (gotoByNameController == null || gotoByNameController is GotoTextController)
        {
          result = lt =>
            GotoEverythingController.CreateGotoEverythingController(lt,
              solution, 0, locks, new GotoByNameModel(lt), windowContext);
          tracking.TrackAction("GotoEverything");
        }
        else if (gotoByNameController is GotoTypeController)
        {
          result = lt =>
            GotoTextController.Create(lt, solution, 0, locks, new GotoByNameModel(lt), windowContext);
          tracking.TrackAction("GotoText");
        }
        else if (gotoByNameController is GotoEverythingController)
        {
          result = lt =>
            GotoTypeController.CreateGotoTypeController(lt, solution, 0, locks, windowContext);
          tracking.TrackAction("GotoType");
        }
        else tracking.TrackAction("GoToType");
      }

      // This is the default path, and it is always used when Goto Everything is disabled.
      return result ?? (lt => GotoTypeController.CreateGotoTypeController(lt, solution, 0, locks, windowContext));
    }

    protected override string GetShowInFindResultsTitle(GotoByNameController controller, string filterString)
    {
      // Text search results get the title from GotoTextAction; every other controller uses the
      // base title.
      if (controller is GotoTextController)
        return GotoTextAction.GetShowInFindResultsTitle(filterString);

      return base.GetShowInFindResultsTitle(controller, filterString);
    }
  }

  /// <summary>
  /// The constructor parameters, not its empty body, name the actions placed at the start of
  /// NavigateGlobalGroup, in parameter order.
  /// </summary>
  public class IntoNavigateGlobalGroup : IAction, IInsertFirst<NavigateGlobalGroup>
  {
    public IntoNavigateGlobalGroup(GotoTypeAction gotoTypeAction, GotoFileAction gotoFileAction, GotoSymbolAction gotoSymbolAction,
      GotoTextAction gotoTextAction, GotoFileMemberAction gotoFileMemberAction, GotoActionAction gotoActionAction)
    {
    }
  }

  /// <summary>
  /// The constructor parameters name the recent-files and recent-edit actions placed at the start
  /// of NavigateRecentGroup.
  /// </summary>
  public class IntoNavigateRecentGroup : IAction, IInsertFirst<NavigateRecentGroup>
  {
    public IntoNavigateRecentGroup(GotoRecentFilesAction gotoRecentFilesAction,
      JetBrains.MelbeTra.Features.Navigation.Core.RecentFiles.GotoRecentEditsAction gotoRecentEditsAction,
      JetBrains.MelbeTra.Features.Navigation.Core.RecentFiles.GotoLastEditLocationAction gotoLastEditLocationAction)
    {
    }
  }
}
