using System;
using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// What a <see cref="DefaultTable"/>'s rows and columns share: their size, minimum size, insets, style, tag,
  /// child stripes and labels. Only the table changes them; a stripe's lookup is the table's lookup of the stripe,
  /// which asks the stripe itself last (its labels, <see cref="IStripeLabelSupport"/>).
  /// </summary>
  public abstract class TableStripe : IStripe, DefaultTable.ITypeLookup, ICloneable
  {
    private LabelCollection labels = new LabelCollection();
    private List<IStripe> children = new List<IStripe>();
    private IStripe owner;
    private double size;
    private double minimumSize;
    private InsetsD insets;
    private INodeStyle style = VoidNodeStyle.Instance;

    public object Tag { get; set; }

    public double Size { get { return size; } }

    public double MinimumSize { get { return minimumSize; } }

    public InsetsD Insets { get { return insets; } }

    public INodeStyle Style { get { return style; } }

    public IListEnumerable<ILabel> Labels { get { return labels; } }

    /// <summary>The table of the root that this stripe hangs below; null while it hangs below none.</summary>
    public ITable Table
    {
      get { return owner != null ? owner.Table : null; }
    }

    /// <summary>Where the stripe lies, in the coordinates of the table's layout.</summary>
    public IRectangle Layout
    {
      get { return GetBounds(); }
    }

    internal IStripe OwnerStripe { get { return owner; } }

    internal IEnumerable<IStripe> ChildStripes { get { return children; } }

    public object Lookup(Type type)
    {
      DefaultTable table = Table as DefaultTable;
      return table != null ? table.LookupForItem(this, type) : ((DefaultTable.ITypeLookup) this).Lookup(type);
    }

    object DefaultTable.ITypeLookup.Lookup(Type type)
    {
      return type == typeof(IStripeLabelSupport) ? new LabelSupport(this) : null;
    }

    internal void SetSize(double value) { size = value; }

    internal void SetMinimumSize(double value) { minimumSize = value; }

    internal void SetInsets(InsetsD value) { insets = value; }

    internal void SetStyle(INodeStyle value) { style = value; }

    internal void SetOwner(IStripe value) { owner = value; }

    internal void InsertChild(IStripe child, int index)
    {
      ((TableStripe) child).owner = this;
      children.Insert(index, child);
    }

    internal void RemoveChild(IStripe child)
    {
      if (children.Remove(child))
      {
        ((TableStripe) child).owner = null;
      }
    }

    /// <summary>
    /// The stripe's bounds: below (a row) or right of (a column) the siblings before it, inside its owner's insets,
    /// or, at the top level, inside the table's insets and after the other kind's headers.
    /// </summary>
    private RectD GetBounds()
    {
      ITable table = Table;
      if (table == null)
      {
        return RectD.Empty;
      }
      bool isRow = this is IRow;
      bool topLevel = owner is DefaultTable.IRootStripe;
      RectD bounds = topLevel ? table.Layout.ToRectD() : owner.Layout.ToRectD();
      InsetsD acrossInsets = topLevel ? table.Insets : owner.Insets;
      InsetsD alongInsets = topLevel ? TableExtensions.GetTableInsets(table) : acrossInsets;
      double along = isRow ? bounds.Y + alongInsets.Top : bounds.X + alongInsets.Left;
      double acrossStart = isRow ? bounds.X + acrossInsets.Left : bounds.Y + acrossInsets.Top;
      double acrossSize = isRow ? bounds.Width - acrossInsets.HorizontalInsets : bounds.Height - acrossInsets.VerticalInsets;
      foreach (IStripe sibling in StripeExtensions.GetChildren(owner))
      {
        if (sibling == this)
        {
          break;
        }
        along += StripeExtensions.GetRequiredSize(sibling);
      }
      double length = StripeExtensions.GetRequiredSize(this);
      return isRow ? new RectD(acrossStart, along, acrossSize, length) : new RectD(along, acrossStart, length, acrossSize);
    }

    /// <summary>A copy with copies of the child stripes and labels, which belongs to no table yet.</summary>
    public object Clone()
    {
      var clone = (TableStripe) MemberwiseClone();
      clone.owner = null;
      clone.children = new List<IStripe>();
      foreach (IStripe child in children)
      {
        clone.InsertChild((IStripe) ((ICloneable) child).Clone(), clone.children.Count);
      }
      clone.labels = new LabelCollection();
      var cloneLabels = new LabelSupport(clone);
      foreach (ILabel label in labels)
      {
        cloneLabels.AddLabel(label.LabelModelParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
      }
      return clone;
    }

    /// <summary>The stripe's labels, as the table changes them.</summary>
    private sealed class LabelSupport : IStripeLabelSupport
    {
      private readonly TableStripe stripe;

      internal LabelSupport(TableStripe stripe)
      {
        this.stripe = stripe;
      }

      public ILabel AddLabel(ILabelModelParameter labelModelParameter, ILabelStyle style, string text, SizeD preferredSize, object tag)
      {
        var label = new TextLabel(labelModelParameter, text) { Owner = stripe, Style = style, PreferredSize = preferredSize, Tag = tag };
        stripe.labels.Add(label);
        return label;
      }

      public void AddLabel(ILabel label)
      {
        stripe.labels.Add(label);
      }

      public void RemoveLabel(ILabel label)
      {
        stripe.labels.Remove(label);
      }

      public void SetText(ILabel label, string text)
      {
        ((TextLabel) label).Text = text;
      }

      public void SetPreferredSize(ILabel label, SizeD preferredSize)
      {
        ((TextLabel) label).PreferredSize = preferredSize;
      }

      public void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
      {
        ((TextLabel) label).LabelModelParameter = parameter;
      }

      public void SetStyle(ILabel label, ILabelStyle style)
      {
        ((TextLabel) label).Style = style;
      }
    }

    /// <summary>
    /// A stripe's hit tests, relative to its table node: the stripe itself, and its header (a row's left inset,
    /// a column's top inset), where its labels lie; a stripe has no edges, ports or bends.
    /// </summary>
    public class StripeVisualProvider : IVisualCreatorProvider
    {
      private readonly IStripe stripe;

      public StripeVisualProvider(IStripe stripe)
      {
        this.stripe = stripe;
      }

      public IHitTestable GetNodeVisualCreator()
      {
        return HitTests.Create((location, context) => stripe.Layout.ToRectD().Contains(location));
      }

      public IHitTestable GetLabelVisualCreator()
      {
        return HitTests.Create((location, context) =>
        {
          RectD bounds = stripe.Layout.ToRectD();
          return bounds.Contains(location) && (stripe is IRow
            ? location.X < bounds.X + stripe.Insets.Left
            : location.Y < bounds.Y + stripe.Insets.Top);
        });
      }

      public IHitTestable GetEdgeVisualCreator()
      {
        return HitTests.Never;
      }

      public IHitTestable GetPortVisualCreator()
      {
        return HitTests.Never;
      }

      public IHitTestable GetBendVisualCreator()
      {
        return HitTests.Never;
      }
    }

    /// <summary>A stripe's bounds, relative to its table node.</summary>
    public class StripeBoundsProvider : IBoundsProvider
    {
      private readonly IStripe stripe;

      public StripeBoundsProvider(IStripe stripe)
      {
        this.stripe = stripe;
      }

      public RectD GetBounds(ICanvasContext context)
      {
        return stripe.Layout.ToRectD();
      }
    }
  }
}
