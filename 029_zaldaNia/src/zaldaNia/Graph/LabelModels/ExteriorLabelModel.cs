using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zxGs;

namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// Provides locations for node labels that are placed outside of node bounds.
    /// </summary>
    [GraphMLAttribute(Name = "ExteriorLabelModel")]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public class ExteriorLabelModel : Rxs3, VxaX, exsx
    {
        /// <summary>
        /// Places the label to the outside of the node and centered to the northern egde of the node.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphMLAttribute(Name = "North")]
        [Fxfb]
        public static readonly Tx8L North;

        /// <summary>
        /// Places the label to the outside of the node and centered to the eastern egde of the node.
        /// </summary>
        [GraphMLAttribute(Name = "East")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly Tx8L East;

        /// <summary>
        /// Places the label to the outside of the node and centered to the southern egde of the node.
        /// </summary>
        [Fxfb]
        [GraphMLAttribute(Name = "South")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly Tx8L South;

        /// <summary>
        /// Places the label to the outside of the node and centered to the lower-right corner of the node.
        /// </summary>
        [GraphMLAttribute(Name = "SouthEast")]
        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly Tx8L SouthEast;

        /// <summary>
        /// Places the label to the outside of the node and centered to the lower-left corner of the node.
        /// </summary>
        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphMLAttribute(Name = "SouthWest")]
        public static readonly Tx8L SouthWest;

        /// <summary>
        /// Places the label to the outside of the node and centered to the western egde of the node.
        /// </summary>
        [GraphMLAttribute(Name = "West")]
        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly Tx8L West;

        /// <summary>
        /// Places the label to the outside of the node and centered to the upper-right corner of the node.
        /// </summary>
        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphMLAttribute(Name = "NorthEast")]
        public static readonly Tx8L NorthEast;

        /// <summary>
        /// Places the label to the outside of the node and centered to the upper-left corner of the node.
        /// </summary>
        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphMLAttribute(Name = "NorthWest")]
        public static readonly Tx8L NorthWest;

        /// <summary>
        /// One free-node parameter per model instance, rewritten on every layout call, so layout
        /// calls on the same model must not overlap.
        /// </summary>
        private readonly FreeNodeLabelModel.LgQT nodeParameter;
        private InsetsD insets;

        /// <summary>
        /// All eight static parameters share one unmodifiable model, so comparing a parameter's
        /// model to North's model identifies the shared default.
        /// </summary>
        static ExteriorLabelModel()
        {
		    SharedExteriorLabelModel sharedModel = new SharedExteriorLabelModel();
		    North = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.North);
		    NorthEast = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.NorthEast);
		    NorthWest = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.NorthWest);
		    East = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.East);
		    South = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.South);
		    West = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.West);
		    SouthEast = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.SouthEast);
		    SouthWest = new ExteriorLabelModelParameter(sharedModel, ExteriorLabelModel.Position.SouthWest);
        }

        /// <summary>
        /// Creates a new instance of <see cref="ExteriorLabelModel"/>.
        /// </summary>
        public ExteriorLabelModel()
        {
            // Starts zeroed; every layout call overwrites all nine values before use.
            nodeParameter = new FreeNodeLabelModel.LgQT(new zaldaNia.Graph.LabelModels.FreeNodeLabelModel(), 0d,0,0,0,0,0,0,0,0);  
        }

        /// <summary>
        /// Specifies a margin for the distance between the outer bounds of the node and its labels
        /// </summary>
        [GraphMLAttribute(Name = "Insets")]
        [DefaultValue(typeof(InsetsD), "0")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public virtual InsetsD Insets
        {
            get => insets;
            set => insets = value;
        }
 
        /// <summary>
        /// Calculates the layout for the specified node label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="parameter">The position to be used.</param>
        /// <returns></returns>
        public qxot R0LH(sxyv label, Tx8L parameter)
        {
            // The cast throws InvalidCastException for a parameter made by any other model type.
            switch (((ExteriorLabelModelParameter) parameter).position)
            {
                case ExteriorLabelModel.Position.North:
                    // North anchors at the middle of the top edge, shifted up by Top inset, and
                    // aligns the label's bottom centre there, so the label sits above the node.
                    nodeParameter.bgQp(0.5f, 0, 0, -insets.Top, 0.5f, 1, 0,0,0);
                break;
                case ExteriorLabelModel.Position.East:
                    // East anchors at the right edge's middle, shifted right by Right inset, and
                    // aligns the label's left centre there.
                    nodeParameter.bgQp(1, 0.5, insets.Right, 0, 0, 0.5f, 0, 0,0);
                break;

                case ExteriorLabelModel.Position.South:
                    nodeParameter.bgQp(0.5f, 1, 0, insets.Bottom, 0.5f, 0,0,0,0);
                break;
                case ExteriorLabelModel.Position.West:
                    // West and the two western corners negate Left inset, so a positive inset
                    // always moves the label away from the node.
                    nodeParameter.bgQp(0, 0.5f, -insets.Left, 0, 1, 0.5f, 0,0,0);
                break;
                case ExteriorLabelModel.Position.NorthEast:
                    nodeParameter.bgQp(1, 0, insets.Right, -insets.Top, 0, 1,0,0,0);
                break;
                case ExteriorLabelModel.Position.SouthEast:
                    // Corner positions align the label's opposite corner to the node corner, e.g.
                    // SouthEast puts the label's top-left at node corner plus (Right, Bottom).
                    nodeParameter.bgQp(1, 1, insets.Right, insets.Bottom, 0, 0, 0,0,0);
                break;
                case ExteriorLabelModel.Position.NorthWest:
                    nodeParameter.bgQp(0, 0, -insets.Left, -insets.Top, 1, 1, 0,0,0);
                break;
                case ExteriorLabelModel.Position.SouthWest:
                    nodeParameter.bgQp(0, 1, -insets.Left, insets.Bottom, 1, 0, 0,0,0);
                break;
            }
            // Delegates the geometry to the free node model using the ratios just written into the
            // shared parameter.
            return nodeParameter.G0Lv().R0LH(label, nodeParameter); 
        }

        /// <summary>
        /// Returns the default parameter.
        /// </summary>
        /// <returns></returns>
        public virtual Tx8L V0LJ()
        {
            // Returns a parameter bound to this instance, so its layout uses this instance's
            // Insets.
            return new ExteriorLabelModelParameter(this, ExteriorLabelModel.Position.North);
        }

        /// <summary>
        /// Returns a <see cref="zxGs.VxaX"/> instance or <see cref="hx8r.ix82">hx8r.ix82</see> to indicate that no context
        /// exists for the given parameter.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>A <see cref="LabelCandidateDescriptor"/> context or <see cref="hx8r.ix82">NO_CONTEXT</see>.</returns>
        public virtual VxaX GetContext(sxyv label, Tx8L parameter)
        {
            // Parameters owned by another model get no candidate context.
            if (parameter.D0L6 != this)
            {
                return hx8r.ix82;
            }
            return LabelCandidateDescriptor.RVzl;
        }

        /// <summary>
        /// Creates a parameter with the specified orientation.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        [Fxfb]
        public virtual Tx8L CreateParameter(ExteriorLabelModel.Position position)
        {
            return new ExteriorLabelModelParameter(this, position);
        }


        /// <summary>
        /// Returns a context for the model's specific context type.
        /// </summary>
        /// <param name="type">The concrete context type.</param>
        /// <returns>a reference to the context or null if no specific context exists for this model.</returns>
        public virtual object Lookup(Type type)
        {
            // Lookup answers only these three types; any other type gives null.
            if (type == typeof(exsx))
            {
                return this;
            }
            if (type == typeof(Sxs8))
            {
                return WgQK.QgQ8;
            }
            if (type == typeof(CgQa))
            {
                return tgCW.ygCE; 
            }
            return null;
        }

        /// <summary>
        /// Gets a collection of possible parameters for the given label and model.
        /// </summary>
        /// <param name="label">The candidate label.</param>
        /// <param name="model">The model providing the parameters.</param>
        /// <returns>The parameters for all positions.</returns>
        public virtual IEnumerable<Tx8L> x0LA(sxyv label, Rxs3 model)
        {
            // Throws InvalidCastException if the model is not an ExteriorLabelModel; candidates
            // come from that model, not from this one.
            var t = (ExteriorLabelModel) model;
            var r = new List<Tx8L>();
            // Order of candidates is fixed: north side, south side, then east and west.
            r.Add(t.CreateParameter(Position.North));
            r.Add(t.CreateParameter(Position.NorthEast));
            r.Add(t.CreateParameter(Position.NorthWest));
            r.Add(t.CreateParameter(Position.South));
            r.Add(t.CreateParameter(Position.SouthEast));
            r.Add(t.CreateParameter(Position.SouthWest));
            r.Add(t.CreateParameter(Position.East));
            r.Add(t.CreateParameter(Position.West));
            return r;
        }

        /// <summary>
        /// Specifies the position of a label in relation to its node.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
        [GraphMLAttribute(Name = "ExteriorLabelModelPosition")]
        public enum Position
        {
            /// <summary>
            /// Places the label to the outside of the node and centered to the northern egde of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "North")]
            North,

            /// <summary>
            /// Places the label to the outside of the node and centered to the eastern egde of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "East")]
            East,

            /// <summary>
            /// Places the label to the outside of the node and centered to the southern egde of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "South")]
            South,

            /// <summary>
            /// Places the label to the outside of the node and centered to the western egde of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "West")]
            West,

            /// <summary>
            /// Places the label to the outside of the node and centered to the upper-right corner of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "NorthEast")]
            NorthEast,

            /// <summary>
            /// Places the label to the outside of the node and centered to the lower-right corner of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "SouthEast")]
            SouthEast,

            /// <summary>
            /// Places the label to the outside of the node and centered to the upper-left corner of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "NorthWest")]
            NorthWest,

            /// <summary>
            /// Places the label to the outside of the node and centered to the lower-left corner of the node.
            /// </summary>
            [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
            [GraphMLAttribute(Name = "SouthWest")]
            SouthWest
        }

        /// <summary>
        /// Static instance behind the eight public parameters; its Insets stay at the default and
        /// cannot be set.
        /// </summary>
        [System.ComponentModel.DisplayName(nameof(ExteriorLabelModel))]
        private class SharedExteriorLabelModel : ExteriorLabelModel
        {
            public override InsetsD Insets
            {
                get => base.Insets;
                // Throws because changing insets here would move every label using the static
                // North, East, etc.
                set => throw new InvalidOperationException("Cannot change the state of a static model!");
            }

            public override Tx8L V0LJ()
            {
                return ExteriorLabelModel.North;
            }

            /// <summary>
            /// Returns the existing static parameters instead of new ones, so identity comparisons
            /// against them keep working; unknown values fall back to North.
            /// </summary>
            public override Tx8L CreateParameter(ExteriorLabelModel.Position position)
            {
                switch (position)
                {
                    case ExteriorLabelModel.Position.SouthEast:
                        return SouthEast;
                    case ExteriorLabelModel.Position.West:
                        return West;
                    case ExteriorLabelModel.Position.North:
                        return North;
                    case ExteriorLabelModel.Position.NorthWest:
                        return NorthWest;
                    case ExteriorLabelModel.Position.NorthEast:
                        return NorthEast;
                    case ExteriorLabelModel.Position.SouthWest:
                        return SouthWest;
                    case ExteriorLabelModel.Position.South:
                        return South;
                    case ExteriorLabelModel.Position.East:
                        return East;
                    default:
                        return North;
                }
            }
        }

        /// <summary>
        /// Immutable pairing of model and position; cloning returns the same instance.
        /// </summary>
        [SingletonSerialization(ContainerTypes = new[] {typeof(ExteriorLabelModel)})]
        private class ExteriorLabelModelParameter : Tx8L, ICloneable, YxLp
        {
            private readonly ExteriorLabelModel model;
            internal readonly ExteriorLabelModel.Position position;

            public ExteriorLabelModelParameter(ExteriorLabelModel owner, ExteriorLabelModel.Position pos)
            {
                model = owner;
                position = pos;
            }

            public Rxs3 G0Lv()
            {
                return model;
            }

            public bool S0L2(sxyv context)
            {
                // Applicability is decided by the model's free-node parameter, not by the
                // position.
                return model.nodeParameter.S0L2(context);
            }

            public object Clone()
            {
                return this; //because this type is immutable and thus can be shared
            }
            public override string ToString()
            {
                return position.ToString();
            }

#region YxLp

            bool YxLp.B0yf(exai context, object value)
	        {
		        return true;
	        }

	        // Serializes as position plus model; the extension drops the model when it is the
	        // shared default.
	        MarkupExtension YxLp.d0yd(exai context, object value)
	        {
		        return new ExteriorLabelModelParameterExtension(position, (Rxs3)model);
	        }

            #endregion
        }
    }
}
