// Stand-in for the platform's id of an icon shown with an effect: the icon, faded to the opacity.
using JetBrains.UI.Icons;

namespace JetBrains.Application.Icons.EffectsOnIcons
{
  public class EffectOnIconId : IconId
  {
    public EffectOnIconId(IconId icon, double opacity) : base(icon.Name + "@" + opacity)
    {
      Icon = icon;
      Opacity = opacity;
    }

    public IconId Icon { get; }

    public double Opacity { get; }

    public override bool Equals(object obj) => obj is EffectOnIconId other && Equals(Icon, other.Icon) && Opacity == other.Opacity;

    public override int GetHashCode() => Name.GetHashCode();
  }
}
