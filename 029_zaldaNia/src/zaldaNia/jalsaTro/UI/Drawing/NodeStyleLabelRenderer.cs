/*
 * Draws a label as a node style with a label style laid over it, by dressing a reused node and a
 * reused label in the adapter's two styles. Configure sizes the node to the label layout, copies
 * the item's text and tag onto the label, and then Update fits the label's rectangle inside the
 * node's insets. CreateVisual builds a two-child container, node first and label second.
 * UpdateVisual relies on that order to refresh each child in place. GetPreferredSize goes the
 * other way, growing the label style's preferred size by the same insets.
 */
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    internal class NodeStyleLabelRenderer : AbstractLabelStyleRenderer<NodeStyleLabelStyleAdapter>
    {
        /// <summary>
        /// Node created once and reused for every label; Configure gives it the node style and the
        /// layout's size so the node style renderer can draw it and report insets for it.
        /// </summary>
        private readonly DefaultNode dummyNode = new DefaultNode();
        /// <summary>
        /// Update changes labelLayout in place and never gives this label a new model parameter, so
        /// its placement is driven by that rectangle.
        /// </summary>
        private readonly TextLabel dummyLabel;
        /// <summary>
        /// Inner rectangle for the label, in coordinates where the node spans from the origin to
        /// the layout's size.
        /// </summary>
        private readonly OrientedRectangle2 labelLayout;

        internal NodeStyleLabelRenderer()
        {
            labelLayout = OrientedRectangle2.Create();
            var labelModel = new FreeLabelModel();
            dummyLabel = new TextLabel(labelModel.CreateOrientedRectangleParameter(labelLayout), string.Empty);
        }

        /// <summary>
        /// The label style's preferred size is grown by the insets. For example, a 50x20 label with
        /// insets of 5 left and right and 3 top and bottom gives 60x26.
        /// </summary>
        protected override SizeD GetPreferredSize()
        {
            SizeD labelSize = style.LabelStyle.Renderer.GetPreferredSize(item, style.LabelStyle);
            ILookupSource context = style.NodeStyle.Renderer.GetContext(dummyNode, style.NodeStyle);
            var provider = context.Lookup(typeof(IInsetsProvider<INode>)) as IInsetsProvider<INode>;

            // When the node style offers no insets provider, only the label insets from
            // GetLabelInsets are added.
            if (provider != null)
            {
                InsetsD insets = provider.GetInsets(dummyNode);
                insets = insets.Union(GetLabelInsets());
                return new SizeD(labelSize.Width + insets.HorizontalInsets, labelSize.Height + insets.VerticalInsets);
            }
            else
            {
                InsetsD insets = GetLabelInsets();
                return new SizeD(labelSize.Width + insets.HorizontalInsets, labelSize.Height + insets.VerticalInsets);
            }
        }

        protected override void Configure()
        {
            base.Configure();

            // Bounds start at the origin because ApplyBoundsTransform later places the whole
            // container at the real layout.
            dummyNode.Style = style.NodeStyle;
            ((GeometryBase)dummyNode.Layout).SetBounds(0, 0, layout.Width, layout.Height);

            dummyLabel.Style = style.LabelStyle;
            // The tag is reset to null when the item has none, so a tag copied for an earlier item
            // does not stay on the reused label.
            var tagProvider = item.Lookup(typeof(ITaggable)) as ITaggable;
            if (tagProvider != null)
            {
                dummyLabel.Tag = tagProvider.Tag;
            }
            else
            {
                dummyLabel.Tag = null;
            }

            dummyLabel.Text = item.Text;
            // Update runs last because the node insets it reads depend on the style and bounds
            // just set on the node.
            Update();
        }

        /// <summary>
        /// Shrinks the layout by the insets and anchors the label at the lower-left of the inner
        /// area. For example, a 100x40 layout with insets 5 left and right and 3 top and bottom
        /// gives width 90, height 34, AnchorX 5 and AnchorY 37.
        /// </summary>
        private void Update()
        {
            ILookupSource context = style.NodeStyle.Renderer.GetContext(dummyNode, style.NodeStyle);
            var provider = context.Lookup(typeof(IInsetsProvider<INode>)) as IInsetsProvider<INode>;
            InsetsD insets = GetLabelInsets();
            if (provider != null)
            {
                InsetsD nodeInsets = provider.GetInsets(dummyNode);
                nodeInsets = nodeInsets.Union(insets);
                labelLayout.Width = layout.Width - nodeInsets.HorizontalInsets;
                labelLayout.Height = layout.Height - nodeInsets.VerticalInsets;
                labelLayout.AnchorX = nodeInsets.Left;
                labelLayout.AnchorY = layout.Height - nodeInsets.Bottom;
            }
            else
            {
                labelLayout.Width = layout.Width - insets.HorizontalInsets;
                labelLayout.Height = layout.Height - insets.VerticalInsets;
                labelLayout.AnchorX = insets.Left;
                labelLayout.AnchorY = layout.Height - insets.Bottom;
            }
        }

        /// <summary>
        /// Gets the insets that are used for placement of the label.
        /// </summary>
        protected virtual InsetsD GetLabelInsets()
        {
            return style.LabelStyleInsets;
        }

        public override Visual CreateVisual(IPaintContext ctx)
        {
            // A negative width or height yields no visual at all.
            if (layout.Width >= 0 && layout.Height >= 0)
            {
                INodeStyle nodeStyle = style.NodeStyle;
                ILabelStyle labelStyle = style.LabelStyle;

                var container = new CanvasLayer();

                var nodeVisualCreator = nodeStyle.Renderer.GetVisualCreator(dummyNode, nodeStyle);
                var nodeVisual = nodeVisualCreator.CreateVisual(ctx);
                if (nodeVisual != null)
                {
                    container.Add(nodeVisual);
                }
                else
                {
                    // An empty Canvas takes the place of a missing node visual, so the label
                    // visual is always child 1.
                    container.Add(new System.Windows.Controls.Canvas());
                }

                var labelVisualCreator = labelStyle.Renderer.GetVisualCreator(dummyLabel, labelStyle);
                var labelVisual = labelVisualCreator.CreateVisual(ctx);
                if (labelVisual != null)
                {
                    container.Add(labelVisual);
                }
                else
                {
                    container.Add(new System.Windows.Controls.Canvas());
                }

                // Both children are drawn in node-local coordinates, and this transform moves the
                // container onto the label layout, honoring IsAutoFlip.
                ShapeRenderUtil.ApplyBoundsTransform(container, layout, IsAutoFlip());

                return container;
            }
            return null;
        }

        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            if (layout.Width >= 0 && layout.Height >= 0)
            {
                var container = oldVisual as CanvasLayer;

                // Any old visual that is not a two-child CanvasLayer is discarded and rebuilt by
                // CreateVisual.
                if (container != null && container.Children.Count == 2)
                {
                    INodeStyle nodeStyle = style.NodeStyle;
                    ILabelStyle labelStyle = style.LabelStyle;

                    var nodeVisualCreator = nodeStyle.Renderer.GetVisualCreator(dummyNode, nodeStyle);

                    Visual nodeVisual = container.Children[0];
                    // A Canvas in this slot marks an earlier null from the node renderer, so a
                    // fresh visual is created rather than updating the empty placeholder.
                    if (nodeVisual is System.Windows.Controls.Canvas)
                    {
                        nodeVisual = nodeVisualCreator.CreateVisual(ctx);
                    }
                    else
                    {
                        nodeVisual = nodeVisualCreator.UpdateVisual(ctx, nodeVisual);
                    }
                    if (nodeVisual != null)
                    {
                        // The child is replaced only when the renderer returned a different
                        // object, which avoids needless changes to the visual tree.
                        if (nodeVisual != container.Children[0]) container.Children[0] = nodeVisual;
                    }
                    else
                    {
                        if (nodeVisual == null) nodeVisual = new System.Windows.Controls.Canvas();
                        container.Children[0] = nodeVisual;
                    }

                    var labelVisualCreator = labelStyle.Renderer.GetVisualCreator(dummyLabel, labelStyle);

                    Visual labelVisual = container.Children[1];
                    // The label slot follows the same rules as the node slot: a placeholder means
                    // create, and a null result falls back to a new empty Canvas.
                    if (labelVisual is System.Windows.Controls.Canvas)
                    {
                        labelVisual = labelVisualCreator.CreateVisual(ctx);
                    }
                    else
                    {
                        labelVisual = labelVisualCreator.UpdateVisual(ctx, labelVisual);
                    }
                    if (labelVisual != null)
                    {
                        if (labelVisual != container.Children[1])
                            container.Children[1] = labelVisual;
                    }
                    else
                    {
                        if (labelVisual == null) labelVisual = new System.Windows.Controls.Canvas();
                        container.Children[1] = labelVisual;
                    }

                    ShapeRenderUtil.ApplyBoundsTransform(container, layout, IsAutoFlip());
                    return container;
                }
                return CreateVisual(ctx);
            }
            return null;
        }

        /// <summary>
        /// Returns whether the label should stay upright upon node flipping.
        /// </summary>
        protected override bool IsAutoFlip()
        {
            return style.AutoFlip;
        }
    }
}
