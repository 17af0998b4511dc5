/*
 * Builds the build-mode switch entry at the end of SolutionBuilderSwitchBuildModeActions. The
 * entry is hidden unless a valid BuilderSwitchModeController exists, and its text is titled with
 * the provider of the current mode.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.I18n;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
  public class SwitchBuilder : IPresentableAction, IInsertLast<SolutionBuilderSwitchBuildModeActions>
  {
    /// <summary>
    /// The parameters name the group, separator and settings action placed alongside this entry;
    /// the body is empty.
    /// </summary>
    public SwitchBuilder(BuilderMultiModeActionGroup builderMultiModeActionGroup, Separator sep,
      OpenSolutionBuilderSettingsAction settings)
    {

    }

    public bool Update(IDataContext context, ActionPresentation actionPresentation)
    {
      var switchModeController = context.TryGetComponent<BuilderSwitchModeController>();
      // A missing controller or an invalid one hides the item and still returns true.
      if (switchModeController == null)
      {
        actionPresentation.Visible = false;
        return true;
      }

      if (switchModeController.IsValid.Value)
        actionPresentation.Visible = true;
      else
      {
        actionPresentation.Visible = false;
        return true;
      }

      var buildSettingsManager = context.TryGetComponent<IMelbeTraBuildSettingsManager>();
      // Without the settings manager this returns false, and Visible stays true from the step
      // above.
      if (buildSettingsManager == null)
        return false;

      var providers = context.GetComponents<IBuilderModeProvider>();

      // For example, if MelbeTraBuildIsUsed is true, the provider whose Mode is No is picked; if
      // it is false, the one with UseVisualStudioSolutionBuilders is picked.
      var mode = buildSettingsManager.MelbeTraBuildIsUsed.Value ? UseMsbuildSolutionBuilderFlag.No : UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders;
      var currentMode = providers.FirstOrDefault(x => x.Mode == mode);

      // If no provider reports that mode, Strings.Unknown_Text fills the title instead.
      var title = currentMode != null
        ? currentMode.Title
        : Strings.Unknown_Text;

      actionPresentation.Text = Strings.Settings_Build_Text.Format(title);
      return true;
    }
  }
}
