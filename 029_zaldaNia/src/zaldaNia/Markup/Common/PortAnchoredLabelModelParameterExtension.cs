using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Implements a <see cref="System.Windows.Markup.MarkupExtension">MarkupExtension</see> that allows to create
    /// appropriate parameter instances for a <see cref="FreePortLabelModel"/>.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [GraphML(Name="PortAnchoredLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    public sealed class PortAnchoredLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PortAnchoredLabelModelParameterExtension"/> class.
        /// </summary>
        public PortAnchoredLabelModelParameterExtension()
        {
            // Defaults to centering the label on its reference point, matching the DefaultValue of
            // LabelRatio.
            LabelRatio = new PointD(0.5, 0.5);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortAnchoredLabelModelParameterExtension"/> class
        /// with the given parameters.
        /// </summary>
        /// <param name="locationOffset">The location offset of the parameter.</param>
        /// <param name="labelRatio">The label ratio of the parameter.</param>
        /// <param name="labelOffset">The label offset of the parameter.</param>
        /// <param name="angle">The angle of the parameter.</param>
        /// <param name="model">The <see cref="FreePortLabelModel"/> where the parameter will be used.</param>
        public PortAnchoredLabelModelParameterExtension(PointD locationOffset, PointD labelRatio, PointD labelOffset, double angle, ILabelModel model)
        {
            this.LocationOffset = locationOffset;
            this.LabelRatio = labelRatio;
            this.LabelOffset = labelOffset;
            this.Angle = angle;
            this.Model = model;
        }

        /// <summary>
        /// Gets or sets the location offset of the <see cref="ILabelModelParameter"/> that should be created.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        [GraphML(Name="LocationOffset")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD LocationOffset { get; set; }

        /// <summary>
        /// Gets or sets the label ratio of the <see cref="ILabelModelParameter"/> that should be created.
        /// </summary>
        [DefaultValue(typeof(PointD), "0.5,0.5")]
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
        /// Gets or sets the <see cref="FreePortLabelModel"/> instance for which this parameter should be created.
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
            // A Model that is not a FreePortLabelModel, including null, falls back to the shared
            // Instance.
            return ((Model as FreePortLabelModel) ?? FreePortLabelModel.Instance).CreateParameter(LocationOffset, LabelRatio, LabelOffset, Angle);
        }
    }
}

namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// Models for labels that are placed in a location relative to their owner port that is parametrizable by
    /// arbitrary offsets.
    /// </summary>
    [GraphML(Name="FreePortLabelModel")]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public class FreePortLabelModel : ILabelModel, ILookup, ILabelModelParameterFinder
    {

        /// <summary>
        /// Represents a default singleton instance of this model.
        /// </summary>
        [GraphML(Name = "Instance")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [NotNull]
        public static readonly FreePortLabelModel Instance = new FreePortLabelModel();

        /// <inheritdoc/>
        public ILabelModelParameter CreateDefaultParameter()
        {
            // Default centers the label on the port location with no offset or rotation.
            return this.CreateParameter(PointD.Origin, new PointD(0.5, 0.5), PointD.Origin, 0.0);
        }

        /// <inheritdoc/>
        public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter labelModelParameter)
        {
            // Placeholder box; UpdateGeometry replaces its values for port-owned labels.
            var result = new OrientedRectangle(0, 0, 10, 10, 0, -1);
            ((LabelModelParameterBase<FreePortLabelModel>)labelModelParameter).UpdateGeometry(this, label, result);
            return result;
        }

        /// <inheritdoc/>
        public virtual ILookup GetContext(ILabel label, ILabelModelParameter justObtained)
        {
            return Lookups.Empty;
        }

        /// <summary>
        /// Creates a new anchoring parameter describing a location which might use varying anchoring to a port.
        /// </summary>
        /// <param name="locationOffset">
        /// Denotes the distance from the reference point given by the port's location.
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
            PointD locationOffset,
            PointD labelRatio,
            PointD labelOffset = default,
            double angle = 0d)
        {
            // NaN is rejected per component; the angle is not checked.
            if (locationOffset.HasNaN())
            {
                throw new ArgumentException("The offset must not contain a NaN value.", nameof(locationOffset));
            }
            if (labelRatio.HasNaN())
            {
                throw new ArgumentException("The ratio must not contain a NaN value.", nameof(labelRatio));
            }
            if (labelOffset.HasNaN())
            {
                throw new ArgumentException("The offset must not contain a NaN value.", nameof(labelOffset));
            }
            return new PortAnchoredLabelModelParameter(this, locationOffset.X, locationOffset.Y, labelRatio.X, labelRatio.Y, labelOffset.X, labelOffset.Y, angle);
        }

        /// <inheritdoc/>
        public ILabelModelParameter FindBestParameter(ILabel label, ILabelModel model, IOrientedRectangle layout)
        {
            // A model that is not a FreePortLabelModel throws an invalid cast here.
            var labelModel = (FreePortLabelModel)model;
            var port = label.Owner as IPort;
            if(port != null)
            {
                // Keeps the dragged box's angle and center but uses the label's preferred size.
                var box = new OrientedRectangle(layout);
                var s = label.PreferredSize;
                box.Width = s.Width;
                box.Height = s.Height;
                box.SetCenter(layout.GetCenter());
                var preferredLocation = box.GetTopLeft();
                var angle = Math.Atan2(box.UpX, -box.UpY);

                var portLocation = port.GetLocation();
                // Example: port at (20,20) and label top-left at (25,5) give offset (5,-15), and
                // ratios stay zero.
                var overallOffset = new PointD(preferredLocation.X - portLocation.X, preferredLocation.Y - portLocation.Y);
                return labelModel.CreateParameter(overallOffset, PointD.Origin, PointD.Origin, angle);
            }
            else
            {
                // Only port-owned labels can be placed by this model.
                throw new ArgumentException("The owner needs to be a port.", "label");
            }
        }

        #region Context for FreePortLabelModel
        /// <inheritdoc/>
        public virtual object Lookup(System.Type type)
        {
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
        /// Same anchoring math as the node variant, with the port location as the reference point.
        /// </summary>
        private class PortAnchoredLabelModelParameter : LabelModelParameterBase<FreePortLabelModel>, IDynamicMarkupExtension
        {
            private double locationOffsetX;
            private double locationOffsetY;
            private double labelRatioX;
            private double invertedLabelRatioY;
            private double labelOffsetX;
            private double labelOffsetY;
            private double upY;
            private double upX;
            private double angle;

            public PortAnchoredLabelModelParameter(FreePortLabelModel model, double locationOffsetX, double locationOffsetY, double labelRatioX, double labelRatioY, double labelOffsetX, double labelOffsetY, double angle) : base(model)
            {
                this.SetValues(locationOffsetX, locationOffsetY, labelRatioX, labelRatioY, labelOffsetX, labelOffsetY, angle);
            }

            private void SetValues(double locationOffsetX, double locationOffsetY, double labelRatioX, double labelRatioY, double labelOffsetX, double labelOffsetY, double angle)
            {
                this.locationOffsetX = locationOffsetX;
                this.locationOffsetY = locationOffsetY;
                this.labelRatioX = labelRatioX;
                // Stored inverted, as in the node parameter; GetValueForProperty converts it back.
                this.invertedLabelRatioY = 1.0 - labelRatioY;
                this.labelOffsetX = labelOffsetX;
                this.labelOffsetY = labelOffsetY;
                this.angle = angle;
                this.upY = -Math.Cos(angle);
                this.upX = Math.Sin(angle);
            }

            public override void UpdateGeometry(FreePortLabelModel model, ILabel label, IMutableOrientedRectangle result)
            {
                var port = label.Owner as IPort;
                if (port != null)
                {
                    var p = port.GetLocation();
                    // The reference point is the port location plus a fixed offset; there is no
                    // ratio because a port has no extent.
                    var dx2 = p.X + locationOffsetX;
                    var dy2 = p.Y + locationOffsetY;

                    var size = label.PreferredSize;
                    var w = size.Width;
                    var h = size.Height;
                    var dx1 = -w * labelRatioX - labelOffsetX;
                    var dy1 = h * invertedLabelRatioY - labelOffsetY;

                    // Rotates the label-relative vector by the up vector to get the anchor.
                    result.AnchorX = dx2 - dx1 * upY - dy1 * upX;
                    result.AnchorY = dy2 - dy1 * upY + dx1 * upX;
                    result.Width = w;
                    result.Height = h;
                    result.SetUpVector(upX, upY);
                }
                else
                {
                    // Negative size marks the geometry as unusable when the owner is not a port.
                    result.Width = -1;
                    result.Height = -1;
                }
            }

            public override bool Supports(ILabel label)
            {
                return label.Owner is IPort;
            }

            #region IDynamicMarkupExtension Members

            bool IDynamicMarkupExtension.PropertyHasValue(ProviderContext context, object property)
            {
                // All properties are always written.
                return true;
            }

            MarkupExtension IDynamicMarkupExtension.GetValueForProperty(ProviderContext context, object property)
            {
                var locationOffset = new PointD(locationOffsetX, locationOffsetY);
                var labelRatio = new PointD(labelRatioX, 1.0 - invertedLabelRatioY);
                var labelOffset = new PointD(labelOffsetX, labelOffsetY);
                var angle = this.angle;

                // The shared Instance is written as null so that reading it back restores the
                // singleton.
                return new PortAnchoredLabelModelParameterExtension(locationOffset, labelRatio, labelOffset, angle, Model == FreePortLabelModel.Instance ? null : Model);
            }
            #endregion

            public override object Clone()
            {
                // Clones share this object, so its values must not change after it is handed out.
                return this;
            }
        }
    }
}
