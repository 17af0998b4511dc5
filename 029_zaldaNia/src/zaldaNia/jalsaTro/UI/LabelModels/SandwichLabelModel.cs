using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using HandlePositions = zaldaNia.Canvas.Input.HandlePositions;
using markupMarkupExtension = System.Windows.Markup.MarkupExtension;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
    /// <summary>
    /// Implementation of the <see cref="ILabelModel"/>
    /// interface that provides locations north
    /// and south the owner's node.
    /// </summary> 
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=false)]
    public class SandwichLabelModel : ILabelModel, ILabelModelParameterProvider
    {
        #region - parameter implementation -

        /// <summary>
        /// Shared static instance whose offset cannot be changed.
        /// </summary>
        [DisplayName("SandwichLabelModel")]
        // note the different name compared to this type
        private class SharedSandwichLabelModel : SandwichLabelModel
        {
            /// <summary>
            /// Overriding the setter keeps the static North and South parameters stable, since
            /// every label using them shares this one instance.
            /// </summary>
            public override double YOffset
            {
                get { return base.YOffset; }
                // Reading still works and returns the default offset of zero.
                set { throw new InvalidOperationException("Cannot change the offset of the shared static instance."); }
            }
        }

        /// <summary>
        /// Implements the parameter currently used by
        /// <see cref="SandwichLabelModel"/>.
        /// </summary>
        /// <seealso cref="SandwichLabelModel.GetNorthParameter"/>
        /// <seealso cref="SandwichLabelModel.GetSouthParameter"/>
        [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization(ContainerTypes=new System.Type[]{typeof(SandwichLabelModel)})]
        private class SandwichParameter : ILabelModelParameter, IMarkupProvider
        {
            internal readonly HandlePositions Position;
            readonly SandwichLabelModel sm;

            internal SandwichParameter(HandlePositions side, SandwichLabelModel sm)
            {
                this.Position = side;
                this.sm = sm;
            }

            public ILabelModel Model
            {
                get { return sm; }
            }

            public bool Supports(ILabel label)
            {
                return label.Owner is INode;
            }

            /// <summary>
            /// Returns this.
            /// </summary>
            public object Clone()
            {
                return this;
            }

            /// <summary>
            /// Overload to provide a better result for debug usage.
            /// </summary>
            /// <returns><see cref="Position"/> in string format.</returns>
            public override string ToString()
            {
                return Position.ToString();
            }

            markupMarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
            {
                // The shared model is written as null so the markup omits it and reading it back
                // resolves to the shared instance again.
                return new SandwichParameterExtension(Position, sm == SandwichLabelModel.South.Model ? null : sm);
            }
        }

        #endregion
        /// <summary>
        /// singleton instance.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)]
        public static readonly ILabelModelParameter North;
        /// <summary>
        /// singleton instance.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)]
        public static readonly ILabelModelParameter South;

        private double yOffset;
        private ILabelModelParameter southParameter;
        private ILabelModelParameter northParameter;

        /// <summary>
        /// Both static parameters are bound to one shared instance, and that instance hands back
        /// these same objects, so reference comparisons against North and South hold.
        /// </summary>
        static SandwichLabelModel()
        {
            SandwichLabelModel instance = new SharedSandwichLabelModel();
            South = new SandwichParameter(HandlePositions.South, instance);
            North = new SandwichParameter(HandlePositions.North, instance);

            instance.southParameter = South;
            instance.northParameter = North;
        }       

        /// <summary>
        /// Creates a new instance of <see cref="SandwichLabelModel"/>.
        /// </summary>
        public SandwichLabelModel()
        {
            // Each instance owns its own pair of parameters, so its YOffset applies only to labels
            // that use this model's parameters.
            southParameter = new SandwichParameter(HandlePositions.South, this);
            northParameter = new SandwichParameter(HandlePositions.North, this);
        }

        /// <summary>
        /// Gets or sets the offset that can be used as additional space around the label's preferred size.
        /// </summary>
        [DefaultValue(0.0)]
        [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)]
        public virtual double YOffset
        {
            get { return yOffset; }
            set { yOffset = value; }
        }

        #region ILabelModel, ILabelModelParameterProvider Members

        /// <summary>
        /// Returns the parameter that places the label above the owner's bounds.
        /// </summary>
        public virtual ILabelModelParameter GetNorthParameter()
        {
            return northParameter;
        }

        /// <summary>
        /// Returns the parameter that places the label below the owner's bounds.
        /// </summary>     
        public virtual ILabelModelParameter GetSouthParameter()
        {
            return southParameter;
        }

        /// <summary>
        /// Returns the label layout that corresponds to the specified parameter.
        /// </summary>
        public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
        {
            var sideParameter = parameter as SandwichParameter;
            // A negative preferred width or height, or an owner that is not a node, yields the
            // empty oriented rectangle.
            double w = label.PreferredSize.Width;
            double h = label.PreferredSize.Height;
            if(sideParameter != null)
            {
                if(w >= 0 && h >= 0)
                {
                    INode node = label.Owner as INode;
                    if(node != null)
                    {
                        IRectangle layout = node.Layout;
                        // Centres the label horizontally; for a node at X 10 with width 100 and a
                        // label of width 40, x is 10 + 50 - 20 = 40.
                        double x = layout.X + layout.Width*0.5 - w*0.5;
                        if(sideParameter.Position == HandlePositions.North)
                        {
                            // The anchor is the lower-left corner with up vector (0, -1), so
                            // anchoring at the node's top edge puts the label above it, YOffset
                            // further away.
                            return new OrientedRectangle2(x, layout.Y - yOffset, w, h, 0, -1);
                        }
                        // Adding the height moves the lower-left anchor down so the label's top
                        // edge sits on the node's bottom, YOffset further below.
                        return new OrientedRectangle2(x, layout.Y + layout.Height + h + yOffset, w, h, 0, -1);
                    }
                }
            }
            return OrientedRectangle.Empty;
        }

        /// <summary>
        /// Returns the south parameter.
        /// </summary>
        public virtual ILabelModelParameter CreateParameter2()
        {
            return GetSouthParameter();
        }

        /// <summary>
        /// Callback that clarifies a context for a given label and parameter.
        /// </summary>
        /// <param name="label">The label to clarify the context for.</param>
        /// <param name="parameter">The parameter to clarify the context for.</param>
        /// <returns>
        /// The context.
        /// </returns>
        public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
        {
            // A parameter from another model gets no context.
            if(parameter.Model != this)
                return Lookups.Empty;
            return LabelCandidateDescriptor.ExternalDescriptorLookup;
        }

        /// <summary>
        /// Provides this model as <see cref="ILabelModelParameterProvider"/> and a
        /// <see cref="NearestParameterFinder"/> as <see cref="ILabelParameterFactory"/>.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            if(type == typeof (ILabelModelParameterProvider))
                return this;
            if(type == typeof (ILabelParameterFactory))
                return NearestParameterFinder.Instance;
            return null;
        }

        #endregion

        /// <summary>
        /// Returns a list containing the north and south parameters.
        /// </summary>
        public IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model)
        {
            // The model argument is cast without a check, so passing anything other than a
            // SandwichLabelModel throws InvalidCastException.
            return new List<ILabelModelParameter>{((SandwichLabelModel)model).GetNorthParameter(), ((SandwichLabelModel)model).GetSouthParameter()};
        }
    }
}
