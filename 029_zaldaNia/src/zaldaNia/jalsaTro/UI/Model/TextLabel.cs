using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The graph's own label: a text placed by its label model parameter, drawn with its style (one
  /// that draws nothing until set); the rest of its lookup is the label's lookup holder.
  /// </summary>
  public class TextLabel : TaggedLookupBase, ILabel, Markup.IMarkupProvider
  {
    private ILabelModelParameter labelModelParameter;
    private string text;
    private ILabelStyle style = VoidLabelStyle.Instance;

    public TextLabel(ILabelModelParameter labelModelParameter, string text) : base(null)
    {
      if (labelModelParameter == null)
      {
        throw new ArgumentNullException("labelModelParameter");
      }
      this.labelModelParameter = labelModelParameter;
      this.text = text ?? string.Empty;
      SetLookup(new LabelLookupHolder(this));
    }

    public ILabelOwner Owner { get; set; }

    public SizeD PreferredSize { get; set; }

    public string Text
    {
      get { return text; }
      set { text = value ?? string.Empty; }
    }

    public ILabelModelParameter LabelModelParameter
    {
      get { return labelModelParameter; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        labelModelParameter = value;
      }
    }

    public ILabelStyle Style
    {
      get { return style; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        style = value;
      }
    }

    /// <summary>
    /// The label's lookup; its preferred size is settable through it (<see cref="IMutableSize"/>,
    /// <see cref="ISizeSettable"/>), as the graph sets a label's size.
    /// </summary>
    public override object Lookup(Type type)
    {
      if (type == typeof(IMutableSize) || type == typeof(ISizeSettable))
      {
        return new PreferredSizeSetter(this);
      }
      return base.Lookup(type);
    }

    /// <summary>The markup that GraphML writes the label as.</summary>
    public System.Windows.Markup.MarkupExtension ProvideExtension(System.ComponentModel.ITypeDescriptorContext context)
    {
      return new Markup.LabelExtension
      {
        Text = text, LayoutParameter = labelModelParameter, Style = style, PreferredSize = PreferredSize, Tag = Tag
      };
    }

    /// <summary>Where the label lies: its model places it by its parameter.</summary>
    public IOrientedAnchor Layout
    {
      get { return labelModelParameter.Model.GetGeometry(labelModelParameter, this); }
    }

    private sealed class PreferredSizeSetter : IMutableSize
    {
      private readonly TextLabel label;

      internal PreferredSizeSetter(TextLabel label)
      {
        this.label = label;
      }

      public double Width
      {
        get { return label.PreferredSize.Width; }
        set { label.PreferredSize = new SizeD(value, label.PreferredSize.Height); }
      }

      public double Height
      {
        get { return label.PreferredSize.Height; }
        set { label.PreferredSize = new SizeD(label.PreferredSize.Width, value); }
      }
    }
  }
}
