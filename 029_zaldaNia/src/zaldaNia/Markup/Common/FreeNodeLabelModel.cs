using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Markup.Common;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Implements a <see cref="System.Windows.Markup.MarkupExtension">MarkupExtension</see> that allows to create
    /// appropriate parameter instances for a <see cref="FreeNodeLabelModel"/>.
    /// </summary>
    [GraphML(Name="RatioAnchoredLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public sealed class RatioAnchoredLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RatioAnchoredLabelModelParameterExtension"/> class.
        /// </summary>
        public RatioAnchoredLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RatioAnchoredLabelModelParameterExtension"/> class
        /// with the given parameters.
        /// </summary>
        /// <param name="layoutRatio">The layout ratio of the parameter.</param>
        /// <param name="layoutOffset">The layout offset of the parameter.</param>
        /// <param name="labelRatio">The label ratio of the parameter.</param>
        /// <param name="labelOffset">The label offset of the parameter.</param>
        /// <param name="angle">The angle of the parameter.</param>
        /// <param name="model">The <see cref="FreeNodeLabelModel"/> where the parameter will be used.</param>
        public RatioAnchoredLabelModelParameterExtension(PointD layoutRatio,PointD layoutOffset,PointD labelRatio, PointD labelOffset,double angle, ILabelModel model)
        {
            this.LayoutRatio = layoutRatio;
            this.LayoutOffset = layoutOffset;
            this.LabelRatio = labelRatio;
            this.LabelOffset = labelOffset;
            this.Angle = angle;
            this.Model = model;
        }

        /// <summary>
        /// Gets or sets the layout ratio of the <see cref="ILabelModelParameter"/> that should be created. 
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        [GraphML(Name="LayoutRatio")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD LayoutRatio { get; set; }

        /// <summary>
        /// Gets or sets the layout offset of the <see cref="ILabelModelParameter"/> that should be created.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        [GraphML(Name="LayoutOffset")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD LayoutOffset { get; set; }

        /// <summary>
        /// Gets or sets the label ratio of the <see cref="ILabelModelParameter"/> that should be created.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        [GraphML(Name="LabelRatio")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD LabelRatio { get; set; }

        /// <summary>
        /// Gets or sets the label offset of the <see cref="ILabelModelParameter"/> that should be created.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        [GraphML(Name="LabelOffset")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD LabelOffset { get; set; }

        /// <summary>
        /// Gets or sets the angle of the <see cref="ILabelModelParameter"/> that should be created.
        /// </summary>
        [DefaultValue(0d)]
        [GraphML(Name="Angle")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public double Angle { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="FreeNodeLabelModel"/> instance for which this parameter should be created.
        /// </summary>
        [DefaultValue(null)]
        [GraphML(Name="Model")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public ILabelModel Model { get; set; }

        /// <summary>
        /// Creates the <see cref="ILabelModelParameter"/>.
        /// </summary>
        /// <returns>The <see cref="ILabelModelParameter"/>.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A Model that is not a FreeNodeLabelModel, including null, falls back to the shared
            // Instance rather than failing, so a parameter is always produced.
            return ((Model as FreeNodeLabelModel) ?? FreeNodeLabelModel.Instance).CreateParameter(LayoutRatio, LayoutOffset, LabelRatio, LabelOffset, Angle);
        }
    }
}

namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// Models for labels that are placed in a location relative to their owner node that is parametrizable by
    /// arbitrary offsets.
    /// </summary>
    [GraphML(Name="FreeNodeLabelModel")]
    [SingletonSerialization]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public class FreeNodeLabelModel : ILabelModel, ILookup, ILabelModelParameterFinder
    {
        /// <summary>
        /// Represents a default singleton instance of this model.
        /// </summary>
        [GraphML(Name = "Instance")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [NotNull]
        public static readonly FreeNodeLabelModel Instance = new FreeNodeLabelModel();

        /// <inheritdoc/>
        public ILabelModelParameter CreateDefaultParameter()
        {
            // Default places the label's center on the node's center: ratio 0.5,0.5 of the node
            // meets ratio 0.5,0.5 of the label, with no offsets and no rotation.
            return this.CreateParameter(new PointD(0.5, 0.5), PointD.Origin, new PointD(0.5, 0.5), PointD.Origin, 0.0);
        }

        /// <inheritdoc/>
        public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter labelModelParameter)
        {
            // The initial 10 by 10 box and up vector (0,-1) are only placeholders; UpdateGeometry
            // overwrites anchor, size and up vector for node-owned labels.
            var result = new OrientedRectangle(0, 0, 10, 10, 0, -1);
            ((LabelModelParameterBase<FreeNodeLabelModel>)labelModelParameter).UpdateGeometry(this, label, result);
            return result;
        }

        /// <inheritdoc/>
        public virtual ILookup GetContext(ILabel label, ILabelModelParameter justObtained)
        {
            // No extra context is offered to callers of this model.
            return Lookups.Empty;
        }

        /// <summary>
        /// Creates a new anchoring parameter describing a location that might use varying anchoring to a node.
        /// </summary>
        /// <remarks>
        /// The anchoring point is determined by first computing a reference point by using the relative
        /// layout offset and layout ratio:
        /// <code>
        /// referencePoint.X = layout.X + layout.Width * layoutRatio.X + layoutOffset.X;
        /// referencePoint.Y = layout.Y + layout.Height * layoutRatio.Y + layoutOffset.Y;
        /// </code>
        /// Based on this reference point the anchor of the label is determined by using the relative 
        /// label offset and label ratio as well as the angle. This anchor point depends on the rotated preferred size and the
        /// offset and ratio of the label relative to it.
        /// </remarks>
        /// <param name="layoutRatio">
        /// Denotes the proportional point relative to the layout of the label's owner node.
        /// </param>
        /// <param name="layoutOffset">
        /// Denotes the distance added to the point given by <paramref name="layoutRatio"/>.
        /// </param>
        /// <param name="labelRatio">
        /// Denotes the proportional point relative to the label's preferred size that is
        /// placed at the reference point.
        /// </param>
        /// <param name="labelOffset">
        /// Denotes the distance of the label from the reference point.
        /// </param>
        /// <param name="angle">Denotes the rotation angle of the label.</param>
        [return: NotNull]
        public ILabelModelParameter CreateParameter(
            PointD layoutRatio,
            PointD layoutOffset,
            PointD labelRatio,
            PointD labelOffset = default,
            double angle = 0d)
        {
            // NaN is rejected per component so that a stored parameter can never yield a NaN
            // anchor; the angle is not checked.
            if (layoutRatio.HasNaN())
            {
                throw new ArgumentException("The ratio must not contain a NaN value.", nameof(layoutRatio));
            }
            if (layoutOffset.HasNaN())
            {
                throw new ArgumentException("The offset must not contain a NaN value.", nameof(layoutOffset));
            }
            if (labelRatio.HasNaN())
            {
                throw new ArgumentException("The ratio must not contain a NaN value.", nameof(labelRatio));
            }
            if (labelOffset.HasNaN())
            {
                throw new ArgumentException("The offset must not contain a NaN value.", nameof(labelOffset));
            }
            return new RatioAnchoredLabelModelParameter(this, layoutRatio.X, layoutRatio.Y, layoutOffset.X, layoutOffset.Y, labelRatio.X, labelRatio.Y, labelOffset.X, labelOffset.Y, angle);
        }

        /// <summary>
        /// Creates a new anchoring parameter describing a location that might use varying anchoring to a node,
        /// derived from the given label layout.
        /// </summary>
        /// <param name="nodeLayout">Specifies the layout of the node for which to create the parameter.</param>
        /// <param name="labelLayout">
        /// Specifies the desired preferred size and angle of the label.
        ///</param>
        /// <param name="referenceLocation">
        /// Determines the estimated best position of the label in absolute coordinates, if given.
        /// </param>
        [return: NotNull]
        public ILabelModelParameter CreateConformingNodeLabelModelParameter(
            RectD nodeLayout,
            [NotNull] IOrientedRectangle labelLayout,
            PointD? referenceLocation = null)
        {
            // The node layout is checked for NaN here, before either finder is called.
            if (labelLayout == null)
            {
                throw new ArgumentNullException(nameof(labelLayout));
            }
            if (nodeLayout.HasNaN())
            {
                throw new ArgumentException("The layout must not contain a NaN value.", nameof(nodeLayout));
            }
            // Without a reference location the finder picks the position on its own; with one, it
            // searches near that absolute point.
            if (referenceLocation == null)
            {
                return SmartNodeLabelModelParameterFinder.FindParameter(
                    this,
                    nodeLayout,
                    labelLayout);
            }
            if (referenceLocation.Value.HasNaN())
            {
                throw new ArgumentException("The location must not contain a NaN value.", nameof(referenceLocation));
            }
            return SmartNodeLabelModelParameterFinder.FindParameterAt(
                this,
                nodeLayout,
                labelLayout,
                referenceLocation.Value);
        }

        /// <inheritdoc/>
        public ILabelModelParameter FindBestParameter(ILabel label, ILabelModel model, IOrientedRectangle layout)
        {
            // A model that is not a FreeNodeLabelModel throws an invalid cast here.
            var labelModel = (FreeNodeLabelModel)model;
            var node = label.Owner as INode;
            if(node != null) 
            {
                // The dragged layout keeps its angle but is resized to the preferred size around
                // its own center, so a stretched box still yields the label's real size.
                var box = new OrientedRectangle(layout);
                var s = label.PreferredSize;
                box.Width = s.Width;
                box.Height = s.Height;
                box.SetCenter(layout.GetCenter());
                // Only the top-left corner is kept, so ratios are zero and the whole placement is
                // a plain offset from the node's top-left corner.
                var preferredLocation = box.GetTopLeft();
                // Recovers the angle from the up vector; upright (0,-1) gives atan2(0, 1) = 0,
                // matching the inverse of upX = sin, upY = -cos in SetValues.
                var angle = Math.Atan2(box.UpX, -box.UpY);

                var nodeLayout = node.Layout;
                // Example: node at (100,50) and label top-left at (130,40) give offset (30,-10),
                // so the label follows the node when it moves but not when it resizes.
                var overallOffset = new PointD(preferredLocation.X - nodeLayout.X, preferredLocation.Y - nodeLayout.Y);
                return labelModel.CreateParameter(PointD.Origin, overallOffset, PointD.Origin, PointD.Origin, angle);

            }
            else 
            { 
                // Labels owned by edges or ports cannot be expressed by this model.
                throw new ArgumentException("The owner needs to be a node.", "label");
            }
        }

        #region Context for FreeNodeLabelModel
        /// <inheritdoc/>
        public virtual object Lookup(System.Type type)
        {
            // Only the finder and the parameter provider are offered; every other type yields
            // null.
            if (type == typeof(ILabelModelParameterFinder))
            {
                return this;
            }
            if (type == typeof(ILabelModelParameterProvider))
            {
                return DefaultLabelModelParameterProvider.Instance;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Holds the placement as plain doubles and precomputes the up vector so each geometry
        /// update needs no trigonometry.
        /// </summary>
        internal class RatioAnchoredLabelModelParameter : LabelModelParameterBase<FreeNodeLabelModel>, IDynamicMarkupExtension
        {
            private double layoutRatioX;
            private double layoutRatioY;
            private double layoutOffsetX;
            private double layoutOffsetY;
            private double labelRatioX;
            /// <summary>
            /// The Y ratio is stored as 1 - ratio because geometry measures from the label's
            /// bottom-left anchor; GetValueForProperty undoes this when saving.
            /// </summary>
            private double invertedLabelRatioY;
            private double labelOffsetX;
            private double labelOffsetY;
            private double upY;
            private double upX;
            private double angle;

            public RatioAnchoredLabelModelParameter(FreeNodeLabelModel model, double layoutRatioX, double layoutRatioY, double layoutOffsetX, double layoutOffsetY, double labelRatioX, double labelRatioY, double labelOffsetX, double labelOffsetY, double angle) : base(model)
            {
                SetValues(layoutRatioX, layoutRatioY, layoutOffsetX, layoutOffsetY, labelRatioX, labelRatioY, labelOffsetX, labelOffsetY, angle);
            }

            internal void SetValues(double layoutRatioX, double layoutRatioY, double layoutOffsetX, double layoutOffsetY, double labelRatioX, double labelRatioY, double labelOffsetX, double labelOffsetY, double angle)
            {
                this.layoutRatioX = layoutRatioX;
                this.layoutRatioY = layoutRatioY;
                this.layoutOffsetX = layoutOffsetX;
                this.layoutOffsetY = layoutOffsetY;
                this.labelRatioX = labelRatioX;
                this.invertedLabelRatioY = 1.0 - labelRatioY;
                this.labelOffsetX = labelOffsetX;
                this.labelOffsetY = labelOffsetY;
                this.angle = angle;
                // Angle 0 gives up vector (0,-1), an upright label; angle pi/2 gives (1,0).
                this.upY = -Math.Cos(angle);
                this.upX = Math.Sin(angle);
            }

            public PointD LayoutRatio
            {
                get
                {
                    return new PointD(layoutRatioX, layoutRatioY);
                }
            }

            public PointD LayoutOffset
            {
                get
                {
                    return new PointD(layoutOffsetX, layoutOffsetY);
                }
            }

            public override void UpdateGeometry(FreeNodeLabelModel model, ILabel label, IMutableOrientedRectangle result)
            {
                var node = label.Owner as INode;
                if (node != null)
                {
                    var nodeLayout = node.Layout;
                    // Reference point on the node: a node at x=100 with width 40, ratio 0.5 and
                    // offset 5 gives 100 + 20 + 5 = 125.
                    var dx2 = nodeLayout.X + nodeLayout.Width * layoutRatioX + layoutOffsetX;
                    var dy2 = nodeLayout.Y + nodeLayout.Height * layoutRatioY + layoutOffsetY;

                    var size = label.PreferredSize;
                    var w = size.Width;
                    var h = size.Height;
                    // Vector from the reference point to the label's anchor in unrotated label
                    // coordinates, built from the label ratio and offset.
                    var dx1 = -w * labelRatioX - labelOffsetX;
                    var dy1 = h * invertedLabelRatioY - labelOffsetY;

                    // Rotates that vector by the up vector; for angle 0 (up 0,-1) this gives
                    // anchor = reference + (dx1, dy1).
                    result.AnchorX = dx2 - dx1 * upY - dy1 * upX;
                    result.AnchorY = dy2 - dy1 * upY + dx1 * upX;
                    result.Width = w;
                    result.Height = h;
                    result.SetUpVector(upX, upY);
                }
                else
                {
                    // Negative size marks the geometry as unusable when the owner is not a node.
                    result.Width = -1;
                    result.Height = -1;
                }
            }

            public override bool Supports(ILabel label)
            {
                return label.Owner is INode;
            }

            #region IDynamicMarkupExtension Members

            bool IDynamicMarkupExtension.PropertyHasValue(ProviderContext context, object property)
            {
                // Every property is reported as set, so all values are always written, defaults
                // included.
                return true;
            }

            MarkupExtension IDynamicMarkupExtension.GetValueForProperty(ProviderContext context, object property)
            {
                PointD layoutRatio = new PointD(layoutRatioX, layoutRatioY);
                PointD layoutOffset = new PointD(layoutOffsetX, layoutOffsetY);
                PointD labelRatio = new PointD(labelRatioX, 1.0 - invertedLabelRatioY);
                PointD labelOffset = new PointD(labelOffsetX, labelOffsetY);

                // The shared Instance is written as null so the saved form omits the model and
                // ProvideValue restores the singleton.
                return new RatioAnchoredLabelModelParameterExtension(layoutRatio, layoutOffset, labelRatio, labelOffset, angle, Model == FreeNodeLabelModel.Instance ? null : Model);
            }
            #endregion

            public override object Clone()
            {
                // Returning itself makes clones share one object; SetValues must not be called on
                // a parameter already in use.
                return this;
            }
        }
    }
}
