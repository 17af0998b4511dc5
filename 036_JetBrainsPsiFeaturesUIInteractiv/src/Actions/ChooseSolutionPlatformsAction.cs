using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
  /// <summary>
  /// This action belongs to Reshaper solution builder group of actions
  /// </summary>
  [ActionAttribute("Build.SolutionPlatforms", "SolutionPlatforms")]
  [VsOverrideAction("({1496a755-94de-11d0-8c3f-00c04fc2aae2}:1990)")]
  public class ChooseSolutionPlatformsAction : DisabledOnBuildingAction
  {

  }
}
