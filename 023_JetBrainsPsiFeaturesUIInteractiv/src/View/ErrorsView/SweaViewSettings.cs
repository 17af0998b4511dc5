using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
  /// <summary>
  /// The settings of the errors view: whether it shows the new tree of issues or the older one.
  /// </summary>
  [SettingsKey(typeof(HighlightingSettings), "The errors view")]
  public class SweaViewSettings
  {
    [SettingsEntry(true, "Whether the errors view shows the new tree of issues")]
    public bool UseNewTree;
  }
}
