// Stand-in for the coverage tool's ways of highlighting coverage in the editor. The options page names them by what is
// drawn; the margin and the adornments test them under their other names: Compact is the markers alone (compact
// adornments), OnlyErrors the line background alone (no markers in the margin). The Debug… names are another version's
// of the same three.
namespace JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface
{
  public enum HighlightingMode
  {
    /// <summary>Markers in the left margin.</summary>
    Markers,

    /// <summary>The lines' background.</summary>
    LineBackground,

    /// <summary>Markers and the lines' background.</summary>
    Both,

    Compact = Markers,
    OnlyErrors = LineBackground,
    DebugMarkers = Markers,
    DebugLines = LineBackground,
    DebugMarkersAndLines = Both
  }
}
