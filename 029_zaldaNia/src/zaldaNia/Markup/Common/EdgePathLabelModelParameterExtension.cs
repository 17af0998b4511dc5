using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;
using zaldaNia.Utils;

namespace zaldaNia.Markup.Common {
  /// <summary>
  /// Generates parameters of a <see cref="Graph.LabelModels.EdgePathLabelModel"/>.
  /// This schema element is a markup extension and can be used e.g. within XAML styles.
  /// </summary>
  [GraphML(Name = "EdgePathLabelModelParameter"),
   EditorBrowsable(EditorBrowsableState.Advanced),
   MarkupExtensionReturnType(typeof (ILabelModelParameter)),
   Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
  public sealed class EdgePathLabelModelParameterExtension : MarkupExtension {
    /// <summary>
    /// Initializes a new instance of the <see cref="EdgePathLabelModelParameterExtension"/> class.
    /// </summary>
    public EdgePathLabelModelParameterExtension() {
      // defaults
      SideOfEdge = Graph.LabelModels.EdgeSides.OnEdge;
      // Model stays null by default, so ProvideValue builds a new EdgePathLabelModel with default
      // settings.
      SegmentRatio = 0.5;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EdgePathLabelModelParameterExtension"/> class
    /// with the given properties.
    /// </summary>
    public EdgePathLabelModelParameterExtension(Graph.LabelModels.EdgeSides sideOfEdge,
                                                double segmentRatio,
                                                ILabelModel model) {
      // The side is passed on without checks; CreateParameter throws later if it holds more than
      // one flag.
      SideOfEdge = sideOfEdge;
      SegmentRatio = segmentRatio;
      Model = model;
    }

    private ILabelModel model;
    private Graph.LabelModels.EdgeSides sideOfEdge;
    private double segmentRatio;



    /// <summary>
    /// Gets or sets the model.
    /// </summary>
    [GraphML(Name = "Model"),
     DefaultValue(null),
     Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ILabelModel Model {
      get { return model; }
      set { model = value; }
    }



    /// <summary>
    /// Gets or sets the side of edge value.
    /// </summary>
    [DefaultValue(Graph.LabelModels.EdgeSides.OnEdge)]
    [GraphML(Name = "SideOfEdge")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Graph.LabelModels.EdgeSides SideOfEdge {
      get { return sideOfEdge; }
      set { sideOfEdge = value; }
    }

    /// <summary>
    /// Gets or sets the segment ratio.
    /// </summary>
    [DefaultValue(0.5)]
    [GraphML(Name = "SegmentRatio")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double SegmentRatio {
      get { return segmentRatio; }
      set { segmentRatio = value; }
    }

    /// <summary>
    /// Generates a value based on the current property settings.
    /// The return value is a parameter of an <see cref="Graph.LabelModels.EdgePathLabelModel"/>.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    /// <seealso cref="Graph.LabelModels.EdgePathLabelModel.CreateParameter(double,Graph.LabelModels.EdgeSides)"/>
    /// <returns>An instance of type <see cref="ILabelModelParameter"/></returns>
    public override object ProvideValue(IServiceProvider serviceProvider) {
      // A model that is not an EdgePathLabelModel, or a null one, is replaced by a new default
      // instance and is not rejected.
      Graph.LabelModels.EdgePathLabelModel configuredModel = Model as Graph.LabelModels.EdgePathLabelModel;
      if (configuredModel == null) {
        configuredModel = new Graph.LabelModels.EdgePathLabelModel();
      }
      // This throws ArgumentException when SideOfEdge is a combination of flags, such as the
      // combined default of the model.
      return configuredModel.CreateParameter(SegmentRatio, SideOfEdge);
    }
  }
}
