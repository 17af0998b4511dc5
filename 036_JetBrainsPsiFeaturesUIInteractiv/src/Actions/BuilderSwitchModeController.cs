/*
 * Fills the BuilderMultiModeActionGroup action definition with one action per builder mode
 * provider, ordered by ascending Priority, and reports through IsValid whether that happened. The
 * controller is created on each shell-local solution load. It needs at least two providers with
 * distinct Mode values; otherwise it leaves the group untouched and sets IsValid to false.
 */
using System;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
  /// <summary>
  /// Empty action group which switch between implementations based on initial configuratoin.
  /// </summary>
  public class BuilderMultiModeActionGroup : IAction
  {
  }

  [ShellComponent(Instantiation.OnEveryShellLocalSolutionLoad)]
  public class BuilderSwitchModeController 
  {
    public IProperty<bool> IsValid { get; }
    
    public BuilderSwitchModeController(Lifetime lifetime, IActionManager actionManager, IReadyImmutableList<IBuilderModeProvider> builderModeProviders)
    {
      IsValid = new Property<bool>(lifetime, "BuilderSwitchModeController::IsValid");
      
      // With zero or one provider there is no mode to switch between, so no actions are added to
      // the group.
      if (builderModeProviders.Count < 2)
      {
        IsValid.Value = false;
        return;
      }

      // Providers sharing a Mode are treated as a configuration error, and none of them is added.
      if (builderModeProviders.GroupBy(x => x.Mode).Any(x => x.Count() > 1))
      {
        Logger.LogError("Wrong BuilderModeProviders");
        IsValid.Value = false;
        return;
      }

      var group = actionManager.Defs.GetActionDef<BuilderMultiModeActionGroup>() as IActionGroupDef;
      Assertion.NotNull(group, "actionManager.Defs.GetActionDef<BuilderMultiModeActionGroup>() as IActionGroupDef");
      // Lower Priority comes first, so a provider with 10 is added before one with 20.
      foreach (var provider in builderModeProviders.OrderBy(x => x.Priority))
      {
        group.RawChildren.Add(provider.GetAction());
      }
  
      IsValid.Value = true;
    }
  }
}
