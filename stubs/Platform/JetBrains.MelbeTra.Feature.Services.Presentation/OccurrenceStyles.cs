// Stand-in for the navigation engine's styles of occurrences' texts (an engine, not rebuilt): additional information
// is grey, in every theme.
using JetBrains.Application;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Presentation
{
  [ShellComponent]
  public class OccurrenceStyles
  {
    public static readonly TextStyle AdditionalInfoTextStyle = TextStyle.FromForeColor(System.Drawing.Color.Gray);

    /// <summary>Runs the presentation with the light theme's styles (the themes are the host's: the styles are one here).</summary>
    public void UsingLightTheme(System.Action action) => action();
  }
}
