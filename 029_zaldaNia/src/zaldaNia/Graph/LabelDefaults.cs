using System;
using System.Reflection;
using zaldaNia.Core;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;

namespace zaldaNia.Graph
{
    /// <summary>
    /// Holds default settings for labels of a graph.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [GraphML(Name = "LabelDefaults")]
    public class LabelDefaults : DefaultsHolder
    {
        /// <summary>
        /// Initializes an instance of this class.
        /// </summary>
        public LabelDefaults()
        {
            style = new DefaultLabelStyle();
            // New labels start with an absolute free placement at the origin with no rotation.
            layoutParameter = FreeLabelModel.Instance.CreateAbsolute(PointD.Origin, 0d);
        }

        /// <summary>
        /// Gets or sets a value that will automatically assign a new label's preferred size.
        /// </summary>
        /// <value>The value.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "AutoAdjustPreferredSize")]
        public bool AutoAdjustPreferredSize
        {
            get { return autoAdjustPreferredSize; }
            set { autoAdjustPreferredSize = value; }
        }


        /// <summary>
        /// Returns the default style that will be used for new labels.
        /// </summary>
        public virtual ILabelStyle lookupStyle(ILabelOwner owner)
        {
            // With sharing on, every new label gets this same style object, so a later change to
            // it shows on all those labels.
            if(shareStyleInstance)
            {
                return style;
            }
            // Each label gets its own copy, made by the style's own Clone.
            return (ILabelStyle)style.Clone();
        }

        /// <summary>
        /// Gets or sets a value indicating whether instances of the layout parameter should be shared.
        /// </summary>
        /// <remarks>
        /// If this value is set to <see langword="true"/>, the same layout parameter will be used for all labels.
        /// </remarks>
        /// <value>The value.</value>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "ShareLayoutParameterInstance")]
        public bool ShareLayoutParameterInstance
        {
            get { return shareLayoutParameterInstance; }
            set { shareLayoutParameterInstance = value; }
        }
        /// <summary>
        /// Gets or sets the default layout parameter that will be used for new labels.
        /// </summary>
        /// <seealso cref="ILabelLayoutParameter"/>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "LayoutParameter")]
        public ILabelLayoutParameter LayoutParameter
        {
            get { return layoutParameter; }
            set { layoutParameter = value; }
        }

        /// <summary>
        /// Gets or sets the default style that will be used for new labels.
        /// </summary>
        /// <value>The style that is initially assigned to newly created labels.</value>
        /// <seealso cref="ShareStyleInstance"/>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "Style")]
        public ILabelStyle Style
        {
            get { return style; }
            set
            {
                if (value == null)
                {
                    // A null style is refused here because new labels would otherwise receive no
                    // style.
                    throw new ArgumentNullException();
                }
                style = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether instances of the style should be shared.
        /// </summary>
        /// <remarks>
        /// If this value is set to <see langword="true"/>, the same <see cref="ILabelStyle"/> will be used for all
        /// new labels. Otherwise each new label gets a copy of the style.
        /// </remarks>
        /// <value>The value.</value>
        /// <seealso cref="Style"/>
        [GraphML(Name = "ShareStyleInstance")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool ShareStyleInstance 
        { 
            get { return shareStyleInstance; }
            set { shareStyleInstance = value; }
        }

        /// <summary>
        /// Returns the default layout parameter that will be used for new labels.
        /// </summary>
        public virtual ILabelLayoutParameter lookupLayoutParameter(ILabelOwner owner)
        {
            // With sharing on, all new labels hold the same parameter object.
            if (shareLayoutParameterInstance)
            {
                return layoutParameter;
            }
            // The copy depends on the parameter's Clone; a parameter whose Clone returns itself is
            // shared anyway.
            return (ILabelLayoutParameter)layoutParameter.Clone();
        }

        /// <summary>
        /// Both sharing flags start on, so by default no copies are made.
        /// </summary>
        private bool shareLayoutParameterInstance = true;
        private ILabelLayoutParameter layoutParameter;
        private ILabelStyle style;
        private bool shareStyleInstance = true;
        private bool autoAdjustPreferredSize = true;
    }
}
