// Stand-in for the platform's font for WPF: its family, size, style and weight (a regular font).
using System.Windows;
using System.Windows.Media;

namespace JetBrains.Application.UI.Components.Fonts
{
  public class AvalonFont
  {
    private readonly string myFamilyName;

    public AvalonFont(string familyName, double size)
    {
      myFamilyName = familyName;
      Size = size;
    }

    public FontFamily FontFamily => new FontFamily(myFamilyName);

    public double Size { get; }

    public FontStyle Style => FontStyles.Normal;

    public FontWeight Weight => FontWeights.Normal;
  }
}
