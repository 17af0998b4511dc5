using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Utils;

namespace zaldaNia.Markup.Common {
  /// <summary>
  /// Generates instances of a path ratio model parameter. The schema element is a markup extension and can be 
  /// used e.g. within XAML styles.
  /// </summary>
  [GraphML(Name = "PathRatioParameter"),
   EditorBrowsable(EditorBrowsableState.Advanced),
   MarkupExtensionReturnType(typeof (IPortLocationModelParameter)),
   Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
  public class PathRatioParameterExtension : MarkupExtension {
    private IPortLocationModel model;
    private double ratio;


    /// <summary>
    /// Gets or sets the model.
    /// </summary>
    /// <remarks>
    /// If the model is a <see cref="Graph.PortLocationModels.EdgePathPortLocationModel"/>, it is used to generate
    /// a model parameter from the ratio property by means of the <see cref="ProvideValue"/> method.
    /// </remarks>
    [GraphML(Name = "Model"),
     DefaultValue(null),
     Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IPortLocationModel Model
    {
      get { return model; }
      set { model = value; }
    }

    /// <summary>
    /// Initializes a new instance of <see cref="PathRatioParameterExtension"/>.
    /// </summary>
    public PathRatioParameterExtension() {}
    /// <summary>
    /// Gets or sets the off-center ratio along the path of the edge.
    /// </summary>
    [DefaultValue(0)]
    [GraphML(Name = "Ratio")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Ratio {
      // Ratio defaults to 0, the start of the edge path, unlike the label parameter, whose default
      // ratio is 0.5.
      get { return ratio; }
      set { ratio = value; }
    }

    /// <summary>
    /// Generates a value based on the current property settings.
    /// The return value is a model parameter of a <see cref="Graph.PortLocationModels.EdgePathPortLocationModel"/>.
    /// </summary>
    /// <param name="provider">The service provider.</param>
    /// <returns>A port location model parameter for the configured ratio.</returns>
    public override object ProvideValue(IServiceProvider provider) {
      // Any model that is not an EdgePathPortLocationModel, including null, falls back to the
      // shared Instance and is not rejected.
      return ((Model as Graph.PortLocationModels.EdgePathPortLocationModel) ?? Graph.PortLocationModels.EdgePathPortLocationModel.Instance).CreateParameter(Ratio);
    }
  } 
}
