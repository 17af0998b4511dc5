using System;
using System.Collections.Generic;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zaldaNia.Graph.LabelModels
{
  /// <summary>
  /// A label model that combines the parameters of multiple other label models.
  /// </summary>
  /// <remarks>
  /// Sub-parameters are added via <see cref="AddModel(ILabelModelParameter,ILabelModelParameterDescriptor)"/>,
  /// and each resulting parameter is annotated with its index in the composite label model.
  /// When calculating the geometry for a label's parameter, the model of the wrapped sub-parameter is used.
  /// </remarks>
  [MarkupExtensionConverter(typeof(CompositeLabelModel.CompositeLabelModelMarkupExtensionConverter))]
  public class CompositeLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider, ILabelModelParameterDescriptorProvider
  {
    /// <summary>
    /// Returned by CreateDefaultParameter; it is always the first entry of subParameters, since the
    /// constructor adds it before any other call to AddModel.
    /// </summary>
    private readonly CombinedModelParameter defaultParameter;
    private readonly List<ILabelModelParameter> subParameters = new List<ILabelModelParameter>();

    /// <summary>
    /// Initializes a new <see cref="CompositeLabelModel"/> instance with a default parameter.
    /// </summary>
    /// <param name="defaultLayoutParameter">The default label model parameter.</param>
    /// <param name="descriptor">
    /// The optional <see cref="ILabelModelParameterDescriptor"/> for the default parameter.
    /// </param>
    /// <exception cref="System.ArgumentNullException">If <c>defaultLayoutParameter</c> is <c>null</c>.</exception>
    public CompositeLabelModel(ILabelModelParameter defaultLayoutParameter, ILabelModelParameterDescriptor? descriptor = null)
    {
      if ((null) == (defaultLayoutParameter))
      {
        throw new System.ArgumentNullException(nameof(defaultLayoutParameter));
      }
      // The default goes through AddModel so that it gets index 0 and is written out with the
      // other sub-parameters when the model is serialized.
      defaultParameter = (CombinedModelParameter)AddModel(defaultLayoutParameter, descriptor);
    }

    /// <summary>
    /// Adds a new label model parameter to this composite label model and returns the
    /// matching parameter instance.
    /// </summary>
    /// <param name="layoutParameter">The label model parameter that is added to this composite label model.</param>
    /// <param name="descriptor">The optional <see cref="ILabelModelParameterDescriptor"/> for the parameter.</param>
    /// <returns>
    /// A new composite label model parameter that wraps the parameter
    /// passed to this method.
    /// </returns>
    public ILabelModelParameter AddModel(ILabelModelParameter layoutParameter, ILabelModelParameterDescriptor? descriptor = null)
    {
      // The index is the list position at the time of adding. Entries are never removed, so the
      // index stays valid for GetParameter and for the written markup.
      CombinedModelParameter modelParameter = new CombinedModelParameter(layoutParameter, this, subParameters.Count, descriptor);
      subParameters.Add(modelParameter);
      return modelParameter;
    }

    /// <inheritdoc/>
    IOrientedRectangle ILabelModel.GetGeometry(ILabel label, ILabelModelParameter parameter) {
      // Only parameters created by AddModel are expected here; any other parameter type throws
      // InvalidCastException.
      var modelParameter = (CombinedModelParameter) parameter;
      // The geometry comes from the wrapped parameter's own model, so each sub-parameter keeps the
      // placement rules of the model that created it.
      return modelParameter.model.Model.GetGeometry(label, modelParameter.model);
    }

    /// <inheritdoc/>
    public ILabelModelParameter CreateDefaultParameter() {
      return defaultParameter;
    }

    /// <inheritdoc/>
    public virtual ILookup GetContext(ILabel label, ILabelModelParameter parameter) {
      // A parameter from another model gets the empty context instead of an exception.
      if (parameter is CombinedModelParameter combined) {
        return new CompositeParameterContext(label, combined);
      }
      return ContextLookupResult.NullContext;
    }

    /// <inheritdoc/>
    public virtual object? Lookup(Type type) {
      if (type.IsInstanceOfType(this)) return this;
      if (type == typeof(IMarkupExtensionConverter)) return CompositeLabelModelMarkupExtensionConverter.Instance;
      if (type == typeof(ILabelModelParameterFinder)) return DefaultLabelModelParameterFinder.Instance;
      return null;
    }

    /// <inheritdoc/>
    IEnumerable<ILabelModelParameter> ILabelModelParameterProvider.GetParameters(ILabel label, ILabelModel model) {
      // Parameters are offered only when asked for this very instance; other models get an empty
      // sequence.
      if (model == this) {
        return subParameters;
      }
      return EmptyEnumerable<ILabelModelParameter>.Instance;
    }

    /// <summary>
    /// Access to the parameter at the given index; falls back to the default parameter.
    /// </summary>
    internal object GetParameter(int index) {
      // An index at or past the end falls back to the default parameter, so stale markup still
      // loads. A negative index is not caught and throws from the list.
      return subParameters.Count <= index ? defaultParameter : subParameters[index];
    }

    /// <summary>
    /// Gets the descriptor that has been registered for the given parameter.
    /// </summary>
    /// <returns>The descriptor or <c>null</c>.</returns>
    public virtual ILabelModelParameterDescriptor? GetDescriptor(ILabel label, ILabelModelParameter layoutParameter) {
      if (layoutParameter is CombinedModelParameter combined) {
        return combined.Descriptor;
      }
      return null;
    }

    private sealed class CompositeParameterContext : ILookup {
      private readonly ILabel label;
      private readonly CombinedModelParameter parameter;

      public CompositeParameterContext(ILabel label, CombinedModelParameter parameter) {
        this.label = label;
        this.parameter = parameter;
      }

      /// <inheritdoc/>
      public object? Lookup(Type type) {
        // A descriptor given to AddModel wins. Only without one is the wrapped parameter's own
        // model asked for its descriptor.
        if (type == typeof(ILabelModelParameterDescriptor)) {
          var descriptor = parameter.Descriptor;
          if (descriptor == null) {
            var provider = parameter.model.Model.Lookup<ILabelModelParameterDescriptorProvider>();
            if (provider != null) {
              descriptor = provider.GetDescriptor(label, parameter.model);
            }
          }
          return descriptor;
        }
        return null;
      }
    }

    /// <summary>
    /// Internal class to represent a combined parameter together with its sub parameter.
    /// </summary>
    private class CombinedModelParameter : ILabelModelParameter,
                                           System.ICloneable,
                                           IMarkupExtensionConverter
    {
      /// <summary>
      /// The wrapped parameter. It is read directly by the composite model, its context and the
      /// markup converter.
      /// </summary>
      internal readonly ILabelModelParameter model;
      private readonly CompositeLabelModel owner;
      private readonly int index;
      private readonly ILabelModelParameterDescriptor? descriptor;

      /// <param name="modelParameter">The parameter determining the actual geometry via its model.</param>
      /// <param name="owner">The composite model instance this parameter belongs to.</param>
      /// <param name="index">The index in the combined model.</param>
      /// <param name="descriptor">The descriptor for this parameter.</param>
      public CombinedModelParameter(ILabelModelParameter modelParameter, CompositeLabelModel owner, int index, ILabelModelParameterDescriptor? descriptor) {
        model = modelParameter;
        this.descriptor = descriptor;
        this.owner = owner;
        this.index = index;
      }

      internal ILabelModelParameterDescriptor? Descriptor => this.descriptor;

      /// <inheritdoc/>
      public ILabelModel Model => owner;

      /// <inheritdoc/>
      public bool Supports(ILabel label) {
        return model.Supports(label);
      }

      /// <inheritdoc/>
      public object Clone() {
        // Parameters are immutable
        return this;
      }

      /// <inheritdoc/>
      bool IMarkupExtensionConverter.CanConvert(IWriteContext context, object value) {
        return true;
      }

      /// <inheritdoc/>
      MarkupExtension IMarkupExtensionConverter.Convert(IWriteContext context, object value) {
        // Only the index and owner are written, so loading depends on the owner rebuilding its
        // sub-parameters in the same order.
        return new GenericLabelModelParameterExtension(index, owner);
      }
    }

    /// <summary>
    /// Converts <see cref="CompositeLabelModel"/> instances to <see cref="GenericLabelModelExtension"/> instances.
    /// </summary>
    internal class CompositeLabelModelMarkupExtensionConverter : IMarkupExtensionConverter {
      /// <inheritdoc/>
      public bool CanConvert(IWriteContext context, object value) {
        return value is CompositeLabelModel;
      }

      /// <inheritdoc/>
      public MarkupExtension Convert(IWriteContext context, object value) {
        CompositeLabelModel compositeParameter = (CompositeLabelModel)value;
        GenericLabelModelExtension extension = new GenericLabelModelExtension();
        // Order is kept so each sub-parameter gets its original index back on reload. The default
        // parameter is written as entry 0, which matches the extension's Default of 0.
        foreach (var parameter in compositeParameter.subParameters) {
          CombinedModelParameter combinedParameter = (CombinedModelParameter)parameter;
          ILabelModelParameter subParameter = combinedParameter.model;
          ILabelModelParameterDescriptor? descriptor = combinedParameter.Descriptor;
          // A bare parameter is written when there is no descriptor, and a pair when there is one.
          // GenericLabelModelExtension accepts both forms.
          if (descriptor == null) {
            extension.Parameters.Add(subParameter);
          } else {
            extension.Parameters.Add(new GenericLabelModelParameterPair() { Descriptor = descriptor, Parameter = subParameter });
          }
        }
        return extension;
      }

      internal static readonly CompositeLabelModelMarkupExtensionConverter Instance = new CompositeLabelModelMarkupExtensionConverter();
    }
  }
}
