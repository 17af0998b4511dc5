/*
 * Node descriptor that casts each user object to INode and passes every request for a visual
 * creator, bounds provider, visibility test or hit testable to the node style's renderer. It
 * returns null when the node has no style. One shared instance serves all nodes.
 */
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
    public class NodeStyleDescriptor : ICanvasObjectDescriptor {
    
        public IVisualCreator GetVisualCreator(object forUserObject) {
            // A user object that is not an INode throws InvalidCastException here; the same cast
            // appears in every Get* method.
            INode node = (INode)forUserObject;
            INodeStyle style = node.Style;
            return style != null ? style.Renderer.GetVisualCreator(node, style) : null;
        }

        /// <summary>
        /// Accepts every canvas object without checking it.
        /// </summary>
        public virtual bool Accepts(ICanvasObject canvasObject, ICanvasContext context) { return true; }

        public IBoundsProvider GetBoundsProvider(object forUserObject) {
            INode node = (INode)forUserObject;
            INodeStyle style = node.Style;
            return style != null ? style.Renderer.GetBoundsProvider(node, style) : null;
        }
    
        public IVisibilityTest GetVisibilityTest(object forUserObject) {
            INode node = (INode)forUserObject;
            INodeStyle style = node.Style;
            return style != null ? style.Renderer.GetVisibilityTest(node, style) : null;
        }

        public IHitTestable GetHitTestable(object forUserObject) {
            INode node = (INode)forUserObject;
            INodeStyle style = node.Style;
            return style != null ? style.Renderer.GetHitTestable(node, style) : null;
        }

        // the cached instance of the node style descriptor
        public static readonly ICanvasObjectDescriptor Instance = new NodeStyleDescriptor();
        
    }

}
