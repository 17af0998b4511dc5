using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The renderer of a port style, as the other styles' renderers are named.
  /// </summary>
  public interface IPortStyleRenderer : IStyleRenderer<IPort, IPortStyle>
  {
  }
}
