// Stand-in for the platform's font put on a WPF control: its family and size.
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Application.UI.Components.Fonts;

namespace JetBrains.UI.Extensions
{
  public static class EitherFontApplyEx
  {
    public static void ApplyTo(this EitherFont font, Control control)
    {
      control.FontFamily = new FontFamily(font.FamilyName);
      control.FontSize = font.Size;
    }
  }
}
