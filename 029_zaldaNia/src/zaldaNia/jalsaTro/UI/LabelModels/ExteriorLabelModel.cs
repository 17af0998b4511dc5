namespace zaldaNia.jalsaTro.UI.LabelModels
{
    using System.Windows.Markup;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Support;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;

    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.GraphML.Writer;
    using zaldaNia.jalsaTro.UI.Markup;

    /// <summary>
    /// Implements a label model that places labels at several locations around node bounds.
    /// </summary>
    /// <remarks>
    /// The <see cref="Position"/> of a parameter determines the location of the label
    /// outside the node. The <see cref="Insets"/> define the gap between the label
    /// and the border of the node.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class ExteriorLabelModel : ILabelModel, ILabelModelParameterProvider
    {
        /// <summary>
        /// The inner class describing the different possible placements
        /// of labels in this model.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
        public enum Position
        {
            /// <summary>
            /// Describes northern positions.
            /// </summary>
            North,

            /// <summary>
            /// Describes eastern positions.
            /// </summary>
            East,

            /// <summary>
            /// Describes southern positions.
            /// </summary>
            South,

            /// <summary>
            /// Describes western positions.
            /// </summary>
            West,

            /// <summary>
            /// Describes northeastern positions.
            /// </summary>
            NorthEast,

            /// <summary>
            /// Describes southeastern positions.
            /// </summary>
            SouthEast,

            /// <summary>
            /// Describes northwestern positions.
            /// </summary>
            NorthWest,

            /// <summary>
            /// Describes southwestern positions.
            /// </summary>
            SouthWest
        }

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the north 
        /// of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter North;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the east 
        /// of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter East;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the south
        /// of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter South;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the southeast
        /// corner of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter SouthEast;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the southwest
        /// corner of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter SouthWest;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the west
        /// of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter West;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the northeast
        /// corner of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter NorthEast;

        /// <summary>
        /// Defines a static instance of a parameter that places labels at the northwest
        /// corner of the node bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ILabelModelParameter NorthWest;

        static ExteriorLabelModel()
        {
            // All shared parameters point to one static model whose insets cannot be changed, so
            // they always use a zero gap.
            ExteriorLabelModel model = new StaticExteriorLabelModel();
            North = new ExteriorLabelModelParameter(model, Position.North);
            NorthEast = new ExteriorLabelModelParameter(model, Position.NorthEast);
            NorthWest = new ExteriorLabelModelParameter(model, Position.NorthWest);
            East = new ExteriorLabelModelParameter(model, Position.East);
            South = new ExteriorLabelModelParameter(model, Position.South);
            West = new ExteriorLabelModelParameter(model, Position.West);
            SouthEast = new ExteriorLabelModelParameter(model, Position.SouthEast);
            SouthWest = new ExteriorLabelModelParameter(model, Position.SouthWest);
        }


        private FreeNodeLabelModel.RatioAnchoredParameter internalParameter;

        private InsetsD insets;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExteriorLabelModel()
        {
            // This one working parameter is reinitialized on every call to GetGeometry, so
            // that method is not reentrant on a single model instance.
            internalParameter = new FreeNodeLabelModel.RatioAnchoredParameter(new FreeNodeLabelModel(), 0, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Gets or sets the insets that define the gap between the label and the border of the node.
        /// </summary>
        /// <value>The insets to be used with this model.</value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(typeof(InsetsD), "0")]
        public virtual InsetsD Insets
        {
            get { return insets; }
            set { insets = value; }
        }

        #region Implementation of ILabelModel

        /// <summary>
        /// Gets the geometry of the label for the given parameter.
        /// </summary>
        public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
        {
            // Any parameter that is not an ExteriorLabelModelParameter makes this cast throw.
            ExteriorLabelModelParameter exteriorParameter = (ExteriorLabelModelParameter)parameter;
            switch (exteriorParameter.position)
            {
                case Position.SouthEast:
                    // The first two values pick a point on the node as ratios, the next two add
                    // the inset as an offset outward, and the following two are the label point
                    // placed there; for SouthEast the label's top-left corner sits at the node's
                    // bottom-right, moved out by the right and bottom insets.
                    internalParameter.Initialize(1, 1, insets.Right, insets.Bottom, 0, 0, 0, 0, 0);
                    break;
                case Position.West:
                    // West: the label's right-middle point is attached to the node's left-middle
                    // point and pushed left by the left inset, so for a 10 inset the gap is 10.
                    internalParameter.Initialize(0, 0.5d, -insets.Left, 0, 1, 0.5d, 0, 0, 0);
                    break;
                case Position.North:
                    internalParameter.Initialize(0.5d, 0, 0, -insets.Top, 0.5d, 1, 0, 0, 0);
                    break;
                case Position.NorthWest:
                    internalParameter.Initialize(0, 0, -insets.Left, -insets.Top, 1, 1, 0, 0, 0);
                    break;
                case Position.NorthEast:
                    internalParameter.Initialize(1, 0, insets.Right, -insets.Top, 0, 1, 0, 0, 0);
                    break;
                case Position.SouthWest:
                    internalParameter.Initialize(0, 1, -insets.Left, insets.Bottom, 1, 0, 0, 0, 0);
                    break;
                case Position.South:
                    internalParameter.Initialize(0.5d, 1, 0, insets.Bottom, 0.5d, 0, 0, 0, 0);
                    break;
                case Position.East:
                    internalParameter.Initialize(1, 0.5d, insets.Right, 0, 0, 0.5d, 0, 0, 0);
                    break;
            }
            // The bounds are computed by the free node label model, using the values set just
            // above.
            return internalParameter.Model.GetGeometry(internalParameter, label);
        }

        /// <summary>
        /// Gets the parameter that would place the label at the northern position.
        /// </summary>
        /// <returns></returns>
        public virtual ILabelModelParameter CreateParameter2()
        {
            return new ExteriorLabelModelParameter(this, Position.North);
        }

        /// <summary>
        /// Gets the candidate placements for the given label to be used by
        /// the layout algorithm.
        /// </summary>
        public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
        {
            // Parameters from other models get an empty lookup instead of the external descriptor.
            if (parameter.Model != this)
            {
                return Lookups.Empty;
            }
            return LabelCandidateDescriptor.ExternalDescriptorLookup;
        }

        /// <summary>
        /// Creates a parameter that places the label at the given position.
        /// </summary>
        public virtual ILabelModelParameter CreateParameter(Position position)
        {
            return new ExteriorLabelModelParameter(this, position);
        }

        public virtual object Lookup(Type type)
        {
            if (type == typeof(ILabelModelParameterProvider)) return this;
            if (type == typeof(ILabelParameterFactory)) return NearestParameterFinder.Instance;
            if (type == typeof(ILabelCandidateProvider)) return LabelCandidateDescriptorProvider.ExternalDescriptorProvider;

            return null;
        }
        #endregion

        #region Implementation of ILabelModelParameterProvider


        /// <summary>
        /// The passed model, not this instance, builds the parameters, so a static model hands back
        /// its shared instances; a model of another type makes the cast throw.
        /// </summary>
        public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel labelModel)
        {
            var model = (ExteriorLabelModel)labelModel;
            IList<ILabelModelParameter> list = new List<ILabelModelParameter>();
            list.Add(model.CreateParameter(Position.North));
            list.Add(model.CreateParameter(Position.NorthEast));
            list.Add(model.CreateParameter(Position.NorthWest));
            list.Add(model.CreateParameter(Position.South));
            list.Add(model.CreateParameter(Position.SouthEast));
            list.Add(model.CreateParameter(Position.SouthWest));
            list.Add(model.CreateParameter(Position.East));
            list.Add(model.CreateParameter(Position.West));
            return list;
        }
        #endregion

        [DisplayName("ExteriorLabelModel")]
        internal class StaticExteriorLabelModel : ExteriorLabelModel
        {
            public override InsetsD Insets
            {
                get { return base.Insets; }
                // The static model is shared by all predefined parameters, so changing its insets
                // would move every label that uses them.
                set { throw new InvalidOperationException("Cannot change the state of a static model!"); }
            }

            public override ILabelModelParameter CreateParameter2()
            {
                return ExteriorLabelModel.North;
            }

            public override ILabelModelParameter CreateParameter(Position position)
            {
                switch (position)
                {
                    case Position.SouthEast:
                        return SouthEast;
                    case Position.West:
                        return West;
                    case Position.North:
                        return ExteriorLabelModel.North;
                    case Position.NorthWest:
                        return NorthWest;
                    case Position.NorthEast:
                        return NorthEast;
                    case Position.SouthWest:
                        return SouthWest;
                    case Position.South:
                        return South;
                    case Position.East:
                        return East;
                }
                // Values outside the enumeration fall back to the north parameter.
                return ExteriorLabelModel.North;
            }
        }

        [SingletonSerialization(ContainerTypes = new[] { typeof(ExteriorLabelModel) })]
        private class ExteriorLabelModelParameter : ILabelModelParameter, IMarkupProvider
        {
            private readonly ExteriorLabelModel model;

            internal readonly Position position;

            public ExteriorLabelModelParameter(ExteriorLabelModel model, Position position)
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
                // Support is decided by the model's internal free parameter and does not depend on
                // the position.
                return model.internalParameter.Supports(label);
            }


            // Parameters are immutable, so a clone can return the same instance.
            public object Clone()
            {
                return this;
            }

            public override string ToString()
            {
                return position.ToString();
            }

            #region Implementation of IMarkupProvider

            public MarkupExtension ProvideExtension(ITypeDescriptorContext context)
            {
                return new ExteriorLabelModelParameterExtension(position, model);
            }
            #endregion
        }



    }
}
