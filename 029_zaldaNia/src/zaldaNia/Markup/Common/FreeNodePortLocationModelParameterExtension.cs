using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.GraphML;
using zaldaNia.Geometry;
using System.Reflection;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Provides a MarkupExtension for serialization of parameters of the <see cref="FreeNodePortLocationModel"/>.
    /// </summary>
    [GraphML(Name="FreeNodePortLocationModelParameter")]
    [MarkupExtensionReturnType(typeof(IPortLocationModelParameter))]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false, ApplyToMembers=false)]
    public class FreeNodePortLocationModelParameterExtension : MarkupExtension
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeNodePortLocationModelParameterExtension"/> class.
        /// </summary>
        public FreeNodePortLocationModelParameterExtension()
        {
            // Defaults match the DefaultValue attributes, so an empty element reads back as the
            // node center.
            Ratio = new PointD(0.5, 0.5);
            Offset = PointD.Origin;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeNodePortLocationModelParameterExtension"/> class.
        /// </summary>
        /// <param name="ratio">The ratio.</param>
        /// <param name="offset">The offset.</param>
        public FreeNodePortLocationModelParameterExtension(PointD ratio, PointD offset)
        {
            this.Ratio = ratio;
            this.Offset = offset;
        }

        /// <summary>
        /// Gets or sets the ratio.
        /// </summary>
        /// <value>The ratio.</value>
        [GraphML(Name="Ratio")]
        [DefaultValue(typeof(PointD), "0.5,0.5")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD Ratio { get; set; }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        [GraphML(Name="Offset")]
        [DefaultValue(typeof(PointD), "0,0")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public PointD Offset { get; set; }

        /// <summary>
        /// Creates the <see cref="IPortLocationModelParameter"/>.
        /// </summary>
        /// <returns>The <see cref="IPortLocationModelParameter"/>.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The exact center with no offset maps to the predefined NodeCenterAnchored parameter
            // instead of creating a new equal one.
            if(Ratio == new PointD(0.5, 0.5) && Offset == PointD.Origin) {
                return FreeNodePortLocationModel.NodeCenterAnchored;
            }
            return FreeNodePortLocationModel.Instance.CreateParameter(Ratio, Offset);
        }
    }
}
