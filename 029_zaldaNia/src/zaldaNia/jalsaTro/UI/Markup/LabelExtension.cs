using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Markup.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// The markup of a label (<see cref="TextLabel"/> writes itself as it): its text, placement, style,
  /// preferred size and tag. The label it reads back is added to its owner by GraphML's reader; an
  /// unset placement or style is the reader's marker for the graph's default.
  /// </summary>
  [MarkupExtensionReturnType(typeof(ILabel))]
  public sealed class LabelExtension : MarkupExtension
  {
    public LabelExtension()
    {
    }

    [DefaultValue("")]
    public string Text { get; set; }

    [DefaultValue(null)]
    public ILabelModelParameter LayoutParameter { get; set; }

    [DefaultValue(null)]
    public ILabelStyle Style { get; set; }

    public SizeD PreferredSize { get; set; }

    [DefaultValue(null)]
    public object Tag { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      var label = new TextLabel(LayoutParameter ?? UnspecifiedLabelStyle.UnspecifiedParameter, Text ?? string.Empty);
      label.Style = Style ?? UnspecifiedLabelStyle.Instance;
      label.PreferredSize = PreferredSize;
      label.Tag = Tag;
      return label;
    }
  }
}
