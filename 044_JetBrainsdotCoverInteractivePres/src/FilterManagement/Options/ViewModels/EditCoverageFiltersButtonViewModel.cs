/*
 * Options-page entry that shows a prefix label and a button. The button's command invokes the
 * filter-editing routine, and the prefix text is exposed as a search keyword for the options
 * dialog.
 */
using System.Collections.Generic;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options.ViewModels
{
  public class EditCoverageFiltersButtonViewModel : OptionEntityPrimitive
  {
    public EditCoverageFiltersButtonViewModel([NotNull] Lifetime lifetime, [NotNull] EditFiltersRoutine editFiltersRoutine,
                                              [NotNull] string prefixText, [NotNull] string buttonText)
      : base(lifetime)
    {
      PrefixText    = prefixText;
      ButtonText    = buttonText;
      // The command calls EditFilters on the routine each time it is executed.
      EditCommand   = new DelegateCommand(editFiltersRoutine.EditFilters);
    }

    [NotNull]
    public string PrefixText { get; }

    [NotNull]
    public string ButtonText { get; }

    [NotNull]
    public ICommand EditCommand { get; }

    /// <summary>
    /// Only the prefix text is offered as a keyword, so searching for the button text does not
    /// match this entry.
    /// </summary>
    public override IEnumerable<Application.UI.Options.OptionsDialog.OptionsPageKeyword> GetKeywords()
    {
      yield return new Application.UI.Options.OptionsDialog.OptionsPageKeyword(PrefixText);
    }
  }
}
