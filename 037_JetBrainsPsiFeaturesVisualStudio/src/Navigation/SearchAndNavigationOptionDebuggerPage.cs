/*
 * Registers an options page that renders inline inside the "VsDebuggerInternal" parent page and is
 * marked for the debugger zone and the internal-visibility zone. The page shows a single combo box
 * bound to the DebuggerMode entry of SearchAndNavigationSettings, captioned by the resource string
 * passed alongside it.
 */
using System.Linq.Expressions;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.IDE.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation.Options;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;
using JetBrains.MelbeTra.Features.Navigation.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation
{
  [OptionsPage(PID, "Navigation", typeof(FeaturesFindingThemedIcons.SearchOptionsPage),
    ParentId = "VsDebuggerInternal",
    NestingType = OptionPageNestingType.Inline,
    NameResourceType = typeof (Strings), NameResourceName = nameof(Strings.NavigationOptionPageTitle))]
  [ZoneMarker(typeof(IVsDebuggerZone))]
  [ZoneMarker(typeof(IInternalVisibilityZone))]
  public class SearchAndNavigationOptionDebuggerPage : BeSimpleOptionsPage
  {
    /// <summary>
    /// Page identifier passed to the OptionsPage attribute.
    /// </summary>
    public const string PID = "DebuggerNavigationOptions";
    public SearchAndNavigationOptionDebuggerPage(Lifetime lifetime, OptionsPageContext optionsPageContext, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsPageContext, optionsSettingsSmartContext)
    {
      // The lambda is an expression over the settings key that identifies which setting the combo
      // reads and writes, here DebuggerMode. The combo choices come from that setting's enum type.
      AddComboEnum((SearchAndNavigationSettings k) => k.DebuggerMode, Strings.NavigateToActualTypeInGoToDeclaration_ComboEnum_Caption);
    }
  }
}
