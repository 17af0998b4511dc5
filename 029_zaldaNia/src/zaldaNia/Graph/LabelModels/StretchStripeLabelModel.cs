using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Core;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// A label model that allows to position a label on stripes.
    /// </summary>
    /// <remarks>This class is the same as <see cref="StripeLabelModel"/> except the 
    /// layout that is returned in the <see cref="StretchStripeLabelModel.GetLayout(ILabel, ILabelLayoutParameter)"/>
    /// method. 
    /// <p>
    /// The label's width equals the stripe width (minus left / right insets), while its height equals
    /// the label's preferred height (minus top / bottom insets). The label's position depends on
    /// the specified position (see <see cref="Position"/>) and the
    /// corresponding inset value.
    /// If no insets are specified for the corresponding label position, the label's preferred height
    /// is used as the inset. This can be compared to stretching the height of the stripe header in
    /// case of a header label.
    /// </p>
    /// </remarks>
    /// <seealso cref="StripeLabelModel"/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [GraphML(Name = "StretchStripeLabelModel")]
    public class StretchStripeLabelModel : ILabelModel, 
        ILookup, ILabelModelParameterProvider
    {
        /// <summary>
        /// Specifies which part of the stretched stripe's insets the label is positioned in.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
        [GraphML(Name = "StretchStripeLabelModelPosition")]
        public enum Position
        {
            /// <summary>
            /// A header label.
            /// </summary>
            [GraphML(Name = "North")]
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            North = 0,

            /// <summary>
            /// A right side label.
            /// </summary>
            [GraphML(Name = "East")]
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            East = 1,
            
            /// <summary>
            /// A footer label.
            /// </summary>
            [GraphML(Name = "South")]
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            South = 2,
            
            /// <summary>
            /// A left side label.
            /// </summary>
            [GraphML(Name = "West")]
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            West = 3
        }

        /// <summary>
        /// Specifies where a label should be placed on a column (header label).
        /// </summary>
        [NotNull]
        [GraphML(Name="North")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelLayoutParameter North;

        /// <summary>
        /// Specifies where a label should be placed on the right side of a row (right side label).
        /// </summary>
        [NotNull]
        [GraphML(Name="East")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelLayoutParameter East;

        /// <summary>
        /// Specifies where a label should be placed on a column (footer label).
        /// </summary>
        [NotNull]
        [GraphML(Name="South")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelLayoutParameter South;

        /// <summary>
        /// Specifies where a label should be placed on the left side of a row (left side label).
        /// </summary>
        [NotNull]
        [GraphML(Name="West")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelLayoutParameter West;

        /// <summary>
        /// Gets or sets the insets to use for calculating the layout with this label model.
        /// </summary>
        /// <value>The insets.</value>
        /// <remarks>
        /// Depending on the position of the layout parameter,
        /// the layout of the label will be placed at the top, right, bottom or left
        /// of the stripe with respect to the respective insets.
        /// The label's preferred height is used
        /// if the stripe inset is not set (or zero).
        /// </remarks>
        [DefaultValue(typeof(InsetsD), "0")]
        [GraphML(Name = "Insets")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual InsetsD Insets
        {
            get { return insets; }
            set { insets = value; }
        }

        private InsetsD insets;

        private bool useActualInsets;

        /// <summary>
        /// Gets or sets whether to use the actual stripe insets in <see cref="GetLayout(ILabel, ILabelLayoutParameter)"/>.
        /// </summary>
        /// <remarks>If not set, the stripe's own insets are used for the calculation of the label's 
        /// layout.</remarks>
        [DefaultValue(false)]
        [GraphML(Name = "UseActualInsets")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool UseActualInsets
        {
            get { return useActualInsets; }
            set { useActualInsets = value; }
        }

        #region ILabelModel Members

        /// <summary>
        /// Determines the geometry of the label.
        /// </summary>
        /// <remarks>
        /// A header or footer label is stretched over the width of the stripe, a side label over its height.
        /// If the stripe has no inset on the corresponding side, the label's preferred height is used instead.
        /// </remarks>
        /// <returns>
        /// The position where the label should be placed.
        /// </returns>
        public IOrientedRectangle GetLayout(ILabel label, ILabelLayoutParameter parameter)
        {
            StretchedStripeLabelModelParameter stretchedSize = (StretchedStripeLabelModelParameter) parameter;
            ILabelOwner owner = label.Owner;

            // The owner may be the stripe itself or only provide one through lookup; with neither,
            // the owner is treated as a node.
            var stripe = (owner as IStripe) ?? LookupExtensions.Lookup<IStripe>(owner);


            // Without a stripe the insets are all zero, so each side falls back to the label's
            // preferred height.
            InsetsD insets = stripe != null ? UseActualInsets ? StripeExtensions.GetActualInsets(stripe) : stripe.Insets : new InsetsD();
            IRectangle stripeLayout = stripe != null ? stripe.Layout : ((INode)owner).Layout;

            switch(stretchedSize.position) {
                case StretchStripeLabelModel.Position.North: {
                    // A zero or negative top inset means the header takes the preferred label
                    // height; for example a stripe with top inset 0 and label preferred height 20
                    // gets a 20 high header band.
                    var height = insets.Top <= 0 ? label.PreferredSize.Height : insets.Top;
                    RectD bounds = new RectD(stripeLayout.X, stripeLayout.Y, stripeLayout.Width, height);
                    // The model's own insets shrink the label inside the band; for example a band
                    // of 200 by 30 with model insets of 5 on every side yields a label of 190 by
                    // 20.
                    double labelShapeHeight = bounds.Height - this.insets.VerticalInsets;
                    double labelShapeWidth = bounds.Width - this.insets.HorizontalInsets;
                    // The anchor is the lower left corner with up vector (0, -1), so the anchor Y
                    // is the band top plus the label height plus the top inset.
                    return new OrientedRectangle(bounds.X + this.insets.Left, 
                            bounds.Y + labelShapeHeight + this.insets.Top,
                            labelShapeWidth, labelShapeHeight, 0.0d, -1.0d);
                }
                case StretchStripeLabelModel.Position.South: {
                    var height = insets.Bottom <= 0 ? label.PreferredSize.Height : insets.Bottom;
                    RectD bounds = new RectD(stripeLayout.X, stripeLayout.Y + stripeLayout.Height - height,
                            stripeLayout.Width, height);
                    double labelShapeHeight = bounds.Height - this.insets.VerticalInsets;
                    double labelShapeWidth = bounds.Width - this.insets.HorizontalInsets;
                    return new OrientedRectangle(bounds.X + this.insets.Left, 
                            bounds.Y + bounds.Height - this.insets.Bottom,
                            labelShapeWidth, labelShapeHeight, 0.0d, -1.0d);
                }
                case StretchStripeLabelModel.Position.East: {
                    // Side labels use the preferred height as their width, because the text runs
                    // along the side.
                    var width = insets.Right <= 0.0d ? label.PreferredSize.Height : insets.Right;
                    RectD bounds = new RectD(stripeLayout.X + stripeLayout.Width - width, stripeLayout.Y, width,
                            stripeLayout.Height);
                    double labelShapeWidth = bounds.Width - this.insets.HorizontalInsets;
                    double labelShapeHeight = bounds.Height - this.insets.VerticalInsets;
                    // Up vector (1, 0) turns the text by a quarter; the anchor sits at the top,
                    // and width and height are swapped on purpose.
                    return new OrientedRectangle(bounds.X + bounds.Width - labelShapeWidth - this.insets.Right,
                            bounds.Y + this.insets.Top, 
                            labelShapeHeight, labelShapeWidth, 1.0d, 0.0d);
                }
                case StretchStripeLabelModel.Position.West: {
                    var width = insets.Left <= 0.0d ? label.PreferredSize.Height : insets.Left;
                    RectD bounds = new RectD(stripeLayout.X, stripeLayout.Y, width, stripeLayout.Height);
                    double labelShapeWidth = bounds.Width - this.insets.HorizontalInsets;
                    double labelShapeHeight = bounds.Height - this.insets.VerticalInsets;
                    // Up vector (-1, 0) turns the text the other way, so the anchor sits at the
                    // bottom of the band.
                    return new OrientedRectangle(bounds.X + labelShapeWidth + this.insets.Left,
                            bounds.Y + bounds.Height - this.insets.Bottom,
                            labelShapeHeight, labelShapeWidth, -1.0d, 0.0d);
                }
                default: {
                    // Any other position value covers the whole stripe area inside its insets.
                    return new OrientedRectangle(stripeLayout.X + insets.Left,
                            stripeLayout.Y + stripeLayout.Height - insets.Bottom, 
                            stripeLayout.Width - (insets.Left + insets.Right),
                            stripeLayout.Height - (insets.Top + insets.Bottom), 0.0d, -1.0d);
                }
            }
        }

        /// <summary>
        /// Returns a default layout parameter instance for this model.
        /// </summary>
        /// <remarks>
        /// This method never returns <c>null</c>. In particular this implementation does not return 
        /// the static <see cref="North"/> instance.
        /// </remarks>
        /// <returns>A layout parameter that is configured to make use of this model.</returns>
        public virtual ILabelLayoutParameter CreateDefaultParameter()
        {
            return new StretchedStripeLabelModelParameter(this, Position.North);
        }

        /// <summary>
        /// Returns the context for the given parameter.
        /// </summary>
        /// <returns>An empty context if the parameter does not belong to this model.</returns>
        public virtual ILookup GetContext(ILabel label, ILabelLayoutParameter param)
        {
            // A parameter from another model gets an empty context.
            if(!ReferenceEquals(param.Model, this))
            {
                return Context.EMPTY;
            }
            return LabelCandidateDescriptor.WITH_CANDIDATES;
        }

        /// <summary>
        /// Returns a new layout parameter for the given stretched stripe location.
        /// </summary>
        /// <param name="position">The position can be <see cref="Position.North"/>,
        /// <see cref="Position.South"/>,
        /// <see cref="Position.West"/> or 
        /// <see cref="Position.East"/>.
        /// </param>
        [NotNull]
        public virtual ILabelLayoutParameter CreateParameter(Position position)
        {
            return new StretchedStripeLabelModelParameter(this, position);
        }


        /// <summary>
        /// Returns <see langword="this"/> if <paramref name="type"/> is a
        /// <see cref="ILabelModelParameterProvider"/>, shared helpers for the parameter finder and
        /// candidate descriptor provider types, <see langword="null"/> otherwise.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            if (type == typeof(ILabelModelParameterProvider))
            {
                return this;
            }
            if(type == typeof(ILabelModelParameterFinder))
            {
                return DefaultLabelModelParameterFinder.Instance;
            }
            if(type == typeof(ILabelCandidateDescriptorProvider))
            {
                return ConstantLabelCandidateDescriptorProvider.Instance;
            }
            return null;
        }

        /// <summary>
        /// Returns the parameters for all four positions of the given model.
        /// </summary>
        public virtual IEnumerable<ILabelLayoutParameter> GetParameters(ILabel label, ILabelModel model)
        {
            // Parameters are built by the given model, so a shared instance returns its four
            // static parameters.
            StretchStripeLabelModel owner = (StretchStripeLabelModel)model;

            return new List<ILabelLayoutParameter>
            {
                owner.CreateParameter(Position.North),
                owner.CreateParameter(Position.South),
                owner.CreateParameter(Position.East),
                owner.CreateParameter(Position.West)
            };
        }
        #endregion
        

        #region Parameter definition
        [SingletonSerialization(ContainerTypes = new Type[] { typeof(StretchStripeLabelModel) })]
        private class StretchedStripeLabelModelParameter : ILabelLayoutParameter, ICloneable, IMarkupExtensionConverter
        {
            private readonly StretchStripeLabelModel model;
            internal readonly Position position;

            public StretchedStripeLabelModelParameter(StretchStripeLabelModel model, Position position)
            {
                this.model = model;
                this.position = position;
            }
            
            public ILabelModel Model
            {
                get { return model; }
            }

            public bool Supports(ILabel label)
            {
                // Only stripe owners are supported, although the layout also handles node owners.
                return label.Owner is IStripe;
            }

            #region ICloneable Members
 
            public object Clone()
            {
                // Parameters are immutable, so a clone is the same object; this also keeps shared
                // label defaults pointing at one parameter.
                return this;
            }
            #endregion
            #region Object overrides
            public override string ToString()
            {
                return position.ToString();
            }
            #endregion

            bool IMarkupExtensionConverter.CanConvert(IWriteContext context, object value)
            {
                return true;
            }

            MarkupExtension IMarkupExtensionConverter.CreateMarkupExtension(IWriteContext context, object value)
            {
                return new StretchStripeLabelModelParameterExtension(position, (ILabelModel)model);
            }
        }
        #endregion

        /// <summary>
        /// Shared static instance of the model.
        /// </summary>
        [DisplayName("StretchedStripeLabelModel")] 
        private class InstanceImpl : StretchStripeLabelModel
        {
            public override bool UseActualInsets
            {
                get { return base.UseActualInsets; }
                set 
                {
                    // The shared instance backs the static parameters, so changing its settings
                    // would change every label that uses them.
                    throw new InvalidOperationException("Cannot change the insets of the shared static instance.");
                }
            }

            public override InsetsD Insets
            {
                get { return base.Insets; }
                set 
                {
                    throw new InvalidOperationException("Cannot change the insets of the shared static instance.");
                }
            }

            public override ILabelLayoutParameter CreateDefaultParameter()
            {
                // The shared instance hands out the static parameters instead of creating new
                // ones, so equal positions stay the same object.
                return North;
            }

            public override ILabelLayoutParameter CreateParameter(Position position)
            {
                switch (position)
                {
                    case Position.South:
                        return South;
                    case Position.East:
                        return East;
                    case Position.West:
                        return West;
                    default:
                        return North;
                }
            }
        }

        static StretchStripeLabelModel()
        {
            // One hidden shared model backs all four static parameters.
            var instance = new InstanceImpl();
            North = new StretchedStripeLabelModelParameter(instance, Position.North);
            East = new StretchedStripeLabelModelParameter(instance, Position.East);
            South = new StretchedStripeLabelModelParameter(instance, Position.South);
            West = new StretchedStripeLabelModelParameter(instance, Position.West);
        }
    }
}
