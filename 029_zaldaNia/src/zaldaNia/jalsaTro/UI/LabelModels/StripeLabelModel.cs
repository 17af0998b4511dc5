/*
 * Places a label next to one of the four sides of the stripe that owns it, or of the stripe that
 * its owner supplies through lookup, and turns it a quarter turn on the east and west sides. The
 * static constructor builds one shared read-only model and four parameters bound to it. A
 * parameter carries only a Position. The anchor method turns that position into offsets on the
 * model's single StripeParameterLayout and then has the layout compute an oriented rectangle from
 * the stripe's layout bounds and the label's preferred size. The offsets are shared state written
 * just before Arrange reads them, so the two steps have to run together within each call.
 */
namespace zaldaNia.jalsaTro.UI.LabelModels{
    /// <summary>
    /// A label model which places each label relative to the bounds of the owning stripe.
    /// </summary>
    /// <seealso cref="StripeLabelModel.North"/>
    /// <seealso cref="StripeLabelModel.South"/>
    /// <seealso cref="StripeLabelModel.East"/>
    /// <seealso cref="StripeLabelModel.West"/>
    /// <seealso cref="CreateParameter"/>
    [System.Reflection.Obfuscation(ApplyToMembers=false, Exclude=true, StripAfterObfuscation=false)]
    public class StripeLabelModel :
        zaldaNia.jalsaTro.UI.Model.ILabelModel,
        zaldaNia.jalsaTro.UI.Model.ILabelModelParameterProvider
    {
        /// <summary>
        /// The four public parameters are all bound to the shared read-only instance and are
        /// assigned once in the static constructor; CreateParameter on that instance returns these
        /// same objects.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly zaldaNia.jalsaTro.UI.Model.ILabelModelParameter North;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly zaldaNia.jalsaTro.UI.Model.ILabelModelParameter South;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly zaldaNia.jalsaTro.UI.Model.ILabelModelParameter East;
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public static readonly zaldaNia.jalsaTro.UI.Model.ILabelModelParameter West;

        /// <summary>
        /// Holds a StaticStripeLabelModel, whose UseActualInsets and Ratio setters throw, so the
        /// shared parameters always see a Ratio of 0.5 and UseActualInsets false.
        /// </summary>
        internal static readonly zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel SharedInstance;
        /// <summary>
        /// Each model has one layout. The anchor method overwrites its offsets on every call, so it
        /// only ever holds the placement of the most recent call.
        /// </summary>
        readonly zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeParameterLayout parameterLayout;

        /// <summary>
        /// The shared instance is created first so that each parameter can hold a reference to it;
        /// SharedInstance is published only after all four parameters exist.
        /// </summary>
        static StripeLabelModel()
        {
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel sharedInstance =
                new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StaticStripeLabelModel();
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.North =
                new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter(sharedInstance, Position.North);
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.East =
                new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter(sharedInstance, Position.East);
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.South =
                new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter(sharedInstance, Position.South);
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.West =
                new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter(sharedInstance, Position.West);
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.SharedInstance= sharedInstance;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public StripeLabelModel()
        {
            // All-zero placeholder offsets, which the anchor method replaces before each Arrange;
            // an angle of 0 gives the up vector (0, -1).
            parameterLayout = new StripeParameterLayout(this, 0, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// When false, the stripe's own Insets property is used; when true,
        /// StripeExtensions.ComputeRequiredInsets supplies the insets instead.
        /// </summary>
        bool useActualInsets;
        /// <summary>
        /// Gets or sets whether the ratio is applied to the actual stripe insets or the stripe layout.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public virtual bool UseActualInsets
        {
            get { return useActualInsets; }
            set { useActualInsets = value; }
        }

        /// <summary>
        /// Fraction of the side's inset, or of the stripe's full width or height when that inset is
        /// zero or negative, used as the distance from that side to the owner reference point. For
        /// example, Top = 30 and Ratio 0.5 put the point 15 below the top edge.
        /// </summary>
        double ratio = 0.5;
        [System.ComponentModel.DefaultValueAttribute(0.5d)]
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public virtual double Ratio
        {
            get { return ratio; }
            set { ratio = value; }
        }

        /// <filterpriority>2</filterpriority> 
        public global::zaldaNia.Canvas.Geometry.IOrientedAnchor leainashgcl(
            zaldaNia.jalsaTro.UI.Model.ILabelModelParameter parameter, 
            zaldaNia.jalsaTro.UI.Model.ILabel label)
        {
            // A C# explicit cast, so any parameter of another type throws InvalidCastException
            // here.
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter pos =
                (zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter) parameter;
            zaldaNia.jalsaTro.UI.Model.IStripe lod;
            {
                // A stripe owner is used directly; any other owner has to supply an IStripe
                // through GetRequired. Arrange resolves the owner again on its own.
                zaldaNia.jalsaTro.UI.Model.ILabelOwner owner = label.Owner;
                if (owner is zaldaNia.jalsaTro.UI.Model.IStripe) {
                    lod = (zaldaNia.jalsaTro.UI.Model.IStripe) owner;
                }
                else
                {
                    lod = zaldaNia.Support.Extensions.LookupExtensions.GetRequired<
                        zaldaNia.jalsaTro.UI.Model.IStripe>(owner);
                }
            }
            // The insets only decide how far from each side the label is placed; the stripe's
            // Layout supplies the bounds the offsets are applied to.
            global::zaldaNia.Canvas.Geometry.Structs.InsetsD insets =
                UseActualInsets? 
                    zaldaNia.jalsaTro.UI.Model.StripeExtensions.ComputeRequiredInsets(lod)
                    : lod.Insets;
            // For example, with Layout (0, 0, 200, 100), Top inset 30 and Ratio 0.5, North gives
            // the owner point (0 + 200·0.5, 0 + 15) = (100, 15). With Top inset 0 it uses the
            // height instead: 100·0.5 = 50. A Position outside the four cases matches nothing and
            // keeps the previous call's offsets.
            switch (pos.Placement) {
                case Position.North:
                    parameterLayout.SetOffsets(
                        0.5, 0,
                        0,
                        ((insets.Top <= 0 ? lod.Layout.Height : insets.Top))*Ratio,
                        0.5, 0.5,
                        0, 0,
                        0);
                    break;
                case Position.East:
                    // East takes the point at the middle of the right edge, moves it left by
                    // Right·Ratio and rotates by π/2, so the label's up direction points to +X.
                    parameterLayout.SetOffsets(
                        1, 0.5,
                        -((insets.Right <= 0 ? lod.Layout.Width : insets.Right))*Ratio,
                        0,
                        0.5, 0.5,
                        0, 0,
                        System.Math.PI/2);
                    break;
                case Position.South:
                    // South mirrors North: the point starts at the bottom edge and moves up by
                    // Bottom·Ratio, with no rotation.
                    parameterLayout.SetOffsets(
                        0.5, 1,
                        0,
                        -((insets.Bottom <= 0 ? lod.Layout.Height : insets.Bottom))*Ratio,
                        0.5, 0.5,
                        0, 0,
                        0);
                    break;
                case Position.West:
                    // West moves right from the middle of the left edge by Left·Ratio and rotates
                    // by −π/2, so the label's up direction points to −X.
                    parameterLayout.SetOffsets(
                        0, 0.5,
                        ((insets.Left <= 0 ? lod.Layout.Width : insets.Left))*Ratio,
                        0,
                        0.5, 0.5,
                        0, 0,
                        -System.Math.PI/2);
                    break;
            }
            // The initial 10×10 rectangle at the origin is overwritten by Arrange, which sets the
            // anchor, the size and the up vector whenever it finds a stripe.
            global::zaldaNia.Canvas.Geometry.OrientedRectangle2 rv = zaldaNia.Canvas.Geometry.OrientedRectangle2.Create(0, 0, 10, 10);
            // Arrange uses label.Owner as IStripe, or the IStripe that the owner supplies through
            // lookup.
            parameterLayout.Arrange(this, label, rv);
            return rv;
        }
        /// <filterpriority>1</filterpriority> 
        public virtual zaldaNia.jalsaTro.UI.Model.ILabelModelParameter
            CreateParameter2()
        {
            // Returns a new North parameter bound to this instance; the shared instance overrides
            // this to return the static North field.
            return new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter(this, Position.North);
        }

        public virtual zaldaNia.Support.ILookupSource GetContext(
            zaldaNia.jalsaTro.UI.Model.ILabel label, 
            zaldaNia.jalsaTro.UI.Model.ILabelModelParameter parameter)
        {
            // A parameter that belongs to a different model gets an empty lookup rather than this
            // model's candidate-descriptor lookup.
            if (parameter.Model != this) {
                return zaldaNia.Support.Lookups.Empty;
            }
            return zaldaNia.jalsaTro.UI.Model.LabelCandidateDescriptor.InternalDescriptorLookup;
        }

        /// <filterpriority>2</filterpriority> 
        public virtual zaldaNia.jalsaTro.UI.Model.ILabelModelParameter CreateParameter(Position position) {
            return new zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.StripeLabelModelParameter(this, position);
        }

        /// <filterpriority>2</filterpriority> 
        public virtual object Lookup(System.Type type) {
            // Only these three service types are answered; any other type yields null.
            if (type == typeof (zaldaNia.jalsaTro.UI.Model.ILabelModelParameterProvider)) {
                return this;
            } else if (type == typeof (zaldaNia.jalsaTro.UI.Model.ILabelCandidateProvider)) {
                return zaldaNia.jalsaTro.UI.Model.LabelCandidateDescriptorProvider.InternalDescriptorProvider;
            } else if (type == typeof (zaldaNia.jalsaTro.UI.Model.ILabelParameterFactory)) {
                return zaldaNia.jalsaTro.UI.Model.NearestParameterFinder.Instance;
            } else {
                return null;
            }
        }

        /// <filterpriority>2</filterpriority> 
        public virtual System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.UI.Model.ILabelModelParameter>
            GetParameters(zaldaNia.jalsaTro.UI.Model.ILabel label,
                zaldaNia.jalsaTro.UI.Model.ILabelModel labelModel)
        {
            // Casts the labelModel argument instead of using this, and builds the list through
            // that model's CreateParameter. The shared model therefore returns the four static
            // fields, while any other model returns four new parameters, in the order North,
            // South, East, West.
            zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel model =
                (zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel) labelModel;
            return new System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.ILabelModelParameter>
            {
                model.CreateParameter(zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.Position.North),
                model.CreateParameter(zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.Position.South),
                model.CreateParameter(zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.Position.East),
                model.CreateParameter(zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.Position.West)
            };
        }

        /// <summary>
        /// Read-only variant used as the shared instance. Both setters throw
        /// InvalidOperationException, and parameter creation returns the cached static parameters
        /// instead of allocating new ones.
        /// </summary>
        [System.ComponentModel.DisplayName("StripeLabelModel")]
        class StaticStripeLabelModel : StripeLabelModel
        {
            public override bool UseActualInsets
            {
                get { return base.UseActualInsets; }
                set { throw new global::System.InvalidOperationException("Cannot change the insets of the shared static instance."); }
            }

            public override double Ratio
            {
                get { return base.Ratio; }
                set { throw new global::System.InvalidOperationException("Cannot change the ratio of the shared static instance."); }
            }

            public override zaldaNia.jalsaTro.UI.Model.ILabelModelParameter CreateParameter2()
            {
                return zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.North;
            }

            public override zaldaNia.jalsaTro.UI.Model.ILabelModelParameter CreateParameter(Position position) {
                Position pos = position;
                // Any value other than South, East or West, including an undefined value cast from
                // an integer, maps to North.
                switch (pos) {
                    case Position.South:
                        return zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.South;
                    case Position.East:
                        return zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.East;
                    case Position.West:
                        return zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.West;
                    default:
                        return zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel.North;
                }
            }
        }

        /// <summary>
        /// An immutable pair of owning model and placement; Clone returns the same object because
        /// both fields are readonly.
        /// </summary>
        [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization(ContainerTypes=new[]{typeof (StripeLabelModel)})]
        class StripeLabelModelParameter : zaldaNia.jalsaTro.UI.Model.ILabelModelParameter, IMarkupProvider {
            readonly zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel model;
            internal readonly Position Placement;

            public StripeLabelModelParameter(zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel model, Position placement)
            {
                this.model = model;
                this.Placement = placement;
            }

            public zaldaNia.jalsaTro.UI.Model.ILabelModel Model
            {
                get { return model; }
            }

            /// <filterpriority>1</filterpriority>
            public bool Supports(zaldaNia.jalsaTro.UI.Model.ILabel label)
            {
                // Delegates to the model's layout, which accepts only owners that are themselves
                // an IStripe, not owners that supply one only through lookup.
                return model.parameterLayout.Supports(label);
            }

            public new object Clone()
            {
                return this;
            }

            public override string ToString() {
                // Reports the enum name, for example "East".
                return Placement.ToString();
            }

            public System.Windows.Markup.MarkupExtension ProvideExtension(
                    System.ComponentModel.ITypeDescriptorContext context) {
                // Passes both the placement and the owning model to the markup extension, so the
                // parameter can be described again in markup.
                return new zaldaNia.jalsaTro.UI.Markup.StripeLabelModelParameterExtension(Placement, (zaldaNia.jalsaTro.UI.Model.ILabelModel) model);
            }
        }

        /// <summary>
        /// The ten fields describe a point on the owner (a ratio of its bounds plus an offset), a
        /// point on the label (a ratio of its preferred size plus an offset) and an up vector.
        /// Arrange places the label so that its point lands on the owner point, rotated by that up
        /// vector.
        /// </summary>
        class StripeParameterLayout : ParameterModelBase<zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel> {
            double ownerRatioX;
            double ownerRatioY;
            double ownerOffsetX;
            double ownerOffsetY;
            double labelRatioX;
            double labelRatioY;
            double labelOffsetX;
            double labelOffsetY;
            double upY;
            double upX;

            public StripeParameterLayout(
                zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel model, double ownerRatioX, double ownerRatioY, double ownerOffsetX, double ownerOffsetY,
                double labelRatioX, double labelRatioY, double labelOffsetX, double labelOffsetY, double angle)
                        : base(model)
            {
                this.SetOffsets(ownerRatioX, ownerRatioY, ownerOffsetX, ownerOffsetY, labelRatioX, labelRatioY, labelOffsetX, labelOffsetY, angle);
            }

            internal void SetOffsets(
                double ownerRatioX, double ownerRatioY, double ownerOffsetX, double ownerOffsetY, double labelRatioX, double labelRatioY,
                double labelOffsetX, double labelOffsetY, double angle)
            {
                this.ownerRatioX = ownerRatioX;
                this.ownerRatioY = ownerRatioY;
                this.ownerOffsetX = ownerOffsetX;
                this.ownerOffsetY = ownerOffsetY;
                this.labelRatioX = labelRatioX;
                // The Y ratio is stored as 1 − value, so it is measured from the opposite side of
                // the label; the 0.5 used by every placement is unchanged by this.
                this.labelRatioY = 1 - labelRatioY;
                this.labelOffsetX = labelOffsetX;
                this.labelOffsetY = labelOffsetY;
                // The up vector is derived from the angle: 0 gives (0, −1), π/2 gives (1, ≈0), and
                // −π/2 gives (−1, ≈0).
                this.upY = -System.Math.Cos(angle);
                this.upX = System.Math.Sin(angle);
            }

            public override void Arrange(
                zaldaNia.jalsaTro.UI.LabelModels.StripeLabelModel model,
                zaldaNia.jalsaTro.UI.Model.ILabel label,
                zaldaNia.Canvas.Geometry.IMutableOrientedAnchor anchor)
            {
                // Uses Get rather than GetRequired, and a null owner yields a null stripe rather
                // than a call on null.
                zaldaNia.jalsaTro.UI.Model.IStripe lod =
                    label.Owner as zaldaNia.jalsaTro.UI.Model.IStripe
                    ?? (label.Owner != null
                        ? zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.IStripe>(label.Owner)
                        : null);
                if (lod == null) {
                    // An owner that neither is nor supplies a stripe gets a negative size, which
                    // marks the label as not placed.
                    anchor.Width = -1;
                    anchor.Height = -1;
                    return;
                }
                zaldaNia.Canvas.Geometry.IRectangle bounds =
                    lod.Layout;
                // Owner reference point: the stripe's layout origin plus its size scaled by the
                // owner ratios, plus the side offsets the anchor method set.
                double ap = bounds.X+bounds.Width*ownerRatioX+ownerOffsetX;
                double bp = bounds.Y+bounds.Height*ownerRatioY+ownerOffsetY;
                zaldaNia.Canvas.Geometry.Structs.SizeD size = label.PreferredSize;
                double di = size.Width;
                double ei = size.Height;
                // The label point's offset in the label's own frame, taken from the preferred
                // size: for 40×10 and ratios 0.5, gi = −20 and hi = 5.
                double gi = -di*labelRatioX-labelOffsetX;
                double hi = ei*labelRatioY-labelOffsetY;
                // Rotates (gi, hi) by the up vector. With no rotation, the anchor is (ap − 20, bp
                // + 5) for a 40×10 label. For East (upX = 1, upY ≈ 0) it becomes (ap − 5, bp −
                // 20).
                anchor.AnchorX = ap - gi*upY-hi*upX;
                anchor.AnchorY = bp - hi*upY+gi*upX;
                anchor.Width = di;
                anchor.Height = ei;
                anchor.SetUp(upX, upY);
            }

            /// <filterpriority>1</filterpriority>
            public override bool Supports(zaldaNia.jalsaTro.UI.Model.ILabel label)
            {
                // Checks only the owner's own type; lookup is not consulted here.
                return label.Owner is zaldaNia.jalsaTro.UI.Model.IStripe;
            }
        }

        /// <summary>
        /// The position of the label relative to the label owner.
        /// </summary>
        [System.Reflection.Obfuscation(ApplyToMembers=true, Exclude=true, StripAfterObfuscation=false)]
        public enum Position {
            /// <summary>
            /// These names are also what parameters report from ToString and what their markup
            /// extensions receive.
            /// </summary>
            North,
            East,
            South,
            West,
        }
    }
}
