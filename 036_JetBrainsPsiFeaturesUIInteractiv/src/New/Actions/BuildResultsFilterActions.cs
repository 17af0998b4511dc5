using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.Actions
{
  /// <summary>
  /// The build results' group of filter actions on their action bar.
  /// </summary>
  [ActionGroup("BuildResultsFilterActions", ActionGroupInsertStyles.Embedded)]
  public class BuildResultsFilterActions : IAction
  {
  }
}
