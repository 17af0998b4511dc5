// Stand-in for the IDE integration's lookup of the Visual Studio text view that shows a text control.
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl
{
  public static class TextControlIdVsViewEx
  {
    /// <summary>The view of the text control; null when Visual Studio shows it in none.</summary>
    public static IWpfTextView GetVsTextView(this RunningTextControlId id, MapTextControlIdsToTextViews map) => map.TryGetTextView(id);

    /// <summary>As GetVsTextView.</summary>
    public static IWpfTextView TryGetVsTextView(this RunningTextControlId id, MapTextControlIdsToTextViews map) => map.TryGetTextView(id);
  }
}
