// Stand-in for DevExpress's column of a tree list (not served): which column of a row an anchor or a cell is in; its
// caption, place among the columns shown, width, options and the editor of its cells.
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
  public class TreeListColumn
  {
    public string Caption { get; set; }

    /// <summary>Where the column is shown among the others; -1 when hidden.</summary>
    public int VisibleIndex { get; set; } = -1;

    /// <summary>Its index among the tree list's columns; -1 before it is added.</summary>
    public int AbsoluteIndex { get; internal set; } = -1;

    public int Width { get; set; } = 75;

    public ColumnOptions Options { get; set; }

    public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

    /// <summary>The editor of the column's cells; null for the default text editor.</summary>
    public RepositoryItem ColumnEdit { get; set; }
  }
}
