/*
 * Provides menu items that set how many cores solution-wide analysis uses. A shared base
 * implements both Update and Execute and relies on each subclass for its Mode and Title. The three
 * subclasses map to OneCore, MoreThanOneCore and AllCores. The check mark appears only when the
 * stored mode matches and the high-until-finished flag is off. Execute clears that flag before
 * storing the mode.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagnostics;
using JetBrains.Util;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  using Strings = JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings;

  /// <summary>
  /// The constructor receives the item actions and a separator, and its body is empty.
  /// </summary>
  public class SetResourceUtilizationMenuAction : IAction
  {
    public SetResourceUtilizationMenuAction(SetResourceUtilizationLowAction lowAction,
      SetResourceUtilizationModerateAction moderateAction,
      SetResourceUtilizationHighAction highAction,
      Separator separator,
      SetResourceUtilizationHighUntilFinishedAction highUntilFinishedAction)
    {
    }
  }

  public abstract class SetResourceUtilizationActionBase : IExecutableAction
  {
    /// <summary>
    /// Mode is the value written on Execute and compared in Update. Title is the menu text.
    /// </summary>
    public abstract SolutionAnalysisResourcesUtilization Mode { get; }
    public abstract string Title { get; }

    /// <summary>
    /// Returns true whenever a solution and its configuration exist, so every item stays clickable.
    /// Only the check image reflects the current mode.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      var solutionAnalysisConfiguration = solution.TryGetComponent<SolutionAnalysisConfiguration>(); 
      if (solutionAnalysisConfiguration == null)
        return false;

      // For example, with Mode AllCores and a stored AllCores, the item is still unchecked if
      // ResourcesUtilizationHighEnabledUntilFinished is true.
      var isCurrentMode = solutionAnalysisConfiguration.ResourcesUtilization.Value == Mode &&
        !solutionAnalysisConfiguration.ResourcesUtilizationHighEnabledUntilFinished.Value;
      // A null image shows the item without a check mark.
      presentation.Image = isCurrentMode ? CommonThemedIcons.MenuItemCheck.Id : null;
      presentation.Text = Title;
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      Assertion.NotNull(solution, "context.GetData(ProjectModelDataConstants.SOLUTION)");
      var solutionAnalysisConfiguration = solution.GetComponent<SolutionAnalysisConfiguration>();
      // The flag is cleared before the mode is set, so the next Update shows the chosen item as
      // checked.
      solutionAnalysisConfiguration.ResourcesUtilizationHighEnabledUntilFinished.Value = false;
      solutionAnalysisConfiguration.ResourcesUtilization.Value = Mode;
    }
  }

  [Action(typeof(Strings), "LowUtilization_Description_Text")]
  public class SetResourceUtilizationLowAction : SetResourceUtilizationActionBase
  {
    /// <summary>
    /// Low maps to a single core.
    /// </summary>
    public override SolutionAnalysisResourcesUtilization Mode =>
      SolutionAnalysisResourcesUtilization.OneCore;

    /// <summary>
    /// The title is read from the application resources, while the attribute names the same key on
    /// this project's Strings type.
    /// </summary>
    public override string Title => JetBrains.Application.Resources.Strings.LowUtilization_Description_Text;
  }

  [Action(typeof(Strings), "ModerateUtilization_Description_Text")]
  public class SetResourceUtilizationModerateAction : SetResourceUtilizationActionBase
  {
    /// <summary>
    /// Moderate maps to more than one core.
    /// </summary>
    public override SolutionAnalysisResourcesUtilization Mode =>
      SolutionAnalysisResourcesUtilization.MoreThanOneCore;

    public override string Title => JetBrains.Application.Resources.Strings.ModerateUtilization_Description_Text;
  }

  [Action(typeof(Strings), "HighUtilization_Description_Text")]
  public class SetResourceUtilizationHighAction : SetResourceUtilizationActionBase
  {
    /// <summary>
    /// High maps to all cores.
    /// </summary>
    public override SolutionAnalysisResourcesUtilization Mode =>
      SolutionAnalysisResourcesUtilization.AllCores;

    public override string Title => JetBrains.Application.Resources.Strings.HighUtilization_Description_Text;
  }
}
