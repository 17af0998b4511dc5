// Stand-in for the platform's makers of the IDE's UI models: a grid, a header, a model's icon.
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.Icons;

namespace JetBrains.IDE.UI.Extensions
{
  public static class BeControls
  {
    public static BeGrid GetGrid(GridOrientation orientation) => new BeGrid(orientation);

    /// <summary>A header's label; the id is the control's, for automation.</summary>
    public static BeLabel GetHeader(string text, string id) => new BeLabel(text, true);

    public static Icon GetIcon(IconId iconId, JetBrains.IDE.UI.IIconHost iconHost) => iconHost.Transform(iconId);
  }
}
