// Stand-in for the platform's colour table of WinForms tool strips that takes its colours from a color theme.
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.CommonControls
{
  public class ThemedColorTable : ProfessionalColorTable
  {
    private readonly ColorTheme myColorTheme;

    public ThemedColorTable(ColorTheme colorTheme)
    {
      myColorTheme = colorTheme;
    }

    public override Color ToolStripBorder => myColorTheme.GetGDIColor(ThemeColor.ToolbarBorder);
  }
}
