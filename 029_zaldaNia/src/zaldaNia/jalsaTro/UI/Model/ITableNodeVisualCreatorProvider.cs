/*
 * Declares one method that returns a visual creator for a table node and a drag kind.
 */
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface ITableNodeVisualCreatorProvider {
        IVisualCreator GetVisualCreator(IInputModeContext context, INode tableNode, DragOperationKind type);
    }
}
