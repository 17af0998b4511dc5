using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  /// <summary>
  /// This action belongs to Reshaper solution builder group of actions
  /// </summary>

  [Action("Build.SolutionConfigurations", "SolutionConfigurations")]
  [VsOverrideAction("({5efc7975-14bc-11cf-9b2b-00aa00573819}:684)")] // ID_BUILD_SOLUTIONCONFIGURATIONS
  public class ChooseSolutionConfigurationsAction : DisabledOnBuildingAction {
  }
}
