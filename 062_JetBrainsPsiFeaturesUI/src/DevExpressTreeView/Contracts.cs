/*
 * Declares the contracts for a tree view built over tree models, with no implementations. Visitors
 * walk a model and its view down to single rich strings. An export hook writes a view to a stream.
 * Renderers draw column headers, cells and custom nodes, delegates report checkbox state and mouse
 * input, and a controller extension handles drag and drop. Every visit and export call carries an
 * IProgressIndicator supplied by the caller.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JetBrains.Application.Progress;
using JetBrains.CommonControls;
using JetBrains.IDE.TreeBrowser;
using JetBrains.UI;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.UI.TreeView;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
    /// <summary>
    /// One method per element kind, from the whole model through nodes, presentable items and
    /// images, down to rich text and rich strings. Each method receives the same progress indicator
    /// the caller passed in.
    /// </summary>
    public interface ITreeModelVisitor
    {
    void VisitTreeModel(TreeModels.TreeModel modelNode, IProgressIndicator progress);
    void VisitTreeModelNode(TreeModels.TreeModelNode modelNode, IProgressIndicator progress);
    void VisitPresentableItemBlock(PresentableItemBlock presentableItemBlock, IProgressIndicator progress);
    void VisitPresentableItem(IPresentableItem presentableItem, IProgressIndicator progress);
    void VisitPresentableItemImage(PresentableItemImage presentableItemImage, IProgressIndicator progress);
    void VisitRichTextBlock(RichTextBlock richTextBlock, IProgressIndicator progress);
    void VisitRichText(RichText richText, IProgressIndicator progress);
    void VisitRichString(RichString richString, IProgressIndicator progress);
    }

    /// <summary>
    /// Adds the view-side elements on top of the model visits. A cell is addressed by the node and
    /// column pair rather than by an object of its own.
    /// </summary>
    public interface ITreeModelViewVisitor : ITreeModelVisitor
    {
    void VisitTreeModelView(TreeModelView modelView, IProgressIndicator progress);
    void VisitTreeModelViewNode(TreeModelViewNode modelViewNode, IProgressIndicator progress);
    void VisitTreeModelViewNodeCell(TreeModelViewNode modelViewNode, TreeModelViewColumn modelViewColumn,
    IProgressIndicator progress);
    }

    public interface IExportableDescriptor
    {
    /// <summary>
    /// The caller owns the output stream. The format and the onlySelection flag are passed through
    /// as given.
    /// </summary>
    void ExportTreeView(TreeModelView modelView, ExportTreeViewFormat format, bool onlySelection,
    Stream output, IProgressIndicator progress);
    }

    public interface ITreeViewColumnHeaderRenderer
    {
    void ApplyColorScheme(TreeModelViewColorScheme colorScheme);
    void DrawBackground(Graphics graphics, Rectangle bounds, bool mouseOver, bool pressed, int columnIndex);
    void DrawCaption(string caption, Graphics graphics, Rectangle bounds, Font font, bool mouseOver, bool pressed);
    void DrawSortShape(Graphics graphics, Rectangle bounds, bool mouseOver, bool pressed, bool ascending);
    }

    public interface ICellRenderer
    {
    IEnumerable<IconId> GetImages(object data);
    Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams);
    /// <summary>
    /// The isAnimationSupported parameter is optional, so callers that omit it pass false.
    /// </summary>
    void Render(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams,
    bool isAnimationSupported = false);
    Size Measure(Graphics graphics, object data, RenderParams renderParams);
    /// <summary>
    /// The hit object is the return value, and the hit area comes back through hitRect. As an out
    /// parameter, hitRect must be assigned on every return path of an implementation.
    /// </summary>
    object HitTest(Graphics graphics, Point point, Rectangle bounds, object data, RenderParams renderParams,
    out Rectangle hitRect);
    Rectangle GetToolTipRectangle(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams);
    IWindowlessControl GetToolTipPainter(object data, RenderParams renderParams);
    string GetText(object data);
    }

    /// <summary>
    /// Gives two results through out parameters, the check state and whether a checkbox is shown. A
    /// handler must assign both.
    /// </summary>
    public delegate void GetTreeNodeCheckStateHandler(DevExpressTreeNode node, out System.Windows.Forms.CheckState state,
    out bool hasCheckBox);

    /// <summary>
    /// Takes a collection, so one call can toggle several nodes.
    /// </summary>
    public delegate void ToggleTreeNodeCheckStateHandler(ICollection<DevExpressTreeNode> nodes);

    public delegate void TreeNodeMouseHandler(MouseButtons button, Point point, DevExpressTreeNode node);

    public interface ITreeModelViewHighlighter
    {
    TreeModelViewNode ViewNode { get; }
    bool IsValid { get; }
    }

    public interface ICustomModelNodePresenter
    {
    /// <summary>
    /// Measure and Draw each receive both the model node and its view node.
    /// </summary>
    Size Measure(Graphics g, TreeModels.TreeModelNode modelNode, TreeModelViewNode viewNode, RenderParams renderParams);

    void Draw(Graphics g, Rectangle bounds, TreeModels.TreeModelNode modelNode, TreeModelViewNode viewNode,
    RenderParams renderParams);

    void DrawSelection(Graphics g, Rectangle bounds, TreeModels.TreeModelNode modelNode, TreeModelViewNode viewNode,
    Color selectionColor, RenderParams renderParams);
    }

    public interface ITreeCellPresentation
    {
    DevExpressTreeNode Node { get; }
    PresentableItemImageCollection Images { get; }
    RichText RichText { get; }
    Size GetRichTextSize(Graphics graphics, RenderParams renderParams);
    }

    public interface ITreeViewControllerWithDragAndDrop:ITreeViewController
    {
    /// <summary>
    /// Returns the DragDropEffects for a drag of the given selected nodes, and is handed the
    /// IDataObject for that drag.
    /// </summary>
    DragDropEffects DragStarting(IList<TreeModelViewNode> selectedNodes, IDataObject dataObject);
    DragResponse Dragging(TreeModelViewNode viewNode, DragEventArgs data);
    void DragDrop(TreeModelViewNode viewNode, RelativeLocation location, DragEventArgs data);
    }
}
