/*
 * Fixed English texts for the parameter info popup and other views, each exposed as a read-only
 * property.
 */
namespace JetBrains.PsiFeatures.UIInteractive.Core.Resources
{
  /// <summary>The texts of the part's views.</summary>
  public static class Strings
  {
    public static string NoSuggestions_Text => "No suggestions";

    /// <summary>
    /// Both signature tooltips are format strings, and {0} must be filled before they are shown.
    /// </summary>
    public static string ShowSummaryForPreviousSignature__ToolTip => "Show summary for previous signature ({0})";

    public static string ShowSummaryForNextSignature__ToolTip => "Show summary for next signature ({0})";

    public static string ClickToShowSummaryForThisSignature_Text => "Click to show summary for this signature";
  }
}
