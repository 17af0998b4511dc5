using JetBrains.Application.Settings;
using JetBrains.Application.UI.Settings;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  /// <summary>
  /// Stored preferences of the build results browser: whether its events are grouped by the members they are in, and the
  /// grouping chosen last.
  /// </summary>
  [SettingsKey(typeof(LayoutSettings), "Build results browser.")]
  public class BuildResultsBrowserSettings
  {
    [SettingsEntry(false, "Group build results by members")]
    public bool GroupBuildResultsByMembers;

    [SettingsEntry(0, "The grouping of the build results chosen last")]
    public int MruFindResultsGroupingIndex;
  }
}
