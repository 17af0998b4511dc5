using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zaldaNia.Graph.PortLocationModels
{
  /// <summary>
  /// A port location model that holds a list of parameters, each of which delegates to its own model.
  /// </summary>
  /// <remarks>
  /// Parameters must be added via <see cref="AddParameter"/> before they can be used with this model.
  /// </remarks>
  [MarkupExtensionConverter(typeof(GenericPortLocationModel.GenericPortLocationModelConverter))]
  public sealed class GenericPortLocationModel : IPortLocationModel, ILookup, IEnumerable<IPortLocationModelParameter>
  {
    /// <summary>
    /// A read-only view over parameters typed as the public interface, so callers cannot add
    /// entries past AddParameter.
    /// </summary>
    private readonly CastingEnumerable<GenericParameter, IPortLocationModelParameter> locationParameters;

    /// <inheritdoc/>
    public object? Lookup(Type type) {
      if (type == typeof(IMarkupExtensionConverter)) {
        return GenericPortLocationModelConverter.Instance;
      }
      return null;
    }

    private readonly List<GenericParameter> parameters = new List<GenericParameter>();

    /// <summary>
    /// Creates a model without parameters.
    /// </summary>
    public GenericPortLocationModel() {
      locationParameters = new CastingEnumerable<GenericParameter, IPortLocationModelParameter>(parameters);
    }

    /// <inheritdoc/>
    public PointD GetLocation(IPort port, IPortLocationModelParameter locationParameter) {
      GenericParameter? genericParameter = locationParameter as GenericParameter;
      // Only parameters from AddParameter carry the delegate location; any other parameter is
      // rejected.
      if (!(locationParameter is GenericParameter)) {
        throw new ArgumentException("Parameter has not been created using AddParameter()", "locationParameter");
      }
      return genericParameter.GetLocation(port);
    }

    /// <summary>
    /// Adds the given parameter to this model and returns the parameter that belongs to this model.
    /// </summary>
    public IPortLocationModelParameter AddParameter(IPortLocationModelParameter locationParameter) {
      // The index is the list position; it must stay stable because serialized parameters refer to
      // it.
      GenericParameter parameter = new GenericParameter(locationParameter, parameters.Count, this);
      parameters.Add(parameter);
      return parameter;
    }

    /// <summary>
    /// The parameters of this model.
    /// </summary>
    public IEnumerable<IPortLocationModelParameter> LocationParameters {
      get {
        return locationParameters;
      }
    }

    /// <summary>
    /// Returns the supported parameter that lies closest to the given location.
    /// </summary>
    public IPortLocationModelParameter CreateParameter(IPortOwner owner, PointD location) {
      if (parameters.Count == 0) {
        throw new NotSupportedException("This model has not been initialized with generic parameters, yet.");
      }
      if (location.HasNaN()) {
        throw new ArgumentException("The location must not contain a NaN value.", "location");
      }
      // Falls back to the first parameter even if no parameter supports the owner, so this never
      // returns null for a non-empty model.
      IPortLocationModelParameter best = parameters[0];
      // One reusable port is moved through each candidate to measure where it would sit. The empty
      // lookup keeps the owner's services from affecting the location.
      SimplePort dummyPort = new SimplePort(owner, best) { LookupImplementation = ContextLookupResult.NullContext };
      double bestDistance = double.PositiveInfinity;
      foreach (GenericParameter parameter in parameters) {
        if (parameter.Supports(owner)) {
          dummyPort.SetLocationParameter(parameter);
          // Squared length is enough for comparing distances and avoids a square root. For
          // example, an offset of (3,4) gives 25.
          double distance = (dummyPort.GetLocation() - location).SquaredVectorLength;
          if (distance < bestDistance) {
            bestDistance = distance;
            best = parameter;
            // An exact hit cannot be improved on, so the search stops early. On ties, the earlier
            // parameter wins.
            if (distance == 0) {
              return best;
            }
          }
        }
      }
      return best;
    }

    /// <inheritdoc/>
    public ILookup GetContext(IPort port, IPortLocationModelParameter locationParameter) {
      return ContextLookupResult.NullContext;
    }

    /// <summary>
    /// Adds the given parameter, see <see cref="AddParameter"/>.
    /// </summary>
    public void Add(IPortLocationModelParameter locationParameter) {
      // Exists so collection-initializer and XAML content syntax can add parameters.
      AddParameter(locationParameter);
    }

    IEnumerator<IPortLocationModelParameter> IEnumerable<IPortLocationModelParameter>.GetEnumerator() {
      return LocationParameters.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return LocationParameters.GetEnumerator();
    }

    internal IPortLocationModelParameter GetParameter(int index) {
      // No range check: an index from markup outside the list throws ArgumentOutOfRangeException.
      return parameters[index];
    }

    private sealed class GenericParameter : IPortLocationModelParameter, ICloneable, IMarkupExtensionConverter {
      internal readonly IPortLocationModelParameter locationParameter;
      private readonly GenericPortLocationModel owner;
      private readonly int index;

      internal GenericParameter(IPortLocationModelParameter locationParameter, int index, GenericPortLocationModel owner) {
        this.locationParameter = locationParameter;
        this.owner = owner;
        this.index = index;
      }

      /// <inheritdoc/>
      public object Clone() {
        return this;
      }

      /// <inheritdoc/>
      public IPortLocationModel Model {
        get {
          return owner;
        }
      }

      /// <inheritdoc/>
      public bool Supports(IPortOwner portOwner) {
        return locationParameter.Supports(portOwner);
      }

      internal PointD GetLocation(IPort port) {
        // Delegates to the wrapped parameter's own model, not to this model.
        return locationParameter.Model.GetLocation(port, locationParameter);
      }

      bool IMarkupExtensionConverter.CanConvert(IWriteContext context, object value) {
        return true;
      }

      MarkupExtension IMarkupExtensionConverter.Convert(IWriteContext context, object value) {
        return new GenericPortLocationParameterExtension(index, owner);
      }
    }

    internal class GenericPortLocationModelConverter : IMarkupExtensionConverter {
      public bool CanConvert(IWriteContext context, object value) {
        return value is GenericPortLocationModel;
      }

      public MarkupExtension Convert(IWriteContext context, object value) {
        // Writes the wrapped parameters in list order; ProvideValue adds them back in that order,
        // so the indices stay the same.
        return new GenericPortLocationModelExtension(((GenericPortLocationModel)value).parameters.Select(parameter => parameter.locationParameter));
      }

      internal static readonly GenericPortLocationModelConverter Instance = new GenericPortLocationModelConverter();
    }
  }
}

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// Markup extension for <see cref="GenericPortLocationModel"/> instances.
  /// </summary>
  [ContentProperty("LocationParameters")]
  [zaldaNia.GraphML.GraphML(Name = "GenericPortLocationModel")]
  [MarkupExtensionReturnType(typeof(GenericPortLocationModel))]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class GenericPortLocationModelExtension : MarkupExtension
  {
    /// <summary>
    /// Filled either by the convenience constructor or by XAML content through LocationParameters.
    /// </summary>
    private readonly System.Collections.Generic.List<IPortLocationModelParameter> parameters = new System.Collections.Generic.List<IPortLocationModelParameter>();

    /// <summary>
    /// Creates an extension without parameter instances.
    /// </summary>
    public GenericPortLocationModelExtension()
    {
    }

    /// <summary>
    /// A convenience constructor for constructing a <see cref="GenericPortLocationModelExtension"/>
    /// with the parameter instances given.
    /// </summary>
    public GenericPortLocationModelExtension(System.Collections.Generic.IEnumerable<IPortLocationModelParameter> locationParameters)
    {
      parameters.AddRange(locationParameters);
    }

    /// <summary>
    /// The <see cref="IPortLocationModelParameter"/>s to be added to the resulting model.
    /// </summary>
    /// <value>List of <see cref="IPortLocationModelParameter"/> instances.</value>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [zaldaNia.GraphML.GraphML(Name = "LocationParameters")]
    public System.Collections.Generic.List<IPortLocationModelParameter> LocationParameters
    {
      get
      {
        return parameters;
      }
    }

    /// <inheritdoc/>
    public override object ProvideValue(IServiceProvider serviceProvider) {
      GenericPortLocationModel model = new GenericPortLocationModel();
      foreach (IPortLocationModelParameter parameter in parameters) {
        model.AddParameter(parameter);
      }
      return model;
    }
  }

  /// <summary>
  /// Markup extension for creating <see cref="InsideOutsidePortLabelModel"/> parameters.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [MarkupExtensionReturnType(typeof(IPortLocationModelParameter))]
  [zaldaNia.GraphML.GraphML(Name = "InsideOutsidePortLabelModelParameter")]
  public class InsideOutsidePortLabelModelParameterExtension : MarkupExtension
  {
    private InsideOutsidePortLabelModel model;
    private bool outside;

    /// <summary>
    /// Creates a new extension that places labels outside by default.
    /// </summary>
    public InsideOutsidePortLabelModelParameterExtension()
    {
      // Set here to match DefaultValue(true), so markup that omits Outside still loads as outside.
      Outside = true;
    }

    /// <summary>
    /// The <see cref="InsideOutsidePortLabelModel"/> instance the created parameter belongs to.
    /// </summary>
    /// <value>The model instance for this markup extension.</value>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "Model")]
    public InsideOutsidePortLabelModel Model
    {
      get
      {
        return model;
      }
      set
      {
        model = value;
      }
    }

    /// <summary>
    /// Whether the created parameter places the label outside (<c>true</c>) or inside (<c>false</c>).
    /// The default is <c>true</c>.
    /// </summary>
    /// <value>Whether the label is placed outside.</value>
    [zaldaNia.GraphML.GraphML(Name = "Outside")]
    [DefaultValue(true)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool Outside
    {
      get
      {
        return outside;
      }
      set
      {
        outside = value;
      }
    }

    /// <inheritdoc/>
    public override object ProvideValue(System.IServiceProvider serviceProvider)
    {
      if (!Outside)
      {
        // Model must be set in the markup; without it this throws NullReferenceException.
        return Model.CreateInsideParameter();
      }
      return Model.CreateOutsideParameter();
    }
  }
}

