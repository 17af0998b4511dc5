using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;
using System.Reflection;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup.Common {
  /// <summary>
  /// A markup extension that can build a tree structure of <see cref="TableColumn"/>s and <see cref="TableRow"/>s
  /// for a table.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class TableExtension : MarkupExtension {
    private readonly ICollection<TableRow> rows = new List<TableRow>();
    private readonly ICollection<TableColumn> columns = new List<TableColumn>();

    /// <summary>
    /// Gets the collection to add arbitrarily nested rows to.
    /// </summary>
    /// <value> The table rows. </value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ICollection<TableRow> Rows {
      get { return rows; }
    }

    /// <summary>
    /// Gets the collection to add arbitrarily nested columns to.
    /// </summary>
    /// <value> The table columns. </value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ICollection<TableColumn> Columns {
      get { return columns; }
    }

    /// <summary>
    /// Gets and sets the insets of the table.
    /// </summary>
    /// <value>
    /// The insets of the table.
    /// </value>
    [DefaultValue(typeof(InsetsD), "0")]
    public InsetsD Insets { get; set; }

    private PointD relativeLocation = PointD.Origin;

    /// <summary>
    /// Gets and sets the relative location of the table.
    /// </summary>
    /// <value>
    /// The relative location of the table.
    /// </value>
    [DefaultValue(typeof(PointD), "0,0")]
    public PointD RelativeLocation {
      get { return relativeLocation; }
      set { relativeLocation = value; }
    }

    /// <summary>
    /// Gets and sets the optional defaults for rows.
    /// </summary>
    [DefaultValue(null)]
    public IGroupNodeDefaults RowDefaults { get; set; }

    /// <summary>
    /// Gets and sets the optional defaults for columns.
    /// </summary>
    [DefaultValue(null)]
    public IGroupNodeDefaults ColumnDefaults { get; set; }

    public override object ProvideValue(System.IServiceProvider serviceProvider) {
      var t = new Table {
                                Insets = Insets,
                                RelativeLocation = relativeLocation
                              };

      // Only explicitly set defaults replace the table's own ones, so the stripe setup below
      // always has defaults to read from.
      if(RowDefaults != null) {
        t.RowDefaults = RowDefaults;
      }

      if(ColumnDefaults != null) {
        t.ColumnDefaults = ColumnDefaults;
      }

      // Columns and rows are built into separate trees under their own roots, so their order here
      // does not matter.
      SetupColumns(t, t.RootColumn, Columns);
      SetupRows(t, t.RootRow, Rows);

      return t;
    }

    /// <summary>
    /// Children are added at indices 0, 1, 2, … in declaration order, and each child's own columns
    /// are built before its labels are moved over. Negative sizes mean "unset" and fall back to the
    /// table's column defaults, so ColumnDefaults must not be null here.
    /// </summary>
    private void SetupColumns(Table t, TableColumn rootColumn, IEnumerable<TableColumn> columns) {
      int i = 0;
      foreach(var c in columns) {
        IGroupNodeDefaults defaults = t.ColumnDefaults;
        // Zero is a valid explicit size; only negative values take the default.
        double minimumSize = c.MinimumSize >= 0 ? c.MinimumSize : defaults.MinimumSize;
        double size = c.Size >= 0 ? c.Size : defaults.Size;
        INodeStyle style = c.Style ?? defaults.CreateStyle();

        var tc = t.AddColumn(rootColumn, i++, size, minimumSize, c.Insets, style, c.Tag);
        SetupColumns(t, tc, c.Columns);
        TransferLabels(t, c, tc);
      }
    }

    private void TransferLabels(Table t, IStripe source, IStripe target) {
      foreach(var l in source.Labels) {
        // The unspecified sentinel instances are turned into null so that the table's default
        // label style and parameter for the target stripe are used instead.
        ILabelStyle style = l.Style == UnspecifiedLabelStyle.Instance ? null : l.Style;
        if(style == null) {
          style = TableExtensions.GetDefaultLabelStyle(t, target);
        }
        ILabelModelParameter param = l.LabelModelParameter == UnspecifiedLabelStyle.UnspecifiedParameter ? null : l.LabelModelParameter;
        if(param == null) {
          param = TableExtensions.GetDefaultLabelModelParameter(t, target);
        }
        SizeD preferredSize = l.PreferredSize;
        // An empty preferred size is computed from the resolved style, parameter and text, so it
        // must come after both have been resolved.
        if(preferredSize == SizeD.Empty) {
          preferredSize = TableExtensions.GetLabelPreferredSize(t, target, style, param, l.Text, l.Tag);
        }
        t.AddLabel(target, param, style, l.Text, preferredSize, l.Tag);
      }
    }

    /// <summary>
    /// Mirrors SetupColumns for rows: indices count from 0 per parent, negative sizes take the row
    /// defaults, and labels are moved after the nested rows are built.
    /// </summary>
    private void SetupRows(Table t, TableRow rootColumn, IEnumerable<TableRow> columns) {
      int i = 0;
      foreach(var c in columns) {
        IGroupNodeDefaults defaults = t.RowDefaults;
        double minimumSize = c.MinimumSize >= 0 ? c.MinimumSize : defaults.MinimumSize;
        double size = c.Size >= 0 ? c.Size : defaults.Size;
        INodeStyle style = c.Style ?? defaults.CreateStyle();

        var tr = t.AddRow(rootColumn, i++, size, minimumSize, c.Insets, style, c.Tag);
        SetupRows(t, tr, c.Rows);
        TransferLabels(t, c, tr);
      }
    }
  }
}
