// Stand-in for the platform's font of either UI framework: its family and size, and the same font for WPF.
namespace JetBrains.Application.UI.Components.Fonts
{
  public class EitherFont
  {
    public EitherFont(string familyName, double size)
    {
      FamilyName = familyName;
      Size = size;
    }

    public string FamilyName { get; }

    public double Size { get; }

    public AvalonFont AvalonFont => new AvalonFont(FamilyName, Size);
  }
}
