/*
 * Registers snap lines around a node so that other items can be aligned to it while they are
 * dragged. ProcessItem acts only on nodes: it turns the node's layout into a RectD once and hands
 * it, with the controller and the FixedSnapLineInputMode collector, to five helpers in a fixed
 * order. The helpers add lines for edge and center alignment, for the controller's node-to-node
 * and node-to-edge spacing, and for the node center. Each line gets a tag from
 * KeyFactory.Create(node, isVertical), so every line of one orientation from one node shares a
 * key. The weight on each line (0.5, 0.9, 0.95 or 1) scales the snap results that
 * NodeSnapper.SnapToLine later derives from it.
 */
namespace zaldaNia.jalsaTro.UI.Input {
    using System.Linq;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Model;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Support.Extensions;
    using INode = zaldaNia.jalsaTro.UI.Model.INode;


    /// <summary>
    /// A simple <see cref="IItemHandler"/> implementation that provides snap lines for nodes.
    /// </summary>
    public class NodeSnapLineProvider : IItemHandler {

        /// <summary>Singleton instance.</summary>
        internal static readonly NodeSnapLineProvider Instance = new NodeSnapLineProvider();

        /// <summary>
        /// Registers possible snap lines for the given item.
        /// </summary>
        public virtual void ProcessItem([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args,
                                           [NotNull] IModelItem item) {
            // Items that are not this INode, and a null item, produce no snap lines because the
            // cast yields null.
            var node = item as INode;
            if (node != null) {
                // The layout is converted once and the same rectangle is passed to every helper,
                // so all of this node's lines come from one geometry.
                var layout = node.Layout.ToRectD();
                // Each helper only adds lines to args; the order of the calls changes only the
                // order in which lines are registered.
                AddNodeBoundSnapLines(context,args,node,layout);
                AddNodeSnapLines(context, args, node, layout);
                AddNodeToNodeDistanceSnapLines(context, args, node, layout);
                AddNodeToEdgeDistanceSnapLines(context, args, node, layout);
                AddCenterSnapLines(context, args, node, layout);
            }
        }

        /// <summary>
        /// Register the snap lines from a node center to all other nodes.
        /// </summary> 
        protected virtual void AddNodeSnapLines([NotNull] SnapController context,
                                                [NotNull] FixedSnapLineInputMode args,
                                                [NotNull] INode node, RectD layout) {
            var x = layout.X;
            var y = layout.Y;
            var maxX = layout.MaxX;
            var maxY = layout.MaxY;
            var centerX = layout.CenterX;
            var centerY = layout.CenterY;

            // The extension widens each line's From/To range on both sides. For x=10, maxX=50 and
            // an extension of 40, a horizontal line spans -30 to 90, so a dragged node can still
            // overlap it when it sits beside this node.
            var snapLineExtension = context.SnapLineExtension;

            // All vertical lines from this node share one key and all horizontal lines share
            // another, because the boolean argument only records whether the line is vertical.
            var verticalGuide = KeyFactory.Create(node, true);
            var horizontalGuide = KeyFactory.Create(node, false);

            // These are port snap lines at the top and bottom edges, weighted 0.9, below the
            // center lines added after them.
            args.AddFixedPortSnapLine(new SnapLine(Orientation2.Horizontal, Alignment.Center,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, y), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .9));
            args.AddFixedPortSnapLine(new SnapLine(Orientation2.Horizontal, Alignment.Center,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, maxY), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .9));

            args.AddFixedPortSnapLine(new SnapLine(Orientation2.Vertical, Alignment.Center,
                SnapLine.SnapLineVariableLineKey, new PointD(x, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .9));
            args.AddFixedPortSnapLine(new SnapLine(Orientation2.Vertical, Alignment.Center,
                SnapLine.SnapLineVariableLineKey, new PointD(maxX, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .9));

            // The two lines through the center get the full weight 1, so a match on them outscores
            // an equally close match on an edge line.
            args.AddFixedPortSnapLine(new SnapLine(Orientation2.Horizontal, Alignment.Center,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, centerY), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, 1));
            args.AddFixedPortSnapLine(new SnapLine(Orientation2.Vertical, Alignment.Center,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, 1));
        }

