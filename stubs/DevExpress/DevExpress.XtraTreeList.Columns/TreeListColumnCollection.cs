// Stand-in for DevExpress's columns of a tree list (not served): each column added gets its index among them.
using System.Collections.ObjectModel;

namespace DevExpress.XtraTreeList.Columns
{
  public class TreeListColumnCollection : Collection<TreeListColumn>
  {
    public void AddRange(TreeListColumn[] columns)
    {
      foreach (var column in columns)
        Add(column);
    }

    protected override void InsertItem(int index, TreeListColumn item)
    {
      base.InsertItem(index, item);
      for (var i = index; i < Count; i++)
        this[i].AbsoluteIndex = i;
    }
  }
}
