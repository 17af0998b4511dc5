namespace zaldaNia.Graph.LabelModels
{
    using zaldaNia.GraphML;
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.Geometry;
    using zaldaNia.Markup.Common;

    /// <summary>
    /// <para>
    /// A label model that places labels at the <b>top</b> or <b>bottom</b> of the node
    /// horizontally centered above or below the node with a given offset.
    /// </para> 
    /// <para>
    /// Shared parameters are available as <see cref="South"/> and 
    /// <see cref="North"/>. 
    /// </para>
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [GraphML.GraphML(Name = "SandwichLabelModel")]
    public class SandwichLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider
    {
        /// <summary>
        /// Backing type of the shared model behind North and South, whose offset must stay fixed
        /// because every label using those parameters shares it.
        /// </summary>
        [DisplayName("SandwichLabelModel")]
        private class SingletonSandwichLabelModel : SandwichLabelModel
        {
            public override double YOffset
            {
                get { return base.YOffset; }
                // Setting the offset here throws, so the shared model always keeps the offset it
                // was created with.
                set { throw new InvalidOperationException("Cannot change the offset of the shared static instance."); }
            }

            public SingletonSandwichLabelModel()
            {
            }
        }

        [GraphML.GraphML(Name = "North")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [NotNull]
        public static readonly ILabelModelParameter North;

        [GraphML.GraphML(Name = "South")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [NotNull]
        public static readonly ILabelModelParameter South;

        /// <summary>
        /// Vertical gap applied by GetGeometry; the default of 0 puts the label flush against the
        /// node border.
        /// </summary>
        private double yOffset;

        /// <summary>
        /// Each model owns its own pair of parameters, so a parameter's Model always points back at
        /// the instance that created it.
        /// </summary>
        private ILabelModelParameter southParameter;
        private ILabelModelParameter northParameter;

        [SingletonSerialization(ContainerTypes = new[] { typeof(SandwichLabelModel) })]
        private class SandwichLabelModelParameter : ILabelModelParameter, ICloneable, IPropertyDeclarationSource
        {
            // Only North and South are ever passed in; GetGeometry treats any value other than
            // North as below.
            internal readonly ExteriorLabelModel.Position offsetSide;
            private readonly SandwichLabelModel owner;

            internal SandwichLabelModelParameter(ExteriorLabelModel.Position offsetSide, SandwichLabelModel owner)
            {
                this.offsetSide = offsetSide;
                this.owner = owner;
            }

            public ILabelModel Model
            {
                get { return owner; }
            }

            public bool Supports(ILabel label)
            {
                return label.Owner is INode;
            }

            public object Clone()
            {
                // Instances are immutable, so the clone may be the same object.
                return this;
            }

            public override string ToString()
            {
                return offsetSide.ToString();
            }

            bool IPropertyDeclarationSource.IsDefinedFor(IContext context, object key)
            {
                return true;
            }

            MarkupExtension IPropertyDeclarationSource.GetDeclarationPattern(IContext context, object key)
            {
                // A parameter of the shared model is written with a null model, so markup reading
                // it back resolves to the shared North or South instance.
                return new SandwichParameterExtension(offsetSide,
                    owner == SandwichLabelModel.South.Model
                    ? null : owner);
            }
        }

        static SandwichLabelModel()
        {
            // The parameters must exist before the shared model's fields are set; the instance
            // constructor has already filled them with fresh parameters, which are replaced here
            // so that North and South are the same objects the shared model hands out.
            SandwichLabelModel sharedModel = new SingletonSandwichLabelModel();
            South = new SandwichLabelModelParameter(ExteriorLabelModel.Position.South, sharedModel);
            North = new SandwichLabelModelParameter(ExteriorLabelModel.Position.North, sharedModel);
            sharedModel.southParameter = South;
            sharedModel.northParameter = North;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SandwichLabelModel"/> class.
        /// </summary>
        public SandwichLabelModel()
        {
            // Created once per model so CreateAbove and CreateBelow return the same instance on
            // every call.
            southParameter = new SandwichLabelModelParameter(ExteriorLabelModel.Position.South, this);
            northParameter = new SandwichLabelModelParameter(ExteriorLabelModel.Position.North, this);
        }

        /// <summary>
        /// Gets or sets the y offset between the label and the node.
        /// </summary>
        /// <value>The y offset value. Default is 0.</value>
        [GraphML.GraphML(Name = "YOffset")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0d)]
        public virtual double YOffset
        {
            get { return yOffset; }
            set { yOffset = value; }
        }

        /// <summary>
        /// Gets the <see cref="ILabelModelParameter"/> instance that places the label at the top of the node.
        /// </summary>
        /// <returns>a <see cref="ILabelModelParameter"/> instance that places the label at the top
        /// of the node.
        /// </returns>
        [NotNull]
        public virtual ILabelModelParameter CreateAbove()
        {
            return northParameter;
        }

        /// <summary>
        /// Gets the <see cref="ILabelModelParameter"/> instance that places the label at the bottom of the node.
        /// </summary>
        /// <returns>a <see cref="ILabelModelParameter"/> instance that places the label at the bottom
        /// of the node.
        /// </returns>
        [NotNull]
        public virtual ILabelModelParameter CreateBelow()
        {
            return southParameter;
        }

        /// <inheritdoc/>
        public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter layoutParameter)
        {
            SandwichLabelModelParameter parameter = layoutParameter as SandwichLabelModelParameter;
            double width = label.PreferredSize.Width;
            double height = label.PreferredSize.Height;
            // A missing or foreign parameter, a negative preferred size, or a label not owned by a
            // node gives OrientedRectangle.Empty instead of a geometry.
            if (parameter != null && width >= 0 && height >= 0 && label.Owner is INode)
            {
                IRectangle layout = ((INode)label.Owner).Layout;
                // Centres the label horizontally: for a node at X 10 with width 100 and a 40 wide
                // label, x is 10 + 50 - 20 = 40.
                double x = layout.X + layout.Width * 0.5 - width * 0.5;
                if (parameter.offsetSide == ExteriorLabelModel.Position.North)
                {
                    // The rectangle's anchor is its lower left corner with up vector (0, -1), so
                    // an anchor at layout.Y - yOffset puts the label's bottom edge yOffset above
                    // the node's top.
                    return new OrientedRectangle(x, layout.Y - yOffset, width, height, 0, -1);
                }
                // The anchor is the bottom edge, so the label's height is added to start its top
                // edge yOffset below the node: a node at Y 0 with height 30, a 12 high label and
                // offset 5 gives an anchor Y of 47.
                return new OrientedRectangle(x, layout.Y + layout.Height + height + yOffset, width, height, 0, -1);
            }
            return OrientedRectangle.Empty;
        }

        /// <inheritdoc/>
        public virtual ILabelModelParameter CreateDefaultParameter()
        {
            // Labels default to sitting below the node.
            return CreateBelow();
        }

        #region ILookup

        /// <inheritdoc/>
        public virtual ILookup GetContext(ILabel label, ILabelModelParameter parameter)
        {
            // Parameters belonging to another model instance get no candidate descriptor.
            if (parameter.Model != this)
            {
                return Lookups.Empty;
            }
            return LabelCandidateDescriptor.INSTANCE;
        }

        /// <inheritdoc/>
        public virtual object Lookup(Type type)
        {
            if (type == typeof(ILabelModelParameterProvider))
            {
                return this;
            }
            if (type == typeof(ILabelModelParameterFinder))
            {
                return DefaultLabelModelParameterFinder.Instance;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Returns the parameters that place the label above and below the node.
        /// </summary>
        public IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model)
        {
            // The casts assume the model passed in is a SandwichLabelModel; any other model throws
            // InvalidCastException.
            return new List<ILabelModelParameter>
            {
                ((SandwichLabelModel) model).CreateAbove(),
                ((SandwichLabelModel) model).CreateBelow()
            };
        }
    }
}
