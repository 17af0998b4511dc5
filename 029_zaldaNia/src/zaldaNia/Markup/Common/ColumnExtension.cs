#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// Creates an instance of <see cref="rxH6"/> which represents a column.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [ContentProperty("Columns")]
  [MarkupExtensionReturnType(typeof(rxH6))]
  [GraphML(Name = "Column")]
  public class ColumnExtension: MarkupExtension {

    private object? style;
    private double minimumSize;
    private double size;
    private InsetsD insets;
    private readonly ICollection<kxHu> columns = new List<kxHu>();
    private readonly IList<sxyv> labels = new List<sxyv>();
    private object? tag;

    /// <summary>
    /// Initializes the column with default values.
    /// </summary>
    public ColumnExtension() {
      // Both sizes start at -1, the value the DefaultValue attributes declare, so keep these two
      // in step with those attributes.
      MinimumSize = -1.0;
      Size = -1.0;
    }

    /// <summary>
    /// Gets the nested columns.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="Columns")]
    public ICollection<kxHu> Columns {
      get { return columns; }
    }

    /// <summary>
    /// Specifies the style of this column.
    /// </summary>
    [DefaultValue(null)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="Style")]
    public object? Style {
      get { return style; }
      set { style = value; }
    }

    /// <summary>
    /// Gets or sets the minimum size of this strip.
    /// The default is -1.
    /// </summary>
    [DefaultValue(-1.0)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="MinimumSize")]
    public double MinimumSize {
      get { return minimumSize; }
      set { minimumSize = value; }
    }

    /// <summary>
    /// Gets or sets the size of this strip.
    /// The default is -1.
    /// </summary>
    [DefaultValue(-1.0)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="Size")]
    public double Size {
      get { return size; }
      set { size = value; }
    }

    /// <summary>
    /// Gets or sets the insets, a margin between this strip and one or more of its boundaries.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="Insets")]
    public InsetsD Insets {
      get { return insets; }
      set { insets = value; }
    }

    /// <summary>
    /// Gets the labels in this column.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="Labels")]
    public ICollection<sxyv> Labels {
      get { return labels; }
    }

    /// <summary>
    /// Specifies a user tag.
    /// </summary>
    [DefaultValue(null)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name="Tag")]
    public object? Tag {
      get { return tag; }
      set { tag = value; }
    }

    /// <summary>
    /// Provides an instance of <see cref="rxH6"/> which represents a column.
    /// </summary>
    /// <returns>The <see cref="rxH6"/> instance which represents a column with the properties set.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider) {
      // we use a service provider to query whether we are inStripStyle template
      bool isStripStyle = false;
      // All three flags stay false when the service provider has no YxaD, so style, tag and labels
      // are then all applied.
      bool shouldIgnoreTag = false;
      bool shouldIgnoreLabels = false;
      if (serviceProvider.GetService(typeof(YxaD)) is YxaD contextServiceProvider) {
        // Each flag tests only the Column bit of the returned StripeTypes value; other bits set in
        // it do not matter.
        isStripStyle = (contextServiceProvider.C0y8<StripeTypes>(kxfZ.vxf9) & StripeTypes.Column) ==
                       StripeTypes.Column;
        // don't make tags available inside Tag templates as it will result in infinite recursion
        shouldIgnoreTag = (contextServiceProvider.C0y8<StripeTypes>(kxfZ.mxf4) & StripeTypes.Column) ==
                          StripeTypes.Column;
        // don't make labels available inside Label templates as it might be confusing with more than two levels of labels
        shouldIgnoreLabels = (contextServiceProvider.C0y8<StripeTypes>(kxfZ.zxfQ) & StripeTypes.Column) ==
                             StripeTypes.Column;
      }

      // A new column is built on every call, so two uses of the same extension never share one
      // instance.
      rxH6 column = new rxH6();
      column.b(MinimumSize);
      ((zxHk) column).a(Insets);
      ((zxHk) column).a(Size);
      column.Tag = shouldIgnoreTag ? null : Tag;

      // if the style for the strip has been set, apply it too
      if (!isStripStyle) {
        // A kxly style is used as is and an Fxkm is wrapped in an adapter. Any other object, or
        // null, leaves the column's style unset. This whole step is skipped inside a strip style
        // template.
        kxly? strip = null;
        kxly? nodeStyle = Style as kxly;
        if (nodeStyle != null) {
          strip = nodeStyle;
        }
        else if (Style is Fxkm stripNodeStyle) {
          strip = new NodeStyleStripeStyleAdapter(stripNodeStyle);
        }
        if (strip != null) {
          ((zxHk) column).a(strip);
        }
      }
      if (!shouldIgnoreLabels) {
        // add labels
        foreach (sxyv label in Labels) {
          // Labels are added in collection order. Each one's layout parameter, style, text,
          // preferred size and tag are passed through unchanged.
          PxaH.ixa1<Bxks>(column).W05r(label.LayoutParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
        }
      }
      // process columns
      foreach (kxHu nestedColumn in Columns) {
        // Nested columns are added after the labels, in collection order. They are added even when
        // tags or labels are ignored.
        column.ixHv(nestedColumn);
      }
      return column;
    }
  }
}
