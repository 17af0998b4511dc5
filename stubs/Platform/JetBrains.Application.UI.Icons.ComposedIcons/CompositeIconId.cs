// Stand-in for the platform's id of an icon drawn as icons one over another, the first at the bottom.
using System.Collections.Generic;
using System.Linq;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons.ComposedIcons
{
  public class CompositeIconId : IconId
  {
    private CompositeIconId(IList<IconId> icons) : base(string.Join("+", icons.Select(icon => icon.Name)))
    {
      Icons = icons;
    }

    public IList<IconId> Icons { get; }

    public static CompositeIconId Compose(params IconId[] icons) => new CompositeIconId(icons);

    public override bool Equals(object obj) => obj is CompositeIconId other && Icons.SequenceEqual(other.Icons);

    public override int GetHashCode() => Name.GetHashCode();
  }
}
