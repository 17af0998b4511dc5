// Stand-in for the product's helpers that present occurrences: an occurrence at a range by its text, the delimiter after
// its container, a breakpoint's icon by its state.
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.UI.ThemedIcons;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public static class OccurrencePresentationUtil
  {
    public const string TextContainerDelimiter = " in ";

    /// <summary>The text of the occurrence's range, trimmed when asked.</summary>
    public static RichText GetRichText(RangeOccurrence occurrence, bool trim, OccurrenceInformationManager manager)
    {
      var text = occurrence.GetText() ?? string.Empty;
      return new RichText(trim ? text.Trim() : text);
    }

    public static IconId GetBreakpointIcon(IVsBreakpointDescriptor breakpoint) =>
      breakpoint.Enabled ? VsDebuggerThemedIcons.BreakpointEnabled.Id : VsDebuggerThemedIcons.BreakpointDisabled.Id;
  }
}
