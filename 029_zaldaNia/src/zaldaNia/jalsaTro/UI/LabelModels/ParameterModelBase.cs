using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// The base of a label model's parameters: a parameter knows its model and lays a label out for
  /// it.
  /// </summary>
  public abstract class ParameterModelBase<TModel> : ILabelModelParameter where TModel : ILabelModel
  {
    private readonly TModel model;

    protected ParameterModelBase(TModel model)
    {
      this.model = model;
    }

    public ILabelModel Model
    {
      get { return model; }
    }

    /// <summary>
    /// Sets the layout of the label as this parameter places it with the given model.
    /// </summary>
    public abstract void ApplyLayout(TModel labelModel, ILabel label, IMutableOrientedAnchor layout);

    public abstract bool Supports(ILabel label);

    public abstract object Clone();
  }
}
