using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.LabelModels 
{
    /// <summary>
    /// Places node labels freely relative to the owner node, rotated by an arbitrary angle.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class FreeNodeLabelModel : ILabelModel, ILabelParameterFactory
    {
        #region Default parameters

        /// <summary>
        /// Specifies label placement at the specified offset from the upper left corner of the node layout.
        /// </summary>
        /// <param name="offset">The offset to use for placement.</param>
        /// <param name="angle">The angle by which the label with its preferred size gets rotated relative to the anchor.</param>
        /// <returns>An instance of the <see cref="ILabelModelParameter"/> interface that encapsulates the preferred
        /// placement.</returns>
        public ILabelModelParameter CreateLayoutAnchoredParameter(PointD offset, double angle)
        {
            return new LayoutAnchoredParameter(this, offset, angle);
        }

        /// <summary>
        /// Specifies label preferred placement relative to the node layout.
        /// </summary>
        /// <param name="layoutRatio">Defines the point relative to the node layout to which the label shall be
        ///   aligned at.</param>
        /// <param name="layoutOffset">Defines an additional offset to position the label away from the point determined by the <paramref name="layoutRatio"/> (useful when placing the label outside of the node for example).</param>
        /// <param name="labelRatio">Defines the point relative to the label layout used for the alignment with the node layout.</param>
        /// <param name="labelOffset">Defines an additional offset for shifting the position of the label layout (useful when shifting the label by a few pixels for example).</param>
        /// <param name="angle">The angle by which the label with its preferred size gets rotated relative to the anchor.</param>
        /// <returns>An instance of the <see cref="ILabelModelParameter"/> interface that encapsulates the placement.</returns>
        public ILabelModelParameter CreateRatioAnchoredParameter(PointD layoutRatio, PointD layoutOffset, PointD labelRatio, PointD labelOffset, double angle)
        {
            return new RatioAnchoredParameter(this, layoutRatio.X, layoutRatio.Y, layoutOffset.X, layoutOffset.Y, labelRatio.X, labelRatio.Y, labelOffset.X, labelOffset.Y, angle);
        }

        /// <summary>
        /// Specifies label placement at the specified offset from the center of the node layout.
        /// </summary>
        /// <param name="offset">The offset to use for placement.</param>
        /// <param name="angle">The angle by which the label with its preferred size gets rotated relative to the anchor.</param>
        /// <returns>An instance of the <see cref="ILabelModelParameter"/> interface that encapsulates the preferred
        /// placement.</returns>
        public ILabelModelParameter CreateCenterAnchoredParameter(PointD offset, double angle)
        {
            return new CenterAnchoredParameter(this, offset, angle);
        }

        #endregion

        #region Default instance

        /// <summary>
        /// The shared instance of this model.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly FreeNodeLabelModel Instance = new FreeNodeLabelModel();
        /// <summary>
        /// Calculates the layout of the specified label for the given owner node and subject to the specified
        /// label model parameter.
        /// </summary>
        /// <param name="parameter">The layout specification for the label.
        ///   This instance has been created by one of the factory methods of this model.
        /// </param>
        /// <param name="label">The label.</param>
        /// <returns>
        /// The label layout.
        /// A layout with a negative width and height is returned if the owner of the label is not a node.
        /// </returns>
        public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
        {
            // The 10 by 10 box is only a starting value; ApplyLayout overwrites anchor, size and
            // up vector, or sets width and height to -1 when the owner is not a node.
            OrientedRectangle2 layout = OrientedRectangle2.Create(0, 0, 10, 10);
            ((ParameterModelBase<FreeNodeLabelModel>)parameter).ApplyLayout(this, label, layout);
            return layout;
        }

        /// <summary>
        /// Specifies a preferred free placement.
        /// </summary>
        /// <returns>The default parameter which places the label at the center of the node.</returns>
        public ILabelModelParameter CreateParameter2()
        {
            return CreateCenterAnchoredParameter(PointD.Origin, 0);      
        }

        /// <inheritdoc />
        public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
        {
            return Lookups.Empty;
        }

        /// <summary>
        /// Creates a parameter that reproduces the given label layout relative to the owner node.
        /// </summary>
        /// <param name="label">The label whose owner must be a node.</param>
        /// <param name="model">The model that creates the parameter.</param>
        /// <param name="labelLayout">The layout to reproduce.</param>
        /// <returns>A parameter that is anchored at the upper left corner of the node layout.</returns>
        /// <exception cref="ArgumentException">The owner of the label is not a node.</exception>
        public ILabelModelParameter CreateLabelParameter(ILabel label, ILabelModel model, IOrientedAnchor labelLayout)
        {
            // The cast assumes the model is a FreeNodeLabelModel; any other model type throws an
            // InvalidCastException before the owner check.
            var freeModel = (FreeNodeLabelModel) model;
            var node = label.Owner as INode;
            if (node != null)
            {
                // Only the center of the given layout is kept; its size is replaced by the
                // preferred size so that the parameter reproduces the label at the size
                // ApplyLayout will use.
                OrientedRectangle2 rectangle = OrientedRectangle2.Create(labelLayout);
                SizeD labelSize = label.PreferredSize;
                rectangle.Width = labelSize.Width;
                rectangle.Height = label.PreferredSize.Height;
                rectangle.SetCenter(labelLayout.GetCenter());
                double upX = rectangle.UpX;
                double upY = rectangle.UpY;
                // The anchor is the lower left corner of the oriented box; stepping along the up
                // vector by the height reaches the upper left corner, which is the point
                // LayoutAnchoredParameter measures its offset to. For an unrotated label (up 0,-1)
                // with anchor 10,30 and height 20 the corner is 10,10.
                double cornerX = rectangle.AnchorX + upX * rectangle.Height;
                double cornerY = rectangle.AnchorY + upY * rectangle.Height;
                var offset = new PointD(cornerX - node.Layout.X, cornerY - node.Layout.Y);
                // Atan2(upX, -upY) inverts the up vector used in ApplyLayout, where upX =
                // sin(angle) and upY = -cos(angle); up 0,-1 gives angle 0, up 1,0 gives pi/2.
                return freeModel.CreateLayoutAnchoredParameter(offset, Math.Atan2(upX, -upY));
            }
            throw new ArgumentException("The owner needs to be a node.", "label");
        }

        /// <inheritdoc />
        public virtual object Lookup(Type type)
        {
            if (type == typeof (ILabelParameterFactory))
            {
                return this;
            }
            return null;
        }

        #endregion
        #region A parameter that specifies the position and orientation relative to the upper left corner of the node layout

        internal class LayoutAnchoredParameter : ParameterModelBase<FreeNodeLabelModel>, IMarkupProvider
        {
            private readonly PointD offset;
            private readonly double angle;
            public LayoutAnchoredParameter(FreeNodeLabelModel model, PointD offset, double angle) : base(model)
            {
                this.offset = offset;
                this.angle = angle;
            }

            #region IMarkupProvider implementation

            MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
            {
                // The shared instance is written as a null model, so markup omits it and the
                // extension falls back to Instance when reading it back.
                ILabelModel model = Model == Instance ? null : Model;
                return new LayoutAnchoredLabelModelParameterExtension(offset, angle, model);
            }
            #endregion

            public override void ApplyLayout(FreeNodeLabelModel labelModel, ILabel label, IMutableOrientedAnchor layout)
            {
                var node = label.Owner as INode;
                if (node == null)
                {
                    layout.Width = -1;
                    layout.Height = -1;
                    return;
                }
                // Angle 0 gives up vector 0,-1, an upright label; the angle is in radians.
                var upX = Math.Sin(angle);
                var upY = -Math.Cos(angle);
                var height = label.PreferredSize.Height;

                // Subtracting up times height moves from the upper left corner stored in the
                // offset back down to the lower left anchor; this is the inverse of
                // CreateLabelParameter.
                layout.AnchorX = node.Layout.X + offset.X - upX * height;
                layout.AnchorY = node.Layout.Y + offset.Y - upY * height;
                layout.Width = label.PreferredSize.Width;
                layout.Height = height;
                layout.SetUp(upX, upY);
            }

            public override bool Supports(ILabel label)
            {
                return label.Owner is INode;
            }

            public override object Clone()
            {
                // Parameters are immutable once built, so the same instance is returned instead of
                // a copy.
                return this;
            }
        }

        #endregion

        #region A parameter that specifies the position and orientation relative to ratios of the node layout

        internal class RatioAnchoredParameter : ParameterModelBase<FreeNodeLabelModel>, IMarkupProvider
        {
            private PointD layoutRatio;
            private PointD layoutOffset;
            private PointD labelRatio;
            private PointD labelOffset;
            private double angle;
            private double cos;
            private double sin;
            public RatioAnchoredParameter(FreeNodeLabelModel model,
                double layoutRatioX, double layoutRatioY,
                double layoutOffsetX, double layoutOffsetY,
                double labelRatioX, double labelRatioY,
                double labelOffsetX, double labelOffsetY,
                double angle) : base(model)
            {
                Initialize(layoutRatioX, layoutRatioY, layoutOffsetX, layoutOffsetY, labelRatioX, labelRatioY, labelOffsetX, labelOffsetY, angle);
            }

            internal void Initialize(double layoutRatioX, double layoutRatioY,
                double layoutOffsetX, double layoutOffsetY,
                double labelRatioX, double labelRatioY,
                double labelOffsetX, double labelOffsetY,
                double angle)
            {
                this.layoutRatio = new PointD(layoutRatioX, layoutRatioY);
                layoutOffset = new PointD(layoutOffsetX, layoutOffsetY);
                // The Y label ratio is stored flipped so that ApplyLayout can measure from the
                // anchor at the bottom of the label; a label ratio of 0,0 (upper left) is stored
                // as 0,1. ProvideExtension flips it back, so both sides must change together.
                labelRatio = new PointD(labelRatioX, 1 - labelRatioY);
                labelOffset = new PointD(labelOffsetX, labelOffsetY);
                this.angle = angle;
                // These are the components of the up vector: sin is upX and cos holds -cos(angle)
                // as upY, matching the other parameters.
                cos = -Math.Cos(angle);
                sin = Math.Sin(angle);
            }

            #region IMarkupProvider implementation

            MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
            {
                ILabelModel model = Model == Instance ? null : Model;
                return new RatioAnchoredLabelModelParameterExtension(
                    layoutRatio,
                    layoutOffset,
                    new PointD(labelRatio.X, 1 - labelRatio.Y),
                    labelOffset, angle, model);
            }
            #endregion

            /// <inheritdoc />
            public override void ApplyLayout(FreeNodeLabelModel labelModel, ILabel label, IMutableOrientedAnchor layout)
            {
                var node = label.Owner as INode;
                if (node == null)
                {
                    layout.Width = -1;
                    layout.Height = -1;
                    return;
                }
                IRectangle nodeLayout = node.Layout;
                // The alignment point on the node: ratio 0.5,0.5 with no offset is the node
                // center, for example 50,25 for a node at 0,0 sized 100 by 50.
                var xNodeCenter = nodeLayout.X + nodeLayout.Width*layoutRatio.X+layoutOffset.X;
                var yNodeCenter = nodeLayout.Y + nodeLayout.Height*layoutRatio.Y+layoutOffset.Y;

                var labelSize = label.PreferredSize;
                var width = labelSize.Width;
                var height = labelSize.Height;

                // dw and dh are the alignment point's position relative to the anchor in label
                // coordinates (x to the right, y against the up vector), shifted by the label
                // offset.
                var dw = -width*labelRatio.X - labelOffset.X;
                var dh = height*labelRatio.Y - labelOffset.Y;

                // Rotating dw,dh by the up vector and subtracting it from the alignment point
                // gives the anchor. With angle 0, label 40 by 20 and ratio 0.5,0.5 the stored
                // ratio is 0.5,0.5, dw is -20 and dh 10, so the anchor lies 20 left of and 10
                // below the alignment point, centering the label on it.
                layout.AnchorX = xNodeCenter - ((dw * cos) + (dh * sin));
                layout.AnchorY = yNodeCenter - ((dh * cos) - (dw * sin));
                layout.Width = width;
                layout.Height = height;
                layout.SetUp(sin, cos);
            }

            /// <summary>
            /// Determines whether this parameter supports the given <paramref name="label"/>.
            /// </summary>
            /// <param name="label">The label to test.</param>
            /// <returns>
            /// <c>true</c> if the owner is an instance of <see cref="INode"/>, otherwise <c>false</c>.
            /// </returns>
            public override bool Supports(ILabel label)
            {
                return label.Owner is INode;
            }

            /// <inheritdoc />
            public override object Clone()
            {
                return this;
            }
        }

        #endregion

        #region A parameter that specifies the position and orientation relative to the node center

        private class CenterAnchoredParameter : ParameterModelBase<FreeNodeLabelModel>, IMarkupProvider
        {
            private readonly PointD offset;
            private readonly double angle;
            public CenterAnchoredParameter(FreeNodeLabelModel model, PointD offset, double angle) : base(model)
            {
                this.offset = offset;
                this.angle = angle;
            }

            #region IMarkupProvider implementation
                            
            MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
            {
                ILabelModel model = Model == Instance ? null : Model;
                return new CenterAnchoredLabelModelParameterExtension(offset, angle, model);
            }
            #endregion

            public override void ApplyLayout(FreeNodeLabelModel labelModel, ILabel label, IMutableOrientedAnchor layout)
            {
                var node = label.Owner as INode;
                if (node == null)
                {
                    layout.Width = -1;
                    layout.Height = -1;
                    return;
                }
                IRectangle nodeLayout = node.Layout;
                // The anchor steps back from the upper left corner at the center plus offset along the
                // up vector of this angle (sin, -cos), the one SetUp below gives the layout.
                layout.AnchorX = nodeLayout.X + nodeLayout.Width*0.5 + offset.X - Math.Sin(angle)*label.PreferredSize.Height;
                layout.AnchorY = nodeLayout.Y + nodeLayout.Height*0.5 + offset.Y + Math.Cos(angle)*label.PreferredSize.Height;
                layout.Width = label.PreferredSize.Width;
                layout.Height = label.PreferredSize.Height;
                // Same angle convention as the other parameters: angle 0 gives up 0,-1.
                layout.SetUp(Math.Sin(angle), -Math.Cos(angle));
            }

            public override bool Supports(ILabel label)
            {
                return label.Owner is INode;
            }

            public override object Clone()
            {
                return this;
            }
        }

        #endregion
    }
}
