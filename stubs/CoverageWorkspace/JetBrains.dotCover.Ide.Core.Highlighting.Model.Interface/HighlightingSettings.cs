// Stand-in for the coverage tool's settings of the highlighting of coverage in the editor.
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface
{
  [SettingsKey(typeof(Missing), "Coverage highlighting settings")]
  public class HighlightingSettings
  {
    [SettingsEntry(true, "Whether a snapshot's coverage is highlighted as it opens")]
    public bool HighlightingEnabledByDefault;

    [SettingsEntry(HighlightingMode.Markers, "How coverage is highlighted")]
    public HighlightingMode HighlightingMode;

    [SettingsEntry(true, "Whether the highlighting shows the results of unit tests")]
    public bool ConsiderUnitTestResultsInHighlightingColors;

    [SettingsEntry(false, "Whether markers are shaped (for the colorblind)")]
    public bool UseShapedMarkers;
  }
}
