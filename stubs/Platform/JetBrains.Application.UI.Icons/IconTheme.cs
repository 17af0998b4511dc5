// Stand-in for the platform's theme of the icons: the aspects that its icons are drawn in; themes of the same aspects
// are equal.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.Icons
{
  public sealed class IconTheme
  {
    private IconTheme(IList<GenericIconThemeAspect> aspects)
    {
      Aspects = aspects;
    }

    public IList<GenericIconThemeAspect> Aspects { get; }

    public static IconTheme FromSingleAspect(GenericIconThemeAspect aspect) => new IconTheme(new[] {aspect});

    public override bool Equals(object obj) => obj is IconTheme other && Aspects.SequenceEqual(other.Aspects);

    public override int GetHashCode() => Aspects.Aggregate(17, (hash, aspect) => hash * 31 + (int) aspect);
  }
}
