/*
 * Holds a label's style, text, placement parameter and preferred size in private fields that only
 * the constructor and the internal setters change, so the owning state can edit its labels while
 * other code sees read only properties.
 */
using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>A label of a node's or edge's folding state.</summary>
  internal sealed class LabelState : ILabel
  {
    private readonly ILabelOwner owner;
    private ILabelStyle style;
    private string text;
    private ILabelModelParameter parameter;
    private SizeD preferredSize;

    internal LabelState(ILabelOwner owner, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
    {
      this.owner = owner;
      this.style = style;
      this.text = text;
      this.parameter = parameter;
      this.preferredSize = preferredSize;
      Tag = tag;
    }

    internal void SetText(string newText) { text = newText; }
    internal void SetStyle(ILabelStyle newStyle) { style = newStyle; }
    internal void SetLabelModelParameter(ILabelModelParameter newParameter) { parameter = newParameter; }
    internal void SetPreferredSize(SizeD size) { preferredSize = size; }

    public ILabelOwner Owner { get { return owner; } }
    public ILabelStyle Style { get { return style; } }
    public string Text { get { return text; } }
    public ILabelModelParameter LabelModelParameter { get { return parameter; } }
    public SizeD PreferredSize { get { return preferredSize; } }
    /// <summary>
    /// Not stored: each read asks the current parameter's model for the geometry, so it follows the
    /// latest SetLabelModelParameter.
    /// </summary>
    public IOrientedAnchor Layout { get { return parameter.Model.GetGeometry(parameter, this); } }
    public object Tag { get; set; }

    public object Lookup(Type type)
    {
      // Only types this label itself implements, such as ILabel, return it; any other type returns
      // null.
      return type.IsInstanceOfType(this) ? this : null;
    }
  }
}
