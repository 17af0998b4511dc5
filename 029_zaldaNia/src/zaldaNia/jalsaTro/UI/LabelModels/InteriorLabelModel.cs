using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;
using System.Collections.Generic;
using Reflection = System.Reflection;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
    /// <summary>
    /// A label model that places labels in a predefined position inside a 
    /// rectangular area like the layout area of a <see cref="INode"/>.
    /// </summary>
    [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class InteriorLabelModel : ILabelModel, ILabelModelParameterProvider
    {
        /// <summary>
        /// Shared by the static position parameters. It is a SharedLabelModel, so its insets stay
        /// at their default and cannot be set.
        /// </summary>
        internal static readonly InteriorLabelModel SharedInstance;
        /// <summary>
        /// A single scratch parameter that GetLabelLayout reinitializes on every call. Two threads
        /// laying out labels through the same model instance would therefore overwrite each other's
        /// values.
        /// </summary>
        private readonly FreeNodeLabelModel.RatioAnchoredParameter freeParameter;
        private InsetsD insets;

        /// <summary>
        /// Predefined parameters for a position north of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter North;

        /// <summary>
        /// Predefined parameters for a position east of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter East;

        /// <summary>
        /// Predefined parameters for a position south of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter South;

        /// <summary>
        /// Predefined parameters for a position southeast of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter SouthEast;

        /// <summary>
        /// Predefined parameters for a position southwest of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter SouthWest;

        /// <summary>
        /// Predefined parameters for a position west of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter West;

        /// <summary>
        /// Predefined parameters for a position northeast of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter NorthEast;

        /// <summary>
        /// Predefined parameters for a position northwest of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter NorthWest;

        /// <summary>
        /// Predefined parameters for a position in the center of the associated owner.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly ILabelModelParameter Center;

        /// <summary>
        /// SharedInstance must be created before the parameters, because each parameter keeps a
        /// reference to the model it was given.
        /// </summary>
        static InteriorLabelModel()
        {
            SharedInstance = new SharedLabelModel();

            North = new PositionParameter(SharedInstance, InteriorLabelModel.Position.North);
            NorthEast = new PositionParameter(SharedInstance, InteriorLabelModel.Position.NorthEast);
            NorthWest = new PositionParameter(SharedInstance, InteriorLabelModel.Position.NorthWest);
            East = new PositionParameter(SharedInstance, InteriorLabelModel.Position.East);
            South = new PositionParameter(SharedInstance, InteriorLabelModel.Position.South);
            West = new PositionParameter(SharedInstance, InteriorLabelModel.Position.West);
            SouthEast = new PositionParameter(SharedInstance, InteriorLabelModel.Position.SouthEast);
            SouthWest = new PositionParameter(SharedInstance, InteriorLabelModel.Position.SouthWest);
            Center = new PositionParameter(SharedInstance, InteriorLabelModel.Position.Center);
        }

        /// <summary>
        /// Instantiates a new label model.
        /// </summary>
        public InteriorLabelModel()
        {
            // The values are placeholders only. Each GetLabelLayout call reinitializes every one
            // of them for the requested position.
            freeParameter = new FreeNodeLabelModel.RatioAnchoredParameter(new FreeNodeLabelModel(), 0, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the used insets.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(typeof(InsetsD), "0")]
        public virtual InsetsD Insets
        {
            get
            {
                return insets;
            }
            set
            {
                insets = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Calculates the layout for the given label with the given model parameter.
        /// </summary>
        /// <param name="parameter">A <see cref="ILabelModelParameter"/> which is
        /// answered by a method like <see cref="InteriorLabelModel.CreateParameter"/> or 
        /// by <see cref="InteriorLabelModel.North"/>, <see cref="InteriorLabelModel.East"/>, etc. </param>
        /// <param name="label">Label to calculate the layout for.</param>
        /// <returns>The layout of the label.</returns>
        public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
        {
            // The cast throws for any parameter that is not a PositionParameter, so only
            // parameters created by this model are accepted.
            var inp = (PositionParameter)parameter;

            // The first two values are the ratio anchor within the owner and the next two an
            // offset in units. The following two are the ratio anchor within the label, and the
            // rest are zero. Far-side insets are negated so they pull the label inward. For
            // example, with Right inset 5, NorthEast puts the label's top-right corner 5 units
            // left of the owner's top-right corner, moved down by insets.Top.
            switch (inp.ParameterPosition)
            {
                case Position.NorthWest:
                    freeParameter.Initialize(0, 0, insets.Left, insets.Top, 0, 0, 0, 0, 0);
                    break;
                case Position.NorthEast:
                    freeParameter.Initialize(1, 0, -insets.Right, insets.Top, 1, 0, 0, 0, 0);
                    break;
                case Position.North:
                    freeParameter.Initialize(0.5, 0, 0, insets.Top, 0.5, 0, 0, 0, 0);
                    break;
                case Position.SouthWest:
                    freeParameter.Initialize(0, 1, insets.Left, -insets.Bottom, 0, 1, 0, 0, 0);
                    break;
                case Position.SouthEast:
                    freeParameter.Initialize(1, 1, -insets.Right, -insets.Bottom, 1, 1, 0, 0, 0);
                    break;
                case Position.Center:
                    freeParameter.Initialize(0.5, 0.5, 0, 0, 0.5, 0.5, 0, 0, 0);
                    break;
                case Position.South:
                    freeParameter.Initialize(0.5, 1, 0, -insets.Bottom, 0.5, 1, 0, 0, 0);
                    break;
                case Position.East:
                    freeParameter.Initialize(1, 0.5, -insets.Right, 0, 1, 0.5, 0, 0, 0);
                    break;
                case Position.West:
                    freeParameter.Initialize(0, 0.5, insets.Left, 0, 0, 0.5, 0, 0, 0);
                    break;
            }
            // The layout is computed by the FreeNodeLabelModel that owns freeParameter, not by
            // this model.
            return freeParameter.Model.GetGeometry(freeParameter, label);
        }

        /// <summary>
        /// Creates the default parameter for this model.
        /// </summary>
        public virtual ILabelModelParameter CreateParameter2()
        {
            return new PositionParameter(this, InteriorLabelModel.Position.Center);
        }

        /// <summary>
        /// Gets a lookup context for the given label and <see cref="ILabelModelParameter"/>.
        /// </summary>
        public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
        {
            // Parameters that belong to another model, including other InteriorLabelModel
            // instances, get an empty context.
            if (parameter.Model != this)
            {
                return Lookups.Empty;
            }
            return LabelCandidateDescriptor.InternalDescriptorLookup;
        }

        /// <summary>
        /// Creates a parameter for the given position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>A parameter for the position.</returns>
        public virtual ILabelModelParameter CreateParameter(Position position)
        {
            return new PositionParameter(this, position);
        }

        /// <summary>
        /// Returns an implementation of the requested type, or <c>null</c>.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            if (type == typeof(ILabelModelParameterProvider))
            {
                return this;
            }
            else if (type == typeof(ILabelParameterFactory))
            {
                return NearestParameterFinder.Instance;
            }
            else if (type == typeof(IInsetsProvider<INode>))
            {
                return LabelInsetsProvider.Instance;
            }
            else if (type == typeof(IItemSizeProvider<INode>))
            {
                return LabelSizeProvider.Instance;
            }
            else if (type == typeof(ILabelCandidateProvider))
            {
                return LabelCandidateDescriptorProvider.InternalDescriptorProvider;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Calculates the needed insets for this model
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="parameter">model parameter for the given label</param>
        /// <returns>the needed insets for this parameter or empty insets</returns>
        public virtual InsetsD GetInsets2(ILabel label, ILabelModelParameter parameter)
        {
            // Parameters from other models, and the Center position, need no space and yield empty
            // insets.
            if (parameter is PositionParameter)
            {
                PositionParameter imposition = parameter as PositionParameter;
                double labelHeight = label.PreferredSize.Height;
                double labelWidth = label.PreferredSize.Width;

                switch (imposition.ParameterPosition)
                {
                    case Position.NorthWest:
                    case Position.North:
                    case Position.NorthEast:
                        // Every north position claims the full label height plus the top inset on
                        // the top side only. For example, a label 12 high with Top 3 needs a top
                        // inset of 15.
                        return new InsetsD(0, labelHeight + insets.Top, 0, 0);
                    case Position.West:
                        // West and East reserve width rather than height, because those labels sit
                        // beside the content.
                        return new InsetsD(labelWidth + insets.Left, 0, 0, 0);
                    case Position.Center:
                        break;
                    case Position.East:
                        return new InsetsD(0, 0, labelWidth + insets.Right, 0);
                    case Position.South:
                    case Position.SouthWest:
                    case Position.SouthEast:
                        return new InsetsD(0, 0, 0, labelHeight + insets.Bottom);
                    default:
                        break;
                }
            }

            return InsetsD.Empty;
        }

        /// <summary>
        /// Calculates the needed size for the given <see cref="ILabel"/> and <see cref="ILabelModelParameter"/>
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="parameter">The model parameter for the given label.</param>
        /// <returns> the needed size</returns>
        public virtual SizeD GetPaddedSize(ILabel label, ILabelModelParameter parameter)
        {
            // Unlike GetInsets2, the size counts all four insets for every position, including
            // Center. For example, a 40x12 label with insets of 2 on each side needs 44x16.
            if (parameter is PositionParameter)
            {
                SizeD labelSize = label.PreferredSize;
                return new SizeD(labelSize.Width + insets.Left + insets.Right, labelSize.Height + insets.Top + insets.Bottom);
            }
            return SizeD.Zero;
        }

        /// <summary>
        /// Gets all parameters that can be used for the specified label.
        /// </summary>
        /// <param name="label">The label instance to create the candidates for.</param>
        /// <param name="labelModel">The label model instance that specifies which labels should
        /// be considered candidates.</param>
        /// <returns>
        /// A collection of all parameters that can be appied to the label.
        /// </returns>
        public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel labelModel)
        {
            // Candidates are created through the given model, so the shared instance returns its
            // static parameters and any other instance returns new ones. The cast throws if
            // labelModel is not an InteriorLabelModel.
            var ilabelModel = (InteriorLabelModel)labelModel;

            IList<ILabelModelParameter> list = new List<ILabelModelParameter>();

            list.Add(ilabelModel.CreateParameter(Position.North));
            list.Add(ilabelModel.CreateParameter(Position.NorthEast));
            list.Add(ilabelModel.CreateParameter(Position.NorthWest));

            list.Add(ilabelModel.CreateParameter(Position.South));
            list.Add(ilabelModel.CreateParameter(Position.SouthEast));
            list.Add(ilabelModel.CreateParameter(Position.SouthWest));

            list.Add(ilabelModel.CreateParameter(Position.East));
            list.Add(ilabelModel.CreateParameter(Position.West));

            list.Add(ilabelModel.CreateParameter(Position.Center));

            return list;
        }

        #endregion

        #region Internal classes

        /// <summary>
        /// Backs the public static parameters. Its insets are read-only, so layouts computed from
        /// those parameters always use zero insets.
        /// </summary>
        [DisplayName("InteriorLabelModel")]
        class SharedLabelModel : InteriorLabelModel
        {
            public override InsetsD Insets
            {
                get
                {
                    return base.Insets;
                }
                set
                {
                    // Changing these insets would silently move every label that uses the static
                    // parameters, so any attempt to set them throws.
                    throw new InvalidOperationException("Cannot change the insets of the shared static instance.");
                }
            }

            /// <summary>
            /// The shared instance defaults to North, while the base class defaults to a new Center
            /// parameter.
            /// </summary>
            public override ILabelModelParameter CreateParameter2()
            {
                return InteriorLabelModel.North;
            }

            public override ILabelModelParameter CreateParameter(Position position)
            {
                switch (position)
                {
                    case Position.NorthWest:
                        return InteriorLabelModel.NorthWest;
                    case Position.NorthEast:
                        return InteriorLabelModel.NorthEast;
                    case Position.North:
                        return InteriorLabelModel.North;
                    case Position.SouthWest:
                        return InteriorLabelModel.SouthWest;
                    case Position.SouthEast:
                        return InteriorLabelModel.SouthEast;
                    case Position.Center:
                        return InteriorLabelModel.Center;
                    case Position.South:
                        return InteriorLabelModel.South;
                    case Position.East:
                        return InteriorLabelModel.East;
                    case Position.West:
                        return InteriorLabelModel.West;
                    default:
                        // Values outside the enum fall back to North instead of creating a new
                        // parameter.
                        return InteriorLabelModel.North;
                }
            }
        }

        /// <summary>
        /// Parameters of the shared instance are written as references to the static singletons
        /// rather than as fresh values.
        /// </summary>
        [SingletonSerialization(ContainerTypes = new[] { typeof(InteriorLabelModel) })]
        internal class PositionParameter : ILabelModelParameter, IMarkupProvider
        {
            private readonly InteriorLabelModel model;
            internal readonly Position ParameterPosition;

            public PositionParameter(InteriorLabelModel model, Position position)
            {
                this.model = model;
                this.ParameterPosition = position;
            }

            public ILabelModel Model
            {
                get { return model; }
            }

            public bool Supports(ILabel label)
            {
                // Support is decided by the model's scratch FreeNodeLabelModel parameter.
                return model.freeParameter.Supports(label);
            }

            public object Clone()
            {
                // Returning this is enough because the parameter's fields are readonly.
                return this;
            }

            public override string ToString()
            {
                return ParameterPosition.ToString();
            }

            public MarkupExtension ProvideExtension(ITypeDescriptorContext context)
            {
                return new InteriorLabelModelParameterExtension(ParameterPosition, model);
            }
        }

        #region Insets provider
        /// <summary>
        /// Sums the insets of all labels that use an InteriorLabelModel. Labels on the same side
        /// therefore add up: two north labels 10 and 12 high, with Top 0, need 22 at the top.
        /// </summary>
        private class LabelInsetsProvider : IInsetsProvider<INode>
        {
            internal static readonly LabelInsetsProvider Instance = new LabelInsetsProvider();

            public InsetsD GetInsets(INode item)
            {
                InsetsD aggregatedInsets = InsetsD.Empty;

                // Labels from other models contribute nothing to the sum.
                foreach (ILabel label in item.Labels)
                {
                    //only write insets if there is an InteriorLabelModel
                    InteriorLabelModel interiorLabelModel = label.LabelModelParameter.Model as InteriorLabelModel;
                    if (interiorLabelModel == null)
                    {
                        continue;
                    }
                    InsetsD insets = interiorLabelModel.GetInsets2(label, label.LabelModelParameter);
                    aggregatedInsets = aggregatedInsets.Plus(insets);
                }
                return aggregatedInsets;
            }
        }
        #endregion

        #region Size provider
        private class LabelSizeProvider : IItemSizeProvider<INode>
        {
            internal static readonly LabelSizeProvider Instance = new LabelSizeProvider();

            public SizeD GetMinimumSize(INode item)
            {
                // Starting at -1 means that a node with no interior labels yields -1 by -1 instead
                // of zero.
                var minimumSize = new zaldaNia.Canvas.Geometry.Size(-1, -1);

                foreach (ILabel label in item.Labels)
                {
                    //only consider sizes if there is an InteriorLabelModel
                    InteriorLabelModel interiorLabelModel = label.LabelModelParameter.Model as InteriorLabelModel;
                    if (interiorLabelModel == null)
                    {
                        continue;
                    }
                    // Unlike the insets, sizes are not summed. The width and height are each the
                    // largest over all interior labels, so 40x16 and 30x20 give a minimum of
                    // 40x20.
                    SizeD size = interiorLabelModel.GetPaddedSize(label, label.LabelModelParameter);
                    minimumSize.Width = Math.Max(minimumSize.Width, size.Width);
                    minimumSize.Height = Math.Max(minimumSize.Height, size.Height);
                }
                return (SizeD)minimumSize;
            }

            public SizeD GetMaximumSize(INode item)
            {
                return SizeD.Infinite;
            }

            public RectD GetMinimumEnclosedArea(INode item)
            {
                return RectD.Empty;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// The position of the label in interior label candidate placing models.
        /// </summary>
        [Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = true)]
        public enum Position
        {
            /// <summary>
            /// North position of a label candidate
            /// </summary>
            North,

            /// <summary>
            /// East position of a label candidate
            /// </summary>
            East,

            /// <summary>
            /// South position of a label candidate
            /// </summary>
            South,

            /// <summary>
            /// West position of a label candidate
            /// </summary>
            West,

            /// <summary>
            /// North east position of a label candidate
            /// </summary>
            NorthEast,

            /// <summary>
            /// South east position of a label candidate
            /// </summary>
            SouthEast,

            /// <summary>
            /// North west position of a label candidate
            /// </summary>
            NorthWest,

            /// <summary>
            /// South west position of a label candidate
            /// </summary>
            SouthWest,

            /// <summary>
            /// Center position of a label candidate
            /// </summary>
            Center
        }
    }
}
