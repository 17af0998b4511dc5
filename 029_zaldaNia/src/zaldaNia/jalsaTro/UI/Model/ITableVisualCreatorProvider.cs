using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;


namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides visual creators for table nodes.
  /// </summary>
  public interface ITableVisualCreatorProvider
  {
    /// <summary>
    /// Returns a visual creator for the given table node and visual kind.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="tableNode">The table node.</param>
    /// <param name="type">The kind of visual.</param>
    IVisualCreator GetVisualCreator(IInputModeContext context, INode tableNode, VisualKind type);
  }
}
