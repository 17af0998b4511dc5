/*
 * Lets a node label model be used through a wrapping parameter that holds an inner node label
 * parameter. GetGeometry builds a DummyLabel on a detached SimpleNode that has the real node's
 * layout and the label's text, size, style and tag. It then asks the inner parameter's model for
 * that label's geometry. A shared Instance serves as the usual model, and parameters serialize
 * through NodeLabelModelStripeLabelModelParameterExtension, leaving out the model when it is
 * Instance.
 */
using System;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zaldaNia.Graph.LabelModels
{
  [SingletonSerialization]
  [GraphML(Name = "NodeLabelModelStripeLabelModelAdapter")]
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class NodeLabelModelStripeLabelModelAdapter : ILabelModel, ILookup
  {
    /// <summary>Gets an instance of this class.</summary>
    [GraphML(Name = "Instance")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanonicalizedParameter]
    public static readonly NodeLabelModelStripeLabelModelAdapter Instance = new NodeLabelModelStripeLabelModelAdapter();

    /// <summary>
    /// Returns this model for any type it implements, such as ILabelModel or ILookup, and null
    /// otherwise.
    /// </summary>
    public virtual object Lookup(System.Type type) => !type.IsInstanceOfType((object) this) ? (object) null : (object) this;

    /// <summary>Gets the position of a label.</summary>
    /// <param name="label">The label that is affected by this ILabelModel.</param>
    /// <param name="parameter">An ILabelModelParameter that can be obtained from this class' createParameter method.</param>
    /// <returns>An OrientedRectangle with the position of the label in world coordinates.
    /// </returns>
    public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter parameter)
    {
      // The parameter must come from this adapter. For any other parameter the as-cast yields
      // null, and the dereference that follows throws.
      ILabel label1 = this.createStripeDummyLabel(label, parameter);
      ILabelModelParameter labelModelParameter = (parameter as NodeLabelModelStripeLabelModelAdapter.NodeLabelModelStripeLabelModelParameter).ModelParameter;
      return labelModelParameter.Model.GetGeometry(label1, labelModelParameter);
    }

    /// <summary>
    /// Reachable only through ILabelModel. It wraps FreeNodeLabelModel's default parameter.
    /// </summary>
    ILabelModelParameter ILabelModel.CreateDefaultParameter() => this.CreateParameter((ILabelModelParameter) FreeNodeLabelModel.Instance.CreateDefaultParameter());

    [CanonicalizedParameter]
    public ILabelModelParameter CreateParameter([CanonicalizedParameter] ILabelModelParameter parameter) => (ILabelModelParameter) new NodeLabelModelStripeLabelModelAdapter.NodeLabelModelStripeLabelModelParameter(this, parameter);

    /// <summary>
    /// The label's owner must be a node, because its Layout is read without a null check. The copy
    /// uses the wrapped parameter as its own and becomes the only label of the new node. The inner
    /// model therefore sees a node-owned label with the same layout, text, size, style and tag.
    /// </summary>
    private ILabel createStripeDummyLabel(ILabel label, ILabelModelParameter parameter)
    {
      INode owner = label.Owner as INode;
      ILabelModelParameter labelModelParameter = (parameter as NodeLabelModelStripeLabelModelAdapter.NodeLabelModelStripeLabelModelParameter).ModelParameter;
      SimpleNode simpleNode = new SimpleNode()
      {
        Layout = owner.Layout
      };
      DummyLabel dummyLabel = new DummyLabel((IModelItem) simpleNode, label.Text, labelModelParameter)
      {
        PreferredSize = label.PreferredSize,
        Style = label.Style,
        Tag = label.Tag
      };
      simpleNode.Labels = (IListEnumerable<ILabel>) new SimpleList<ILabel>((ILabel) dummyLabel);
      return (ILabel) dummyLabel;
    }

    public virtual ILookup GetContext(ILabel label, ILabelModelParameter parameter) => Lookups.Empty;

    /// <summary>
    /// Model and ModelParameter are set only in the constructor, so Clone can return the same
    /// object.
    /// </summary>
    private sealed class NodeLabelModelStripeLabelModelParameter : ILabelModelParameter, ICloneable, IModelParameterSerialization
    {
      public NodeLabelModelStripeLabelModelParameter(ILabelModel model, ILabelModelParameter modelParameter)
      {
        this.Model = model;
        this.ModelParameter = modelParameter;
      }

      public object Clone() => (object) this;

      public ILabelModel Model { get; private set; }

      public ILabelModelParameter ModelParameter { get; private set; }

      /// <summary>
      /// Only node labels are supported, which matches the owner cast in createStripeDummyLabel.
      /// </summary>
      public bool Supports(ILabel label) => label.Owner is INode;

      public bool ShouldSerialize(IModelParameterDecorator context, object container) => true;

      /// <summary>
      /// Passes null for the model when it is the shared Instance. The extension puts Instance back
      /// when it reads the parameter.
      /// </summary>
      public MarkupExtension SerializeModelParameter(IModelParameterDecorator context, object container)
      {
        return (MarkupExtension) new NodeLabelModelStripeLabelModelParameterExtension(this.Model != NodeLabelModelStripeLabelModelAdapter.Instance ? this.Model : (ILabelModel) null, this.ModelParameter);
      }
    }
  }
}
