// Stand-in for the go-to engine's styles of occurrences' texts, the same as the navigation engine's: additional
// information is grey.
using JetBrains.UI.RichText;

namespace JetBrains.Application.Navigation.Goto.GotoAction
{
  public static class OccurrenceStyles
  {
    public static readonly TextStyle AdditionalInfoTextStyle = JetBrains.MelbeTra.Feature.Services.Presentation.OccurrenceStyles.AdditionalInfoTextStyle;
  }
}
