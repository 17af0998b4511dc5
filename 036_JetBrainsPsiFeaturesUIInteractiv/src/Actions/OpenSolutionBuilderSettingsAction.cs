/*
 * Opens the options dialog modally on the page whose id is SolutionBuilderGeneralOptionsPage.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.Options.ThemedIcons;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  [ActionAttribute(typeof(Strings),
    nameof(Strings.SettingsPageActionText),
    Id = 4591,
    Icon = typeof(OptionsThemedIcons.Options))]
  public class OpenSolutionBuilderSettingsAction : IExecutableAction {
    /// <summary>
    /// Update returns true whatever the solution or build state, so the entry is never withheld.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var optionsForm = context.TryGetComponent<IOptionsDialogViewOwner>();
      // If the data context supplies no options dialog owner, the click does nothing.
      if (optionsForm == null)
        return;

      optionsForm.Show(WindowModality.Modal, "SolutionBuilderGeneralOptionsPage");
    }
  }
}