namespace zaldaNia.Graph.LabelModels
{
  /// <summary>
  /// A model for labels of <see cref="IPort">ports</see> at nodes, placed inside or outside the node.
  /// </summary>
  /// <remarks>
  /// The side is determined by the node border that lies closest to the port's location.
  /// </remarks>
  [zaldaNia.GraphML.GraphML(Name = "InsideOutsidePortLabelModel")]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class InsideOutsidePortLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider {
    private double distance;

    /// <summary>
    /// Creates a new instance of this model.
    /// </summary>
    public InsideOutsidePortLabelModel() {
      // Kept in step with DefaultValue(5d), so the default distance is not written out.
      Distance = 5;
    }

    /// <summary>
    /// Gets or sets the distance of the label to the port.
    /// The default is 5.
    /// </summary>
    /// <value>The distance of the label to the port.</value>
    [DefaultValue(5d)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "Distance")]
    public double Distance {
      get {
        return distance;
      }
      set {
        distance = value;
      }
    }

    /// <inheritdoc/>
    public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter parameter) {
      ModelParameter labelModelParameter = (ModelParameter) parameter;
      // Assumes a port label on a node port, the case Supports checks; other owners throw
      // InvalidCastException.
      IPort port = (IPort) label.Owner;
      INode node = (INode) port.Owner;
      PointD portLocation = port.GetLocation();
      RectD nodeLayout = node.Layout.ToRectD();
      // Horizontal when the port is closer to the left or right border than to the top or bottom.
      // For a node at (0,0,100,50) and a port at (2,20), the horizontal gap is 2 and the vertical
      // gap is 20, so the label goes sideways.
      bool isHorizontal = Math.Min(Math.Abs(nodeLayout.X - portLocation.X), Math.Abs(nodeLayout.MaxX - portLocation.X)) <
        Math.Min(Math.Abs(nodeLayout.Y - portLocation.Y), Math.Abs(nodeLayout.MaxY - portLocation.Y));
      // True when the port lies left of, or above, the centre, meaning it is on the near-origin
      // side. A port exactly at the centre counts as the far side.
      bool isNewPortFarLocation = (isHorizontal ? nodeLayout.Center.X - portLocation.X : nodeLayout.Center.Y - portLocation.Y) > 0;

      bool isOutside = labelModelParameter.Outside;

      if (isHorizontal) {
        if (isNewPortFarLocation) {
          // On the left side, an outside label sits Distance to the left, anchored by its right
          // edge. An inside label moves right, anchored by its left edge.
          return FreePortLabelModel.Instance.GetGeometry(label, isOutside
                   ? FreePortLabelModel.Instance.CreateParameter(new PointD(-Distance, 0), new PointD(1, 0.5), PointD.Origin, 0)
                   : FreePortLabelModel.Instance.CreateParameter(new PointD(Distance, 0), new PointD(0, 0.5), PointD.Origin, 0));

        }
        return FreePortLabelModel.Instance.GetGeometry(label, isOutside
                 ? FreePortLabelModel.Instance.CreateParameter(new PointD(Distance, 0), new PointD(0, 0.5), PointD.Origin, 0)
                 : FreePortLabelModel.Instance.CreateParameter(new PointD(-Distance, 0), new PointD(1, 0.5), PointD.Origin, 0));
      } else {
        if (isNewPortFarLocation) {
          // The same rule applies vertically: above the centre, an outside label sits above the
          // port, and an inside label sits below it.
          return FreePortLabelModel.Instance.GetGeometry(label, isOutside
                   ? FreePortLabelModel.Instance.CreateParameter(new PointD(0, -Distance), new PointD(0.5, 1), PointD.Origin, 0)
                   : FreePortLabelModel.Instance.CreateParameter(new PointD(0, Distance), new PointD(0.5, 0), PointD.Origin, 0));
        }
        return FreePortLabelModel.Instance.GetGeometry(label, isOutside
                 ? FreePortLabelModel.Instance.CreateParameter(new PointD(0, Distance), new PointD(0.5, 0), PointD.Origin, 0)
                 : FreePortLabelModel.Instance.CreateParameter(new PointD(0, -Distance), new PointD(0.5, 1), PointD.Origin, 0));
      }
    }

    /// <summary>
    /// Creates a parameter that places the label outside the node.
    /// </summary>
    /// <returns>A new parameter of this model.</returns>
    public ILabelModelParameter CreateOutsideParameter() {
      return new ModelParameter(this, true);
    }

    /// <summary>
    /// Creates a parameter that places the label inside the node.
    /// </summary>
    /// <returns>A new parameter of this model.</returns>
    public ILabelModelParameter CreateInsideParameter() {
      return new ModelParameter(this, false);
    }

    /// <inheritdoc/>
    public ILabelModelParameter CreateDefaultParameter() {
      return CreateOutsideParameter();
    }

    /// <inheritdoc/>
    public ILookup GetContext(ILabel label, ILabelModelParameter parameter) {
      return ContextLookupResult.NullContext;
    }

    /// <inheritdoc/>
    public object? Lookup(Type type) {
      return type == typeof(ILabelModelParameterProvider) ? this : null;
    }

    /// <inheritdoc/>
    public IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model) {
      // Uses the passed model, not this one, so each parameter belongs to the requested instance.
      InsideOutsidePortLabelModel parameterFinder = (InsideOutsidePortLabelModel) model;
      return new ILabelModelParameter[] { parameterFinder.CreateOutsideParameter(), parameterFinder.CreateInsideParameter() };
    }

    private class ModelParameter : ILabelModelParameter, System.ICloneable, IMarkupExtensionConverter {
      private ILabelModel model;
      private bool outside;

      public ModelParameter(InsideOutsidePortLabelModel model, bool outside) {
        Model = model;
        Outside = outside;
      }

      /// <inheritdoc/>
      public ILabelModel Model {
        get { return model; }
        private set { model = value; }
      }

      public bool Outside
      {
        get
        {
          return outside;
        }
        set
        {
          outside = value;
        }
      }

      /// <inheritdoc/>
      public bool Supports(ILabel label) {
        // Must match the casts in GetGeometry: the label must sit on a port owned by a node.
        return label.Owner is IPort && ((IPort)label.Owner).Owner is INode;
      }

    /// <inheritdoc/>
    public object Clone() {
      return this;
    }

    /// <inheritdoc/>
    public bool CanConvert(IWriteContext context, object value) {
      return true;
    }

    /// <inheritdoc/>
    public MarkupExtension Convert(IWriteContext context, object value) {
      // Model is always an InsideOutsidePortLabelModel because the only constructor takes one.
      return new InsideOutsidePortLabelModelParameterExtension() { Model = (InsideOutsidePortLabelModel) Model, Outside = Outside };
    }
  }
  }
}
