/*
 * Registers a "C++" page under the debugger options. The page hosts a step-filter view model over
 * a settings storage built from the dialog's settings context. It also adds each stored filter's
 * name to the page's search keywords, so searching the options for a filter name finds this page.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Psi.Resources;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  [OptionsPage(
    PID,
    "C++",
    typeof(PsiSymbolsThemedIcons.CppSource),
    ParentId = "Debugger",
    Sequence = 10.0,
    HelpKeyword = "Reference_Options_Tools_Debugger_CPP",
    SearchTags = new[] {"Debugger", "Step filters", "C++"})]
  internal class CppDkmDebuggerOptionsPage : CustomSimpleOptionsPage
  {
    // Page id, also passed to the OptionsPage attribute above.
    public const string PID = "CppDkmDebugger";

    [NotNull] private readonly ICppDkmDebuggerSettingsStorage myStorage;

    public CppDkmDebuggerOptionsPage(
      [JetBrains.Annotations.NotNull] Lifetime lifetime,
      [JetBrains.Annotations.NotNull] OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      // The same storage instance backs both the view model and the keyword lookup.
      myStorage = new CppDkmDebuggerSettingsStorage(optionsSettingsSmartContext);

      var optionsViewModel = new CppDkmDebuggerOptionsViewModel(myStorage);
      AddCustomOption(optionsViewModel);
    }

    public override OptionsPageKeywords GetKeywords()
    {
      // Combines the base keywords with one keyword per stored step-into filter, taken from its
      // Name. Union drops entries that compare equal.
      return new OptionsPageKeywords(base.GetKeywords()
        .Keywords
        .Union(myStorage.GetStepIntoFilters()
          .Select(p => new OptionsPageKeyword(p.Value.Name)))
        .ToList<OptionsPageKeyword>());
    }
  }
}
