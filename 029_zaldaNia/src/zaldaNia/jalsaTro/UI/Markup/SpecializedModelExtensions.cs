/*
 * Turns XAML attributes into FreeNodeLabelModel parameters and back. When markup is read, the
 * parameterless constructor runs, the properties are set, and ProvideValue passes the stored
 * values to the matching factory method. That method belongs to the given model, or to the shared
 * Instance when Model is null or not a FreeNodeLabelModel. When a parameter writes itself, its
 * ProvideExtension uses the full constructor and passes null for the shared instance, so the
 * default Model reproduces it. Each DefaultValue matches the zero a field holds when its property
 * is never set.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
    /// <summary>
    /// XAML extension for layout anchored parameters of <see cref="FreeNodeLabelModel" />.
    /// </summary>
    /// <remarks>
    /// This class may be used to create a parameter of <see cref="FreeNodeLabelModel" />
    /// when used in a XAML context.
    /// If no <see cref="Model"/> is set, <see cref="FreeNodeLabelModel.Instance"/> creates the parameter.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Non applicable when using XAML.")]
    public sealed class LayoutAnchoredLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Used when markup is read; the offset and angle stay zero and the model stays null until
        /// their properties are set.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public LayoutAnchoredLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Used when a layout anchored parameter writes itself; model is null when that parameter
        /// belongs to the shared instance.
        /// </summary>
        public LayoutAnchoredLabelModelParameterExtension(PointD offset, double angle, ILabelModel model)
        {
            this.offset = offset;
            this.angle = angle;
            this.model = model;
        }

        #region offset
        private PointD offset;

        [DefaultValue(typeof(PointD), "0,0")]
        public PointD Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        #endregion

        #region angle
        private double angle;

        /// <summary>
        /// In radians, since the parameter passes it to Math.Sin and Math.Cos; 0 leaves the label
        /// unrotated.
        /// </summary>
        [DefaultValue(0.0)]
        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        #endregion

        #region model
        private ILabelModel model;

        [DefaultValue(null)]
        public ILabelModel Model
        {
            get { return model; }
            set { model = value; }
        }
        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The as cast means a Model of any other label model type is ignored in favour of the
            // shared instance rather than rejected.
            FreeNodeLabelModel m = model as FreeNodeLabelModel ?? FreeNodeLabelModel.Instance;
            // Each evaluation creates a new parameter object.
            return m.CreateLayoutAnchoredParameter(offset, angle);
        }
    }

    /// <summary>
    /// XAML extension for ratio anchored parameters of <see cref="FreeNodeLabelModel" />.
    /// </summary>
    /// <remarks>
    /// This class may be used to create a parameter of <see cref="FreeNodeLabelModel" />
    /// when used in a XAML context.
    /// If no <see cref="Model"/> is set, <see cref="FreeNodeLabelModel.Instance"/> creates the parameter.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Non applicable when using XAML.")]
    public sealed class RatioAnchoredLabelModelParameterExtension : MarkupExtension
    {
        
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public RatioAnchoredLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Takes LabelRatio in the form the factory accepts. The ratio parameter stores its Y as 1
        /// - Y and flips it back before calling here, so a label ratio of (0.5, 0.25) is stored as
        /// (0.5, 0.75) and written out again as (0.5, 0.25).
        /// </summary>
        public RatioAnchoredLabelModelParameterExtension(PointD layoutRatio, PointD layoutOffset, PointD labelRatio, PointD labelOffset, double angle, ILabelModel model)
        {
            this.layoutRatio = layoutRatio;
            this.layoutOffset = layoutOffset;
            this.labelRatio = labelRatio;
            this.labelOffset = labelOffset;
            this.angle = angle;
            
            this.model = model;
        }

        #region LayoutRatio
        private PointD layoutRatio;

        /// <summary>
        /// Fractions of the node's width and height measured from its upper left corner, so (0.5,
        /// 0.5) picks the node center and (1, 1) the lower right corner.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        public PointD LayoutRatio
        {
            get { return layoutRatio; }
            set { layoutRatio = value; }
        }
        #endregion

        #region LayoutOffset
        private PointD layoutOffset;

        /// <summary>
        /// Added, without rotation, to the node point chosen by LayoutRatio.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        public PointD LayoutOffset
        {
            get
            {
                return layoutOffset;
            }
            set
            {
                layoutOffset = value;
            }
        }
        #endregion

        #region LabelRatio
        private PointD labelRatio;

        /// <summary>
        /// The point of the label, as fractions of its preferred size, that is placed on the node
        /// point at any angle when LabelOffset is zero; (0.5, 0.5) centers the label there.
        /// </summary>
        [DefaultValue(typeof(PointD), "0,0")]
        public PointD LabelRatio
        {
            get
            {
                return labelRatio;
            }
            set
            {
                labelRatio = value;
            }
        }
        #endregion

        #region LabelOffset
        private PointD labelOffset;

        [DefaultValue(typeof(PointD), "0,0")]
        public PointD LabelOffset
        {
            get
            {
                return labelOffset;
            }
            set
            {
                labelOffset = value;
            }
        }
        #endregion

        #region angle
        private double angle;

        /// <summary>
        /// In radians, like the layout anchored angle; the label is rotated about the node point.
        /// </summary>
        [DefaultValue(0.0)]
        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        #endregion

        #region model
        private ILabelModel model;

        [DefaultValue(null)]
        public ILabelModel Model
        {
            get { return model; }
            set { model = value; }
        }
        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            FreeNodeLabelModel m = model as FreeNodeLabelModel ?? FreeNodeLabelModel.Instance;
            // LabelRatio is passed exactly as given; the parameter applies the Y flip itself.
            return m.CreateRatioAnchoredParameter(layoutRatio, layoutOffset, labelRatio, labelOffset, angle);
        }
    }


}