        /// <summary>
        /// Register the snap lines from a node edge to all other nodes.
        /// </summary> 
        protected virtual void AddNodeBoundSnapLines([NotNull] SnapController context,
                                                           [NotNull] FixedSnapLineInputMode args,
                                                           [NotNull] INode node, RectD layout) {
            var x = layout.X;
            var y = layout.Y;
            var maxX = layout.MaxX;
            var maxY = layout.MaxY;
            var centerX = layout.CenterX;
            var centerY = layout.CenterY;

            var snapLineExtension = context.SnapLineExtension;

            var verticalGuide = KeyFactory.Create(node, true);
            var horizontalGuide = KeyFactory.Create(node, false);

            // The Bottom alignment on the top-edge line means NodeSnapper compares a moving node's
            // maxY with this line, so the moving node sits directly above this one. The next line
            // mirrors this with Top alignment for the bottom edge.
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Bottom,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, y), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .9));
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Top,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, maxY), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .9));

            // Likewise, the left-edge line uses Right alignment, which puts a moving node's maxX
            // against this node's left side, and the right-edge line uses Left alignment.
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Right,
                SnapLine.SnapLineVariableLineKey, new PointD(x, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .9));
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Left,
                SnapLine.SnapLineVariableLineKey, new PointD(maxX, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .9));

            // horz guides
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Top,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, y), horizontalGuide, .5));
            // These guides reuse the edge coordinates with matching alignment, so a moving node's
            // top lines up with this top and its bottom with this bottom. They have no explicit
            // From/To and a weight of only 0.5.
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Bottom,
                SnapLine.SnapLineVariableLineKey, new PointD(centerX, maxY), horizontalGuide, .5));

            // vert guides
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Left,
                SnapLine.SnapLineVariableLineKey, new PointD(x, centerY), verticalGuide, .5));
            // The vertical guides do the same for the left and right sides, using the vertical
            // key.
            args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Right,
                SnapLine.SnapLineVariableLineKey, new PointD(maxX, centerY), verticalGuide, .5));
        }

        /// <summary>
        /// Register the fix points for the node center.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The args.</param>
        /// <param name="node">The node being queried.</param>
        /// <param name="layout">The layout.</param>
        protected virtual void AddCenterSnapLines([NotNull] SnapController context,
                                                  [NotNull] FixedSnapLineInputMode args,
                                                  [NotNull] INode node, RectD layout) {
            // Both center lines pass through layout.Center. The orientation selects which
            // coordinate NodeSnapper compares: Y for horizontal lines and X for vertical lines.
            var snapHorizontal = CreateCenterSnapLine(context, node, Orientation2.Horizontal, layout.Center);
            var snapVertical = CreateCenterSnapLine(context, node, Orientation2.Vertical, layout.Center);

            // The same two line objects are registered twice, once as node snap lines and once as
            // segment snap lines.
            args.AddFixedNodeSnapLine(snapHorizontal);
            args.AddFixedNodeSnapLine(snapVertical);
            args.AddFixedSegmentSnapLine(snapHorizontal);
            args.AddFixedSegmentSnapLine(snapVertical);
        }

        /// <summary>
        /// Creates a snap line that can be used to determine the relative gravity for aligning the node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="node">The node being queried.</param>
        /// <param name="snapLineOrientation">The snap line orientation.</param>
        /// <param name="location">The proposed node location.</param>
        protected virtual SnapLine CreateCenterSnapLine([NotNull] SnapController context,
                                                        [NotNull] INode node, Orientation2 snapLineOrientation, PointD location) {
            // The tag is a hint of what to do with this snap line
            var tag = KeyFactory.Create(node, snapLineOrientation == Orientation2.Vertical);

            // The line is built without an explicit From/To, with Center alignment and full weight
            // 1, using the same tag as the other lines of its orientation.
            return new NodeSnapLine(node, snapLineOrientation, Alignment.Center, SnapLine.SnapLineVariableLineKey, location, tag, 1);
        }

        /// <summary>
        /// Register the snap lines to all fixed layout elements.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The args.</param>
        /// <param name="node">The node being queried.</param>
        /// <param name="layout">The layout of the node.</param>
        protected virtual void AddNodeToEdgeDistanceSnapLines([NotNull] SnapController context,
                                                         [NotNull] FixedSnapLineInputMode args, [NotNull] INode node,
                                                         RectD layout) {

            // NodeToEdgeDistance sets how far these lines sit outside the node.
            var nodeToEdgeDistance = context.NodeToEdgeDistance;
            // The negated comparison returns both for negative values and for NaN. Zero passes,
            // which puts the lines on the node's own edges.
            if (!(nodeToEdgeDistance >= 0))
                return;

            // Example: X=10, Y=20, width 40, height 30 and a distance of 5 give lines at y=15 and
            // y=55 and at x=5 and x=55.
            var x = layout.X;
            var y = layout.Y;
            var maxX = layout.MaxX;
            var maxY = layout.MaxY;
            var centerX = layout.CenterX;
            var centerY = layout.CenterY;

            var snapLineExtension = context.SnapLineExtension;

            var verticalGuide = KeyFactory.Create(node, true);
            var horizontalGuide = KeyFactory.Create(node, false);

            // somewhat fixed snap lines
            args.AddFixedSegmentSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Bottom,
                SnapLine.SnapLineFixedDistanceKey, new PointD(centerX, y - nodeToEdgeDistance), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .95));
            args.AddFixedSegmentSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Top,
                SnapLine.SnapLineFixedDistanceKey, new PointD(centerX, maxY + nodeToEdgeDistance), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .95));

            args.AddFixedSegmentSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Right,
                SnapLine.SnapLineFixedDistanceKey, new PointD(x - nodeToEdgeDistance, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .95));
            args.AddFixedSegmentSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Left,
                SnapLine.SnapLineFixedDistanceKey, new PointD(maxX + nodeToEdgeDistance, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .95));
        }


        /// <summary>
        /// Register the snap lines to all fixed layout elements.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The args.</param>
        /// <param name="node">The node being queried.</param>
        /// <param name="layout">The layout of the node.</param>
        protected virtual void AddNodeToNodeDistanceSnapLines([NotNull] SnapController context,
                                                      [NotNull] FixedSnapLineInputMode args, [NotNull] INode node,
                                                      RectD layout) {
            var x = layout.X;
            var y = layout.Y;
            var maxX = layout.MaxX;
            var maxY = layout.MaxY;
            var centerX = layout.CenterX;
            var centerY = layout.CenterY;

            var snapLineExtension = context.SnapLineExtension;

            var verticalGuide = KeyFactory.Create(node, true);
            var horizontalGuide = KeyFactory.Create(node, false);

            // Unlike the node-to-edge check, a distance of zero adds no lines here, because the
            // test is strictly greater than zero.
            if (context.NodeToNodeDistance > 0) {
                // lines with offsets around edges
                args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Bottom,
                                                                SnapLine.SnapLineFixedDistanceKey, new PointD(centerX, y - context.NodeToNodeDistance), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .95));
                args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Horizontal, Alignment.Top,
                                                                SnapLine.SnapLineFixedDistanceKey, new PointD(centerX, maxY + context.NodeToNodeDistance), x - snapLineExtension, maxX + snapLineExtension, horizontalGuide, .95));

                // The vertical pair sits the same distance left of X and right of MaxX and is
                // added to the node collection, not the segment collection.
                args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Right,
                                                                SnapLine.SnapLineFixedDistanceKey, new PointD(x - context.NodeToNodeDistance, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .95));
                args.AddFixedNodeSnapLine(new NodeSnapLine(node, Orientation2.Vertical, Alignment.Left,
                                                                SnapLine.SnapLineFixedDistanceKey, new PointD(maxX + context.NodeToNodeDistance, centerY), y - snapLineExtension, maxY + snapLineExtension, verticalGuide, .95));
            }
        }
    }
}
