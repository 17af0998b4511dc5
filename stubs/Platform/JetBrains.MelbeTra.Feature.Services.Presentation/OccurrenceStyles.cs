// Stand-in for the navigation engine's styles of occurrences' texts (an engine, not rebuilt): additional information
// is grey.
using JetBrains.Application;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Presentation
{
  [ShellComponent]
  public class OccurrenceStyles
  {
    public static readonly TextStyle AdditionalInfoTextStyle = TextStyle.FromForeColor(System.Drawing.Color.Gray);
  }
}
