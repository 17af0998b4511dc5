using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// An interface for a factory class that is used to create
  /// visualizations for tables.
  /// </summary>
  public interface ITableVisualProvider
  {
    /// <summary>
    /// Creates an <see cref="IVisualCreator"/>.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="tableNode">The <see cref="INode"/> that should be visualized.</param>
    /// <param name="type">The type of the table visualization, e.g. dragging or selection.</param>
    /// <returns>A suitable <see cref="IVisualCreator"/> instance.</returns>
    IVisualCreator GetVisualCreator(IInputModeContext context, INode tableNode, VisualRole type);
  }
}
